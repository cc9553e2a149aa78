// Stand-in for Unity's serialized scene and prefab data (part of Engine): Fill gives a component's
// unset serialized references blank objects, as the host builds its scene and prefabs in code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>
        /// Fills every unset serialized reference field (public or [SerializeField], declared by the
        /// game's classes, base classes included) of a UnityEngine.Object type or AnimationCurve:
        /// a component field gets a new child object named after the field carrying that component
        /// (filled the same way; an abstract type gets its first concrete subclass), a GameObject
        /// field a new child, an AudioClip one second of silence, an AnimationCurve a line from 0 to 1,
        /// any other asset type a blank instance. Lists and arrays of those get listSize(fieldName)
        /// entries (none without the callback). Build scene objects inactive, fill, then activate.
        /// </summary>
        public static void Fill(Component c, Func<string, int> listSize = null)
        {
            Fill(c, listSize, new HashSet<Type>());
        }

        static void Fill(Component c, Func<string, int> listSize, HashSet<Type> filling)
        {
            if (!filling.Add(c.GetType()))
                return;
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
            {
                if (Cloner.IsNative(t))
                    continue;
                foreach (var field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!Cloner.IsSerialized(field))
                        continue;
                    var type = field.FieldType;
                    Type element = type.IsArray ? type.GetElementType()
                        : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0]
                        : null;
                    if (element != null)
                    {
                        var existing = (ICollection)field.GetValue(c);
                        if (!Blankable(element) || (existing != null && existing.Count > 0))
                            continue;
                        int count = listSize != null ? listSize(field.Name) : 0;
                        var items = new List<object>();
                        for (int i = 0; i < count; i++)
                            items.Add(Blank(element, field.Name + i, c, listSize, filling));
                        if (type.IsArray)
                        {
                            var array = Array.CreateInstance(element, count);
                            for (int i = 0; i < count; i++)
                                array.SetValue(items[i], i);
                            field.SetValue(c, array);
                        }
                        else
                        {
                            var list = (IList)Activator.CreateInstance(type);
                            foreach (var item in items)
                                list.Add(item);
                            field.SetValue(c, list);
                        }
                    }
                    else if (Blankable(type))
                    {
                        var current = field.GetValue(c);
                        if (current is Object o ? o == null : current == null)
                            field.SetValue(c, Blank(type, field.Name, c, listSize, filling));
                    }
                }
            }
            filling.Remove(c.GetType());
        }

        static bool Blankable(Type t)
        {
            return typeof(Object).IsAssignableFrom(t) || t == typeof(AnimationCurve);
        }

        static object Blank(Type type, string name, Component owner, Func<string, int> listSize, HashSet<Type> filling)
        {
            if (type == typeof(AnimationCurve))
                return AnimationCurve.Linear(0f, 0f, 1f, 1f);
            if (type == typeof(AudioClip))
                return AudioClip.Create(name, 44100, 1, 44100, false);
            var parent = owner._gameObject._transform;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                bool rect = parent is RectTransform || type == typeof(RectTransform);
                var child = new GameObject(name, parent, rect);
                child.layer = owner._gameObject.layer;
                if (type == typeof(GameObject))
                    return child;
                if (typeof(Transform).IsAssignableFrom(type))
                    return child._transform;
                var concrete = Concrete(type);
                if (concrete == null)
                    return null;
                var component = child.AddComponent(concrete);
                foreach (var added in child._components.ToArray())
                {
                    if (!(added is Transform))
                        Fill(added, listSize, filling);
                }
                return component;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var so = ScriptableObject.CreateInstance(Concrete(type));
                so.name = name;
                return so;
            }
            var asset = (Object)Activator.CreateInstance(Concrete(type), true);
            asset.name = name;
            return asset;
        }

        // The type itself, or for an abstract type its first concrete subclass in the same assembly
        // (same namespace first, then by name).
        static Type Concrete(Type type)
        {
            if (!type.IsAbstract)
                return type;
            Type best = null;
            foreach (var t in type.Assembly.GetTypes())
            {
                if (t.IsAbstract || !type.IsAssignableFrom(t) || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                    continue;
                if (best == null || Better(t, best, type))
                    best = t;
            }
            return best;
        }

        static bool Better(Type candidate, Type best, Type wanted)
        {
            bool candidateSame = candidate.Namespace == wanted.Namespace, bestSame = best.Namespace == wanted.Namespace;
            if (candidateSame != bestSame)
                return candidateSame;
            return string.CompareOrdinal(candidate.FullName, best.FullName) < 0;
        }
    }
}
