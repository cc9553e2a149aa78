/*
 * Applies a serialized sorting layer and order to this object's Renderer in Awake, in edit mode as
 * well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RendererOrderSetting : MonoBehaviour
{
    [SerializeField]
    private int _orderLayer;
    [SerializeField]
    private string _sortingLayerName = "Default";
    private Renderer _renderer;

    void Awake()
    {
        _renderer = GetComponent<Renderer>();
        _renderer.sortingLayerName = _sortingLayerName;
        _renderer.sortingOrder = _orderLayer;
    }
    /// <summary>
    /// This works only after Awake has stored _renderer, and it leaves the sorting layer as it is.
    /// </summary>
    public void SetOrder(int order)
    {
        _renderer.sortingOrder = order;
    }
}
