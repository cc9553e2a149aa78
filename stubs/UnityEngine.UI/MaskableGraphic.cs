// Stands in for Unity's UnityEngine.UI.MaskableGraphic (uGUI); draws nothing.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
        protected MaskableGraphic()
        {
        }
    }
}
