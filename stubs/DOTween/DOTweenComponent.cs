// Replaces DOTween's (Demigiant) hidden DOTweenComponent: the behaviour on the "[DOTween]" object
// (made by DOTween.Init or on first use, kept across scene loads) whose Update advances every tween
// by Time.deltaTime, so tweens run on the engine's frames in game time.
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
