/*
 * Flashes the emission of a set of renderers. Awake gives each renderer its own material copy with
 * "_EmissionPower" set to 0, and each Execute call tweens that value up and down three times on
 * every copy.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

public class HighlightRendererBehaviout : MonoBehaviour
{
    [SerializeField]
    private List<Renderer> _renderers;
    private List<Material> _materials = new List<Material>();
    private object ANIMATION = UniqueAnimationId.Get();
    [SerializeField]
    private float _speed = 0.1f;
    void Awake()
    {
        foreach (var item in _renderers)
        {
            // Copying the material means the tweens below change only this renderer's own copy.
            var material = new Material(item.material);
            item.material = material;
            _materials.Add(material);
        }
        foreach (var item in _materials)
        {
            item.SetFloat("_EmissionPower", 0f);    
        }
    }

    public void Execute()
    {
        // Killing tweens by the shared id first stops a flash that is still running, so a second
        // Execute restarts the flash instead of overlapping it.
        DOTween.Kill(ANIMATION);
        foreach (var item in _materials)
        {
            DOTween.Sequence().SetId(ANIMATION)
            .Append(DoEmission(item, 1))
            .Append(DoEmission(item, 0))
            .Append(DoEmission(item, 1))
            .Append(DoEmission(item, 0))
            .Append(DoEmission(item, 1))
            .Append(DoEmission(item, 0));
        }
    }

    /// <summary>
    /// Tweens from whatever value the material holds now to the given one over _speed seconds; with
    /// the default 0.1 the six steps in Execute take 0.6 s.
    /// </summary>
    Tween DoEmission(Material material, float value) {
        return DOTween.To(()=>material.GetFloat("_EmissionPower"), x => material.SetFloat("_EmissionPower",x), value, _speed);
    }
}
