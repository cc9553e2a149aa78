// Stands in for TextMesh Pro's TMPro.TMP_FontAsset; holds no glyphs, since nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
        public TMP_FontAsset()
        {
        }
    }
}
