// Stands in for Unity's LayerMask: Unity's built-in layer names (Default 0, UI 5).
namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// Only these built-in layers are known, so a project's own layer names give -1 and higher
        /// layers an empty name, unlike Unity.
        /// </summary>
        static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < Names.Length; i++)
            {
                if (Names[i].Length > 0 && Names[i] == layerName)
                    return i;
            }
            return -1;
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < Names.Length ? Names[layer] : "";
        }
    }
}
