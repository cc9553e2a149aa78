/*
 * Fits a RectTransform to its children along one axis and copies the size to the similar rects.
 * Both inactive children and children tagged "ignore_fiter" are left out. The layout is rebuilt
 * every frame only outside play mode. An alignment chooses the placement: End stacks children down
 * from the top padding, Center spreads them evenly around zero, and Start leaves their positions
 * alone while still resizing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StaticContentFiterManual : MonoBehaviour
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
    /// <summary>
    /// Start has no branch in Rebuild, so with it the code only resizes the rect and the similar
    /// rects.
    /// </summary>
    public enum Aligment {
        Start,
        Center,
        End
    }
    [SerializeField]
    private Aligment _aligment = Aligment.End;
    [SerializeField]
    private RectTransform.Axis _axis = RectTransform.Axis.Vertical;

    void Awake()
    {
        _transform = GetComponent<RectTransform>();
    }

    void LateUpdate()
    {
        // In play mode nothing runs here, so callers must use Rebuild or SetFakeSize after
        // changing the children.
        if (!Application.isPlaying) {
            Rebuild();
        }
    }

    public float GetSize()
    {
        int countActive = 0;
        foreach (Transform child in _transform)
        {
            // Inactive children are skipped here as the align methods skip them.
            if (child.tag == "ignore_fiter" || !child.gameObject.activeSelf) {
                continue;
            }
            countActive++;
        }
        if (countActive == 0)
        {
            return GetItemFakeSize();
        }
        // Example: top 1, bottom 1, item 10, space 2 and two active children with no fake slots
        // give 1 + 20 + 0 + 2 + 1 = 24.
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
        var axsis = (int)_axis;
        referenceSize[axsis] = GetSize();
        _transform.sizeDelta = referenceSize;

        if (_aligment == Aligment.End) {
            AlignEnd();
        } else if (_aligment == Aligment.Center) {
            AlignCenter();
        }

        foreach (var item in _similarRects)
        {
            item.sizeDelta = referenceSize;
        }
    }

    /// <summary>
    /// Stacks children away from -_top along the axis: with top 1, item 10 and space 2, the centres
    /// fall at -6, -18 and -30.
    /// </summary>
    private void AlignEnd()
    {
        var pos = -_top;
        var offset = _itemSize/2f;

        int i = 0;
        foreach (Transform child in _transform)
        {
            if (child.tag == "ignore_fiter" || !child.gameObject.activeSelf) {
                continue;
            }
            if (i > 0)
            {
                pos -= _space;
            }
            pos += -offset;
            var vec = Vector3.zero;
            vec[(int)_axis] = pos;
            child.localPosition = vec;
            pos += -offset;

            i += 1;
        }
    }
    private void AlignCenter()
    {
        // This count skips children tagged "ignore_fiter", as the layout loop below does.
        int countActive = 0;
        foreach (Transform child in _transform)
        {
            if (child.tag != "ignore_fiter" && child.gameObject.activeSelf) {
                countActive += 1;
            }
        }
        // The starting position is half the items' total size with their spaces: 4 items of size 10
        // and space 2 start at 20 + 3 = 23.
        var pos = _itemSize * countActive /2f + _space * (countActive - 1) /2f;
        // With 4 items of size 10 and space 2, the centres fall at 18, 6, -6 and -18, symmetric
        // around zero; with no active children the loop sets nothing.
        var offset = _itemSize /2f;

        int i = 0;
        foreach (Transform child in _transform)
        {
            if (child.tag == "ignore_fiter" || !child.gameObject.activeSelf) {
                continue;
            }
            if (i > 0)
            {
                pos -= _space;
            }
            pos += -offset;
            var vec = Vector3.zero;
            vec[(int)_axis] = pos;
            child.localPosition = vec;
            pos += -offset;

            i += 1;
        }
    }

    public void SetFakeSize(int count)
    {
        // Negative counts become zero, and the rect is rebuilt only when the stored count actually
        // changes.
        var c = count;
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
