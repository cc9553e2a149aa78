/*
 * Handles a player death carried by PlayerDieSignal: the signalled PlayerView's object is returned
 * to the pool bound under PLAYER_VIEW and then hidden.
 */
using DG.Tweening;
using PSUI;
using strange.extensions.command.impl;         
using strange.extensions.signal.impl;
using UnityEngine;

namespace velrabex
{

    public class PlayerDieSignal : Signal<PlayerView>{
        
    }

    public class PlayerDieCommand : Command
	{
        [Inject]
        public PlayerView View { get; private set; }


        public override void Execute()
        {
            // Unity's object check is false for a destroyed game object, so nothing is pooled in
            // that case.
            if (!View.gameObject)
                return;
            
            var playerPool = injectionBinder.GetInstance<strange.extensions.pool.api.IPool<GameObject>>(GameElement.PLAYER_VIEW);
            playerPool.ReturnInstance (View.gameObject);
			View.Hide ();

		}
	}
}
