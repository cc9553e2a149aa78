// Stands in for UnityEngine.ParticleSystem (Unity is not on this machine): play state, the start
// values (through the properties obsolete since Unity 2018 that the game sets) and the collision
// planes as plain state; it emits nothing. As in Unity, a particle system comes with its
// ParticleSystemRenderer, and Play and Stop reach the child systems too.
namespace UnityEngine
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        private bool _isPlaying;
        private float _startSize = 1f;
        private float _startSpeed = 5f;
        private float _startLifetime = 5f;
        private ParticleSystemSimulationSpace _simulationSpace = ParticleSystemSimulationSpace.Local;
        private ParticleSystemScalingMode _scalingMode = ParticleSystemScalingMode.Local;
        private Transform[] _collisionPlanes = new Transform[6];

        public bool isPlaying { get { return _isPlaying; } }

        public float startSize
        {
            get { return _startSize; }
            set { _startSize = value; }
        }

        public float startSpeed
        {
            get { return _startSpeed; }
            set { _startSpeed = value; }
        }

        public float startLifetime
        {
            get { return _startLifetime; }
            set { _startLifetime = value; }
        }

        public ParticleSystemSimulationSpace simulationSpace
        {
            get { return _simulationSpace; }
            set { _simulationSpace = value; }
        }

        public ParticleSystemScalingMode scalingMode
        {
            get { return _scalingMode; }
            set { _scalingMode = value; }
        }

        public CollisionModule collision { get { return new CollisionModule(this); } }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system._isPlaying = true;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem system in Systems(true))
            {
                system._isPlaying = false;
            }
        }

        public void Clear()
        {
            // No particles are kept, so there is nothing to clear.
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        /// <summary>
        /// A view on the owning system, as in Unity: changes go straight to it.
        /// </summary>
        public struct CollisionModule
        {
            private readonly ParticleSystem _system;

            internal CollisionModule(ParticleSystem system)
            {
                _system = system;
            }

            public void SetPlane(int index, Transform transform)
            {
                _system._collisionPlanes[index] = transform;
            }
        }
    }
}
