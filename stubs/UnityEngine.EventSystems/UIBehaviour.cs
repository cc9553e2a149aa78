// Stands in for Unity's UnityEngine.EventSystems.UIBehaviour (uGUI); draws nothing.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Base of the UI components. The engine calls these messages like any other MonoBehaviour's.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }
}
