/*
 * Once in Awake, puts the trail on the sorting layer named like the object's layer and applies the
 * configured sorting order.
 */
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class TrailOrderSetting : MonoBehaviour
{
    [SerializeField] private int _orderLayer;

    private TrailRenderer _trailRenderer;

    private void Awake()
    {
        _trailRenderer = GetComponent<TrailRenderer>();
        _trailRenderer.sortingLayerName = LayerMask.LayerToName(gameObject.layer);
        _trailRenderer.sortingOrder = _orderLayer;
    }


    // Update is called once per frame
    private void Update()
    {
    }
}
