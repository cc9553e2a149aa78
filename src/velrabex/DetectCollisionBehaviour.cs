/*
 * Forwards Unity's trigger enter and exit callbacks as Strange signals carrying the other
 * collider, so listeners can react without their own MonoBehaviour. The fields are readonly, so
 * every listener subscribes to the same two signals for this object's lifetime.
 */
using strange.extensions.signal.impl;
using velrabex;
using UnityEngine;

namespace velrabex
{
    public class DetectCollisionBehaviour : MonoBehaviour
    {
        public readonly Signal<Collider> TriggerEnter = new Signal<Collider>();
        public readonly Signal<Collider> TriggerExit = new Signal<Collider>();

        void OnTriggerEnter(Collider collider)
        {
            TriggerEnter.Dispatch(collider);
        }
        void OnTriggerExit(Collider collider)
        {
            TriggerExit.Dispatch(collider);
        }

    }
}
