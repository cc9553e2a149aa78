/*
 * Copies the required CanvasGroup's alpha into the alpha channel of each listed color property on
 * a graphic's material. The check runs every frame, in edit mode as well. Awake gives the graphic
 * its own copy of the material, so the fade reaches only this graphic.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
[ExecuteInEditMode]
public class MaterialFade : MonoBehaviour
{
    [SerializeField]
    private Graphic _graphic;
    [SerializeField]
    private List<string> _colorParameters;

    private CanvasGroup _canvasGroup;
    private float _alpha = 1;

    /// <summary>
    /// Setting Alpha writes to the material at once, even when the value is unchanged.
    /// </summary>
    public float Alpha {
        get { return _alpha; }
        set {
            _alpha = value;
            SetAlpha();
        }
    }

    void Awake() {
        // Without this per-object copy, the color writes would change the shared material and
        // every graphic using it.
        _graphic.material = Instantiate(_graphic.material);
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    void Update() {

        var alpha = _canvasGroup.alpha;

        // Pushes the canvas group alpha into the material only when it has changed, avoiding
        // material writes on frames where it stays.
        if (alpha != Alpha) {
            Alpha = alpha;
        }
    }

    private void SetAlpha() {

        foreach (var param in _colorParameters)
        {
            var color = _graphic.material.GetColor(param);
            color.a = _alpha;
            _graphic.material.SetColor(param, color);
        }
    }

}
