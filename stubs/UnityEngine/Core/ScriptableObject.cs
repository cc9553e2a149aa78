// Stands in for Unity's ScriptableObject: CreateInstance runs Awake and OnEnable like Unity.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            foreach (var message in new[] { "Awake", "OnEnable" })
            {
                for (var t = type; t != typeof(ScriptableObject); t = t.BaseType)
                {
                    var m = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    if (m != null)
                    {
                        try
                        {
                            m.Invoke(instance, BindingFlags.DoNotWrapExceptions, null, null, null);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e, instance);
                        }
                        break;
                    }
                }
            }
            return instance;
        }
    }
}
