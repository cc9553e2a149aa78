/*
 * Gives the required Renderer a sorting layer and order from serialized values, once in Awake;
 * changing the fields afterwards has no effect.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class RendererSortingBehaviour : MonoBehaviour
{

    [SerializeField]
    private int _order;

    private Renderer _renderer;
    [SerializeField]
    private string _layer = "Default";

    void Awake() {
        _renderer = GetComponent<Renderer>();
        _renderer.sortingLayerName = _layer;
        _renderer.sortingOrder = _order;
    }
}
