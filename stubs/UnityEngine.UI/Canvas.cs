// Stands in for Unity's UnityEngine.Canvas; draws nothing, only keeps its sorting order.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        private static Material s_DefaultMaterial;

        private Canvas()
        {
        }

        public int sortingOrder { get; set; }

        /// <summary>
        /// The one material that UI graphics without a material of their own share.
        /// </summary>
        public static Material GetDefaultCanvasMaterial()
        {
            if (s_DefaultMaterial == null)
            {
                s_DefaultMaterial = new Material(Shader.Find("UI/Default"));
            }
            return s_DefaultMaterial;
        }
    }
}
