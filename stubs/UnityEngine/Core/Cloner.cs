// Stand-in for Unity's Instantiate cloning: a GameObject hierarchy (or a component's) is copied
// with its components' field values, references into the copied hierarchy pointing into the clone.
// Engine types (UnityEngine*, TMPro namespaces) copy all their fields; scripts copy what Unity
// serializes (public or [SerializeField] fields of serializable types), the rest keeps the
// constructor's value, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<Type, bool> _plainStructs = new Dictionary<Type, bool>();

        public static Object Clone(Object original, Transform parent = null, bool worldSpace = false)
        {
            if (ReferenceEquals(original, null) || original._destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is GameObject go)
                return CloneHierarchy(go, map, parent, worldSpace);
            if (original is Component c)
            {
                CloneHierarchy(c._gameObject, map, parent, worldSpace);
                return (Object)map[c];
            }
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            map[original] = copy;
            CopyFields(original, copy, typeof(Object), map);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map, Transform parent, bool worldSpace)
        {
            var pairs = new List<(Component, Component)>();
            var root = CreateCopy(source, null, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (var (from, to) in pairs)
            {
                if (from is Transform)
                {
                    if (from is RectTransform)
                        CopyFields(from, to, typeof(Transform), map);
                    continue;
                }
                CopyFields(from, to, typeof(MonoBehaviour), map);
                if (from is Behaviour b)
                    ((Behaviour)to)._enabled = b._enabled;
            }
            // Parented before Awake, as Unity does.
            if (parent != null)
                root._transform.SetParent(parent, worldSpace);
            Engine.RefreshActivation(root);
            return root;
        }

        static GameObject CreateCopy(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name, parent, source._transform is RectTransform);
            copy._activeSelf = source._activeSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            var t = copy._transform;
            t._localPosition = source._transform._localPosition;
            t._localRotation = source._transform._localRotation;
            t._localScale = source._transform._localScale;
            map[source] = copy;
            map[source._transform] = t;
            pairs.Add((source._transform, t));
            foreach (var c in source._components)
            {
                if (c is Transform || c._destroyed)
                    continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc._gameObject = copy;
                copy._components.Add(cc);
                map[c] = cc;
                pairs.Add((c, cc));
            }
            foreach (var child in source._transform._children)
                CreateCopy(child._gameObject, t, map, pairs);
            return copy;
        }

        // Copies the fields declared below `stop` in the class chain.
        static void CopyFields(object from, object to, Type stop, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != null && t != stop && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform))
                    continue;
                bool native = IsNative(t);
                foreach (var field in t.GetFields(Fields))
                {
                    if (native ? IsDelegate(field.FieldType) : !IsSerialized(field))
                        continue;
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            // A null field stays null in the copy, while Unity's serializer gives a script's null
            // field of a serializable class, array or List a new empty instance in the clone.
            if (value == null)
                return null;
            if (value is Object o)
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal || value is Delegate)
                return value is Delegate ? null : value;
            if (type.IsValueType)
            {
                if (IsPlainStruct(type))
                    return value;
                // GetValue boxed a copy: fix its fields in place.
                CopyFields(value, value, null, map);
                return value;
            }
            // A plain object met again reuses its first copy, so two fields sharing one object
            // still share it in the clone; Unity serializes such objects inline, so each field
            // gets its own copy unless it is marked [SerializeReference].
            if (map.TryGetValue(value, out var done))
                return done;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IDictionary dictionary && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (DictionaryEntry entry in dictionary)
                    copy[entry.Key] = CopyValue(entry.Value, map);
                return copy;
            }
            if (value is IList list && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (var item in list)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.Namespace != null && type.Namespace.StartsWith("System"))
                return value;
            var instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            map[value] = instance;
            CopyFields(value, instance, null, map);
            return instance;
        }

        // An engine type (UnityEngine*, TMPro namespaces), not a script.
        internal static bool IsNative(Type t)
        {
            var ns = t.Namespace ?? "";
            return ns.StartsWith("UnityEngine") || ns.StartsWith("TMPro");
        }

        static bool IsDelegate(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return IsDelegate(t.GetElementType());
            if (t.IsGenericType)
            {
                foreach (var arg in t.GetGenericArguments())
                {
                    if (IsDelegate(arg))
                        return true;
                }
            }
            return false;
        }

        // What Unity serializes on a script: public or [SerializeField], of a serializable type.
        internal static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsNotSerialized)
                return false;
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
                return false;
            return IsSerializable(field.FieldType);
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
                return true;
            if (typeof(Object).IsAssignableFrom(t))
                return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer)
                return false;
            // Arrays and Lists whose elements are themselves arrays or Lists count as serialized
            // here; Unity does not serialize such nested collections.
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(t.GetGenericArguments()[0]);
            if (IsNative(t))
                return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static bool IsPlainStruct(Type t)
        {
            if (_plainStructs.TryGetValue(t, out var plain))
                return plain;
            _plainStructs[t] = true; // guards recursion
            plain = true;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var ft = f.FieldType;
                if (!(ft.IsPrimitive || ft.IsEnum || (ft.IsValueType && IsPlainStruct(ft))))
                {
                    plain = false;
                    break;
                }
            }
            _plainStructs[t] = plain;
            return plain;
        }
    }
}
