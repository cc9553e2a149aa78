using UnityEngine;

/// <summary>
/// Small GameObject helpers.
/// </summary>
public static class SimpleUtils
{
    /// <summary>
    /// Puts the object and all its children, inactive ones too, on the layer.
    /// </summary>
    public static void SetLayerRecursively(this GameObject go, int layer)
    {
        velrabex.SelectedScrollItemView.SetLayerRecursively(go, layer);
    }
}
