// Stands in for Unity's UnityEngine.CanvasGroup; draws nothing. interactable and blocksRaycasts
// decide whether EventSystem.Tap / Drag reach the objects under the group.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;

        [SerializeField]
        private bool m_Interactable = true;

        [SerializeField]
        private bool m_BlocksRaycasts = true;

        private CanvasGroup()
        {
        }

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }
    }
}
