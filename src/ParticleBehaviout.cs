/*
 * Scales particle systems with a root transform. Awake records each system's start size, lifetime,
 * speed and material, and Update multiplies those recorded values by the root's x scale whenever
 * it changes. With _withFade set, it also sets the material alpha, rising from 0 at _fadeScaleMin
 * to 1 at _fadeScaleMax.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
[RequireComponent(typeof(ParticleSystem))]
public class ParticleBehaviout : MonoBehaviour
{
    [SerializeField]
    private Transform _root;
    [SerializeField]
    private bool _withFade;
    private float _lastRootScale;
    [SerializeField]
    private float _scale =1;
    [SerializeField]
    private float _fade =1;
    [SerializeField]
    private float _fadeScaleMin = 0.8f;
    [SerializeField]
    private float _fadeScaleMax = 1f;

    public float Scale { get; private set; }

    /// <summary>
    /// These base values are captured once in Awake, so each rescale starts from the originals and
    /// repeated changes don't compound.
    /// </summary>
    private struct ParticleSetting
    {
        public ParticleSystem particle;
        public float startSize;
        public float startSpeed;
        public float startLifetime;
        public Material material;
    }

    private List<ParticleSetting> _particles = new List<ParticleSetting>();

    void Awake()
    {
        var particles = GetComponentsInChildren<ParticleSystem>().ToList();
        var rootParticle = GetComponent<ParticleSystem>();
        particles.Add(rootParticle);
        foreach (var particle in particles)
        {
            _particles.Add(new ParticleSetting {
                particle = particle,
                startSize = particle.startSize,
                startLifetime = particle.startLifetime,
                startSpeed = particle.startSpeed,
                material = particle.GetComponent<Renderer>().material
            });
        }
    }

    void Update()
    {
        // _lastRootScale starts at 0, so the first Update with a nonzero root x scale applies
        // scaling; changes smaller than 0.0001 are ignored.
        if (Math.Abs(_root.localScale.x-_lastRootScale)>0.0001f)
        {
            _scale = _root.localScale.x;
            foreach (var item in _particles)
            {
                SetScale(item, _scale);
            }
        }
        _lastRootScale = _root.localScale.x;
    }
    private void SetScale(ParticleSetting particle, float scale)
    {
        var p = particle.particle;
        // Example: a startSize of 2 with a root scale of 0.5 gives 1; lifetime and speed shrink by
        // the same factor.
        p.startSize = particle.startSize * scale;
        p.startLifetime = particle.startLifetime * scale;
        p.startSpeed = particle.startSpeed * scale;

        if (_withFade)
        {
            var color = particle.material.color;
            color.a = GetAlpha(_scale);
            particle.material.color = color;
        }
    }

    private float GetAlpha(float scale)
    {
        if (scale <= _fadeScaleMin)
        {
            return 0f;
        }
        else if (scale >= _fadeScaleMax)
        {
            return 1f;
        }
        // The alpha is linear between the bounds: with 0.8 and 1, a scale of 0.9 gives 0.1 / 0.2 =
        // 0.5, and the fraction is also kept in _fade.
        var dMax = _fadeScaleMax-_fadeScaleMin;
        var dMin = scale - _fadeScaleMin;
        _fade = dMin / dMax;
        return dMin / dMax;
    }
}
