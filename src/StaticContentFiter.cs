/*
 * Sizes a RectTransform to fit its children and stacks them along one axis, in edit mode as well.
 * GetSize sums the top and bottom padding, the item sizes, the spaces and any reserved fake slots.
 * Rebuild writes that size, copies it to the similar rects and places each child. Children tagged
 * "ignore_fiter" take no part in any of this.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StaticContentFiter : MonoBehaviour
{
    private RectTransform _transform;
    [SerializeField]
    private RectTransform[] _similarRects;
    private int _lastChildCount;
    private int _fakeSize;

    [SerializeField]
    private float _itemSize = 1;
    [SerializeField]
    private float _top = 1;
    [SerializeField]
    private float _bottom = 1;
    [SerializeField]
    private float _space = 1;
    [SerializeField]
    private RectTransform.Axis _axis = RectTransform.Axis.Vertical;

    void Awake()
    {
        _transform = GetComponent<RectTransform>();
    }

    void LateUpdate()
    {
        if (_lastChildCount != _transform.childCount)
        {
            Rebuild();
        }
    }

    public float GetSize()
    {
        int countActive = 0;
        foreach (Transform child in _transform)
        {
            if (child.tag == "ignore_fiter") {
                continue;
            }
            countActive++;
        }
        if (countActive == 0)
        {
            return GetItemFakeSize();
        }
        // Example: top 1, bottom 1, item 10, space 2 and three children with no fake slots give 1
        // + 30 + 0 + 4 + 1 = 36. With no counted children, only the fake size is returned.
        return _top + _itemSize * countActive + GetItemFakeSize() + _space*(countActive-1) + _bottom;
    }
    public float GetItemSize()
    {
        return _itemSize;
    }
    public float GetItemFakeSize()
    {
        return (_itemSize + _space) * _fakeSize;
    }

    public void Rebuild()
    {
        var referenceSize = _transform.sizeDelta;
        // The axis value indexes the size and position vectors: Horizontal is 0 for x and Vertical
        // is 1 for y.
        var axsis = (int)_axis;
        referenceSize[axsis] = GetSize();
        _transform.sizeDelta = referenceSize;

        var pos = -_top;
        var offset = _itemSize/2f;

        int i = 0;
        foreach (Transform child in _transform)
        {
            if (child.tag == "ignore_fiter") {
                continue;
            }
            if (i > 0)
            {
                pos -= _space;
            }
            // Positions run negative from -_top, with each child centred half an item further on:
            // with top 1, item 10 and space 2, the first two children land at -6 and -18.
            pos += -offset;
            var vec = Vector3.zero;
            vec[axsis] = pos;
            child.localPosition = vec;
            pos += -offset;

            i += 1;
        }
        foreach (var item in _similarRects)
        {
            item.sizeDelta = referenceSize;
        }
    }

    public void SetFakeSize(int count)
    {
        var c = count;
        // Negative counts are clamped to zero, and an unchanged count skips the rebuild.
        if (c< 0)
        {
            c = 0;
        }
        if (c != _fakeSize)
        {
            _fakeSize = c;
            Rebuild();
        }
    }
}
