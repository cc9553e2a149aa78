// Stand-in for the Unity player itself (not a Unity type): the host's side of the stand-in.
// One frame loop on the calling thread (Step), the scene registry, activation messages in Unity's
// order, deferred destroys, coroutines and Invoke, the prefab table, input feeding and Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Object> _pendingDestroy = new List<Object>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), (MethodInfo Method, bool TakesArg)> _messages = new Dictionary<(Type, string), (MethodInfo, bool)>();
        static readonly string[] RenderMessages = { "OnPreRender", "OnPostRender" };
        static string _resourcesPath;

        /// <summary>Raised by Reset, so stand-ins with static state can drop it.</summary>
        public static event Action Resetting;

        /// <summary>Set by Application.Quit; the host ends its loop.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Folder of the files Resources.Load reads (default: Resources next to the program).</summary>
        public static string ResourcesPath
        {
            get { return _resourcesPath ?? System.IO.Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set { _resourcesPath = value; Resources.ClearCache(); }
        }

        /// <summary>A file of the prefs stand-ins in GAME_DATA_DIR (default: the working folder).</summary>
        internal static string DataFile(string fileName)
        {
            var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            var folder = string.IsNullOrEmpty(dir) ? System.IO.Directory.GetCurrentDirectory() : dir;
            return System.IO.Path.GetFullPath(System.IO.Path.Combine(folder, fileName));
        }

        #region Frame loop

        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void Step(float seconds)
        {
            Input.BeginFrame();
            Time.Advance(seconds);
            int frame = Time.frameCount;

            var behaviours = new List<Behaviour>();
            foreach (var go in _objects)
            {
                if (!go.InScene)
                    continue;
                foreach (var c in go._components)
                {
                    if (c is Behaviour b)
                        behaviours.Add(b);
                }
            }

            foreach (var b in behaviours)
            {
                if (!b._started && b._awoken && b._awakeFrame < frame && IsActive(b))
                {
                    b._started = true;
                    Send(b, "Start");
                }
            }
            // FixedUpdate runs exactly once per Step, whatever the length of the Step, where Unity
            // runs it zero or more times per frame on its fixed timestep.
            SendToStarted(behaviours, "FixedUpdate");
            TestTriggers();
            SendToStarted(behaviours, "Update");
            TickCoroutines();
            TickInvokes();
            SendToStarted(behaviours, "LateUpdate");
            RenderCameras();
            // Destroys take effect only after the render messages, so OnPreRender and OnPostRender
            // can still reach objects destroyed during this frame; Unity finishes destroys after
            // the update loop and before rendering.
            ProcessDestroys();
        }

        static bool IsActive(Behaviour b)
        {
            return !b._destroyed && b._onEnabled && b._gameObject.Live;
        }

        static void SendToStarted(List<Behaviour> behaviours, string message)
        {
            foreach (var b in behaviours)
            {
                if (b._started && IsActive(b))
                    Send(b, message);
            }
        }

        static void RenderCameras()
        {
            foreach (var cam in FindObjects(typeof(Camera)))
            {
                var camera = (Camera)cam;
                foreach (var message in RenderMessages)
                {
                    if (!IsActive(camera))
                        break;
                    foreach (var c in camera._gameObject._components.ToArray())
                    {
                        if (c is Behaviour b && IsActive(b))
                            Send(b, message);
                    }
                }
            }
        }

        /// <summary>Sends OnApplicationFocus / OnApplicationPause to the active behaviours now, as when
        /// the app loses or regains the foreground.</summary>
        public static void SetFocus(bool hasFocus)
        {
            foreach (var go in SceneObjects())
            {
                foreach (var c in go._components.ToArray())
                {
                    if (c is Behaviour b && IsActive(b))
                    {
                        if (hasFocus)
                        {
                            Send(b, "OnApplicationPause", false);
                            Send(b, "OnApplicationFocus", true);
                        }
                        else
                        {
                            Send(b, "OnApplicationFocus", false);
                            Send(b, "OnApplicationPause", true);
                        }
                    }
                }
            }
        }

        #endregion

        #region Input feeding

        /// <summary>The key (or mouse button as KeyCode.Mouse0..2) is down in the next step and up in the one after.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        /// <summary>Holds the key (or mouse button as KeyCode.Mouse0..2) down from the next step until released.</summary>
        public static void HoldKey(KeyCode key, bool held)
        {
            Input.Hold(key, held);
        }

        /// <summary>Moves the mouse (screen pixels, origin bottom left) for the next step.</summary>
        public static void MoveMouse(Vector2 position)
        {
            Input.Move(position);
        }

        /// <summary>Puts one finger on the screen at (or moves it to) the position from the next step on.</summary>
        public static void TouchAt(Vector2 position)
        {
            Input.TouchAt(position);
        }

        /// <summary>Lifts the finger: the next step reports the touch Ended, the one after no touch.</summary>
        public static void LiftTouch()
        {
            Input.LiftTouch();
        }

        #endregion

        #region Reset

        /// <summary>Drops the scene, time, input, prefab table and per-run state, then raises Resetting.</summary>
        public static void Reset()
        {
            foreach (var go in _objects)
            {
                go._destroyed = true;
                foreach (var c in go._components)
                    c._destroyed = true;
            }
            _objects.Clear();
            _pendingDestroy.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _prefabs.Clear();
            _pairs.Clear();
            _resourcesPath = null;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Resources.ClearCache();
            Application.Reset();
            PlayerPrefs.Reset();
            Resetting?.Invoke();
        }

        #endregion

        #region Scene registry

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var go in _objects.ToArray())
            {
                if (go.InScene)
                    yield return go;
            }
        }

        // Components (or GameObjects) of the given type on active scene objects, as they are now.
        internal static List<Object> FindObjects(Type type)
        {
            var found = new List<Object>();
            foreach (var go in _objects)
            {
                if (!go.InScene || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (var c in go._components)
                {
                    if (type.IsInstanceOfType(c) && !c._destroyed)
                        found.Add(c);
                }
            }
            return found;
        }

        #endregion

        #region Prefabs

        /// <summary>Makes the root of a prefab asset: it and everything parented under it stay out of
        /// the scene (no messages, not found). Parent children before adding their components.</summary>
        public static GameObject NewPrefab(string name)
        {
            var go = new GameObject(name);
            go._isAsset = true;
            return go;
        }

        /// <summary>Puts a prefab in the table read by Resources.Load. The root becomes an asset (a scene
        /// object given here leaves the scene).</summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            if (prefab._transform._parent != null)
                prefab._transform.SetParent(null, true);
            prefab._isAsset = true;
            RefreshActivation(prefab);
            _prefabs[path] = prefab;
        }

        internal static GameObject Prefab(string path)
        {
            _prefabs.TryGetValue(path, out var go);
            return go != null && !go._destroyed ? go : null;
        }

        #endregion

        #region Activation

        internal static void RefreshActivation(GameObject go)
        {
            bool live = go.Live;
            foreach (var c in go._components.ToArray())
            {
                if (c is Behaviour b && b._gameObject == go)
                    UpdateBehaviour(b, live);
                if (live != go.Live)
                    return; // a message changed the state; that change refreshed the hierarchy itself
            }
            foreach (var child in go._transform._children.ToArray())
            {
                if (child._parent == go._transform)
                    RefreshActivation(child._gameObject);
            }
        }

        internal static void RefreshActivation(Component c)
        {
            if (c is Behaviour b)
                UpdateBehaviour(b, b._gameObject.Live);
        }

        static void UpdateBehaviour(Behaviour b, bool live)
        {
            if (b._destroyed)
                return;
            if (live)
            {
                if (!b._awoken)
                {
                    b._awoken = true;
                    b._awakeFrame = Time.frameCount;
                    Send(b, "Awake");
                    if (b._destroyed || !b._gameObject.Live)
                        return;
                }
                if (b._enabled && !b._onEnabled)
                {
                    b._onEnabled = true;
                    Send(b, "OnEnable");
                }
                else if (!b._enabled)
                    Disable(b);
            }
            else
            {
                Disable(b);
                if (!b._gameObject.Live)
                    StopCoroutines(b as MonoBehaviour, null, null);
            }
        }

        // OnDisable to a behaviour that got OnEnable.
        static void Disable(Behaviour b)
        {
            if (b._onEnabled && !b._destroyed)
            {
                b._onEnabled = false;
                Send(b, "OnDisable");
            }
        }

        #endregion

        #region Messages

        // The message method and whether it takes the argument, looked up once per type and name.
        static (MethodInfo Method, bool TakesArg) FindMessage(Type type, string name, Type argType)
        {
            var key = (type, name);
            if (_messages.TryGetValue(key, out var cached))
                return cached;
            MethodInfo found = null;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                MethodInfo noArgs = null;
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                        continue;
                    var ps = m.GetParameters();
                    if (argType != null && ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType))
                        found = m;
                    else if (ps.Length == 0)
                        noArgs = m;
                }
                if (found == null)
                    found = noArgs;
            }
            var entry = (found, found != null && found.GetParameters().Length == 1);
            _messages[key] = entry;
            return entry;
        }

        internal static void Send(Behaviour b, string message, object arg = null)
        {
            var (method, takesArg) = FindMessage(b.GetType(), message, arg?.GetType());
            if (method != null)
                Call(b, method, takesArg ? new[] { arg } : null);
        }

        static void Call(Behaviour b, MethodInfo method, object[] args)
        {
            try
            {
                // The return value is dropped, so an IEnumerator Start or other message written as
                // an iterator runs none of its body, where Unity would run Start as a coroutine.
                method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, b);
            }
        }

        #endregion

        #region Destroy

        internal static void DestroyDeferred(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed || obj._destroyPending)
                return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the Transform component is not allowed: destroy the GameObject instead.");
                return;
            }
            obj._destroyPending = true;
            _pendingDestroy.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (_pendingDestroy.Count > 0)
            {
                var batch = _pendingDestroy.ToArray();
                _pendingDestroy.Clear();
                foreach (var obj in batch)
                    DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
                return;
            if (obj is GameObject go)
                DestroyGameObject(go);
            else if (obj is Component c)
                DestroyComponent(c);
            else
                obj._destroyed = true;
        }

        static void DestroyGameObject(GameObject root)
        {
            var all = new List<GameObject>();
            Collect(root, all);
            foreach (var go in all)
                go._dying = true;
            foreach (var go in all)
            {
                foreach (var c in go._components.ToArray())
                {
                    if (c is Behaviour b)
                        Disable(b);
                }
            }
            foreach (var go in all)
            {
                foreach (var c in go._components.ToArray())
                {
                    if (c is Behaviour b && b._awoken && !b._destroyed)
                        Send(b, "OnDestroy");
                }
            }
            foreach (var go in all)
            {
                foreach (var c in go._components)
                {
                    c._destroyed = true;
                    ForgetComponent(c);
                }
                go._destroyed = true;
                _objects.Remove(go);
            }
            var parent = root._transform._parent;
            if (parent != null)
                parent._children.Remove(root._transform);
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var child in go._transform._children)
                Collect(child._gameObject, all);
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                Disable(b);
                if (b._awoken && !b._destroyed)
                    Send(b, "OnDestroy");
            }
            c._destroyed = true;
            c._gameObject._components.Remove(c);
            ForgetComponent(c);
        }

        static void ForgetComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, null, null);
                _invokes.RemoveAll(i => i.Owner == mb);
            }
        }

        #endregion

        #region Coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                return null;
            if (!owner._gameObject.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine)
        {
            if (owner == null)
                return;
            foreach (var co in _coroutines)
            {
                if (co._owner == owner && (routine == null || co._root == routine) && (coroutine == null || co == coroutine))
                    co._done = true;
            }
        }

        static void Advance(Coroutine co)
        {
            co._waitFor = null;
            co._resumeTime = 0;
            co._resumeFrame = 0;
            while (!co._done)
            {
                if (co._stack.Count == 0)
                {
                    co._done = true;
                    return;
                }
                var top = co._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    co._done = true;
                    Debug.LogException(e, co._owner);
                    return;
                }
                if (co._done)
                    return;
                if (!moved)
                {
                    co._stack.Pop();
                    continue;
                }
                var yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co._stack.Push(nested);
                    continue;
                }
                // Any yielded value other than an IEnumerator, a Coroutine or a WaitForSeconds,
                // null included, waits for the next Step and resumes after Update there; Unity
                // gives some yield instructions, such as WaitForEndOfFrame and WaitForFixedUpdate,
                // other resume points.
                co._resumeFrame = Time.frameCount + 1;
                if (yielded is Coroutine other)
                    co._waitFor = other;
                else if (yielded is WaitForSeconds wait)
                    co._resumeTime = Time.time + wait._seconds;
                return;
            }
        }

        static void TickCoroutines()
        {
            foreach (var co in _coroutines.ToArray())
            {
                if (co._done)
                    continue;
                if (co._owner._destroyed || !co._owner._gameObject.Live)
                {
                    co._done = true;
                    continue;
                }
                if (Time.frameCount < co._resumeFrame || Time.time < co._resumeTime)
                    continue;
                if (co._waitFor != null && !co._waitFor._done)
                    continue;
                Advance(co);
            }
            _coroutines.RemoveAll(co => co._done);
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float delay)
        {
            var (method, takesArg) = FindMessage(owner.GetType(), methodName, null);
            if (method == null || takesArg)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            _invokes.Add(new InvokeEntry { Owner = owner, Name = methodName, Method = method, Due = Time.time + delay });
        }

        static void TickInvokes()
        {
            foreach (var entry in _invokes.ToArray())
            {
                if (Time.time < entry.Due || !_invokes.Remove(entry))
                    continue;
                if (!entry.Owner._destroyed)
                    Call(entry.Owner, entry.Method, null);
            }
        }

        class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Name;
            public MethodInfo Method;
            public float Due;
        }

        #endregion
    }
}
