/*
 * Teleporter enemy that never moves, ignores Crash and never triggers enemy collisions. When a
 * player enters while _lastElement is empty, it locks and shrinks that player. After 0.2 s it
 * moves the player to a random other E7 and scales it back. The destination stores the element in
 * its own _lastElement, which blocks re-entry there until that element leaves its trigger.
 */
using System;
using UnityEngine;
using strange.extensions.injector.api;
using dorridor;
using DG.Tweening;

namespace velrabex
{
	public class E7View : EnemyView
	{
		IGameElement _lastElement;

		public override bool IsTriggered {
			get {
				return false;
			}
		}

		public E7View ()
		{
		}

		protected override void Spawn ()
		{
			Type = ElementType.E7;
			_lastElement = null;
		}

		protected override void MoveRepite ()
		{

		}


		public override void Crash ()
		{}

		protected override void TriggerEnter (Collider other)
		{
			if (other.tag == "player" && _lastElement == null) {			
				var elem = other.GetComponent<IGameElement> ();
				_lastElement = elem;

				EffectHide (_lastElement);
				CoroutineExecuter.Execute (Teleport, 0.2f);
			}
		}


		void Teleport ()
		{
			// Does nothing if this teleporter was deactivated, or the element was cleared, during
			// the delay. With no other E7 present, the element stays locked and at scale 0.
			if (!gameObject.activeSelf || _lastElement == null)
				return;

			var teleports = _levelController.Elements.FindAll (e => e.Type == ElementType.E7 && !(e == this));

			if (teleports.Count > 0) {
				var teleport = (E7View)teleports.Random ();

				teleport.SetLastTeleportedElement (_lastElement);
				_lastElement.TeleportTo (teleport.GetPosition ());

				EffectShow (_lastElement);
				_lastElement = null;
			}
		}

		public void OnTriggerExit (Collider other)
		{
			if (other.tag == "player" || other.tag == "enemy") {
				var element = other.GetComponent<IGameElement> ();

				if (_lastElement == element)
					_lastElement = null;
				else 
					return;
			}
		}

		public void SetLastTeleportedElement (IGameElement el)
		{
			_lastElement = el;
		}

		void EffectShow (IGameElement element)
		{			
			element.IsLockMove = false;
			// Once scaled back to 1, a player element also gets ResetBoosterView.
			element.GetTransform ().DOScale (1f, 0.2f).SetId (ANIMATION_KEY).OnComplete (delegate {
				var player = element as PlayerView;

				if (player != null) {
					player.ResetBoosterView();
				}
			});
		}

		void EffectHide (IGameElement element)
		{
			element.IsLockMove = true;
			element.GetTransform ().DOScale (0f, 0.2f).SetId (ANIMATION_KEY);
		}
	}
}
