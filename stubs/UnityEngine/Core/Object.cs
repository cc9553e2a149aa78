// Stands in for Unity's UnityEngine.Object: name, Instantiate (deep clone), deferred Destroy,
// "destroyed equals null", FindObject(s)OfType, DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;

        string _name = "";
        internal bool _destroyed;
        internal bool _destroyPending;
        internal readonly int _id = ++_nextId;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return _name;
        }

        internal virtual void SetName(string value)
        {
            _name = value ?? "";
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other is Object o)
                return this == o;
            return other == null && _destroyed;
        }

        public override int GetHashCode()
        {
            return _id;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        #region Instantiate

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)Cloner.Clone(original, parent, instantiateInWorldSpace);
        }

        #endregion

        #region Destroy

        public static void Destroy(Object obj)
        {
            Engine.DestroyDeferred(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // One scene only: nothing is ever unloaded.
        }

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var o in Engine.FindObjects(typeof(T)))
                return (T)o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in Engine.FindObjects(typeof(T)))
                list.Add((T)o);
            return list.ToArray();
        }

        #endregion
    }
}
