/*
 * Saves an object to a stream as raw binary and loads it back, using a recipe built once per type
 * and kept in m_cache. GetSerializationInfo builds each recipe: int, float, string, bool, DateTime
 * and enums get fixed read/write delegates, and one-dimensional arrays and List<T> get a
 * count-prefixed element loop. Any other type gets a list of its SerializeField members, each
 * paired with the recipe for its own type. SerializationInfo.Serialize and Deserialize walk that
 * tree recursively, writing and reading members in the same order. The stream holds no type or
 * member names, so it can only be read back by a recipe whose member order matches the one that
 * wrote it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

namespace dorridor.serialization
{
    public class BinarySerializator: SerializatorBase
    {
        /// <summary>
        /// Recipe for one type. Leaf types and collections have a serializer/deserializer delegate
        /// pair. For any other type both delegates are null and the members in m_fields are walked
        /// by reflection.
        /// </summary>
        class SerializationInfo
        {
            public delegate void Serializer(BinaryWriter bw, object obj);
            public delegate object Deserializer(BinaryReader br, object obj);

            public Type m_type;
            public Serializer m_serializer;
            public Deserializer m_deserializer;

            /// <summary>
            /// Maps each marked field or property to the recipe for its declared type. Save and
            /// load enumerate it the same way, which fixes the member order in the stream. A value
            /// can be this same recipe when a type holds a member of its own type.
            /// </summary>
            public Dictionary<IAccessor, SerializationInfo> m_fields = new Dictionary<IAccessor, SerializationInfo>();

            public SerializationInfo(Type type)
            {
                m_type = type;
            }

            public void Serialize(BinaryWriter bw, object obj)
            {
                if (m_serializer != null)
                {
                    m_serializer(bw, obj);
                }
                else
                {
                    // An object's members follow a flag that says whether it is there, so a null
                    // member (the end of a chain) is saved as the flag alone.
                    bw.Write(obj != null);
                    if (obj == null)
                    {
                        return;
                    }
                    // Example: a class with an int field holding 5 and a string field holding "ab"
                    // writes the presence flag (1 byte), then the Int32 (4 bytes), then a 1-byte
                    // length prefix and 2 bytes of text, 8 bytes in all.
                    foreach (var kvp in m_fields)
                    {
                        IAccessor ac = kvp.Key;
                        SerializationInfo info = kvp.Value;
                        object value = ac.GetValue(obj);
                        info.Serialize(bw, value);
                    }
                }
            }

            /// <summary>
            /// Returns the resulting object. For arrays, lists and simple values this is a new
            /// instance rather than the one passed in; so is an object loaded into null, and null
            /// comes back for one saved as null.
            /// </summary>
            public object Deserialize(BinaryReader br, object obj)
            {
                // The passed-in obj is the member's current value. Collection loaders use it for
                // its runtime type, and the member walk fills it in place.
                if (m_deserializer != null)
                {
                    obj = m_deserializer(br, obj);
                }
                else
                {
                    if (!br.ReadBoolean())
                    {
                        return null;
                    }
                    // A member that is null in the target but present in the stream is built with
                    // the type's parameterless constructor; Activator throws if there is none.
                    if (obj == null)
                    {
                        obj = Activator.CreateInstance(m_type);
                    }
                    foreach (var kvp in m_fields)
                    {
                        IAccessor ac = kvp.Key;
                        SerializationInfo info = kvp.Value;
                        object value = ac.GetValue(obj);
                        object newValue = info.Deserialize(br, value);

                        // Writes back only when the loaded value differs from the current one.
                        // Example: an int member holding 5 that reads 5 is left alone, while one
                        // that reads 7 is set. A nested object filled in place comes back as the
                        // same reference and is not reassigned.
                        if (!object.ReferenceEquals(newValue, value) && (value == null || !value.Equals(newValue)))
                        {
                            ac.SetValue(obj, newValue);
                        }
                    }
                }
                return obj;
            }
        }

        static SerializationInfo.Deserializer s_intDeserializer;
        static SerializationInfo.Serializer s_intSerializer;
        static SerializationInfo.Deserializer s_floatDeserializer;
        static SerializationInfo.Serializer s_floatSerializer;
        static SerializationInfo.Deserializer s_stringDeserializer;
        static SerializationInfo.Serializer s_stringSerializer;
        static SerializationInfo.Deserializer s_boolDeserializer;
        static SerializationInfo.Serializer s_boolSerializer;
        static SerializationInfo.Deserializer s_dateTimeDeserializer;
        static SerializationInfo.Serializer s_dateTimeSerializer;
        static SerializationInfo.Deserializer s_enumDeserializer;
        static SerializationInfo.Serializer s_enumSerializer;

        /// <summary>
        /// Recipes for this serializer instance, keyed by type. An entry is removed only when an
        /// array or list recipe is rejected during its own build.
        /// </summary>
        Dictionary<Type, SerializationInfo> m_cache = new Dictionary<Type, SerializationInfo>();

        SerializationInfo GetSerializationInfo(Type type)
        {
            SerializationInfo recipe;
            if (m_cache.TryGetValue(type, out recipe))
            {
                return recipe;
            }

            recipe = new SerializationInfo(type);
            // The recipe is cached before its members are scanned. A type with a member of its own
            // type, such as a linked chain, then gets this same still-filling recipe back from the
            // recursive call instead of recursing without end.
            m_cache[type] = recipe;

            // Handle array
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                // When the element type fails the check, the cache entry is dropped and the caller
                // gets null.
                if (!IsSerializableType(elementType))
                {
                    m_cache.Remove(type);
                    return null;
                }
                SerializationInfo elementSI = GetSerializationInfo(elementType);

                recipe.m_deserializer = delegate(BinaryReader br, object obj)
                {
                    // The element count is read as an Int32 ahead of the elements. The new array's
                    // type comes from the runtime type of obj, so the value passed in must be
                    // non-null.
                    int capacity = br.ReadInt32();
                    obj = Activator.CreateInstance(obj.GetType(), capacity);
                    Array l = obj as Array;
                    for (int i = 0; i < capacity; i++)
                    {
                        // Each element starts from a parameterless construction of the element
                        // type before it is loaded; a string has none, its loader reads a new one.
                        object elementDest = elementSI.m_type == typeof(string) ? null : Activator.CreateInstance(elementSI.m_type);
                        elementDest = elementSI.Deserialize(br, elementDest);
                        l.SetValue(elementDest, i);
                    }
                    return obj;
                };

                recipe.m_serializer = delegate(BinaryWriter bw, object obj)
                {
                    ICollection l = obj as ICollection;
                    // Example: an int[] holding 3 and 4 is written as Int32 2, then 3, then 4,
                    // twelve bytes in all. List<T> uses the same layout.
                    bw.Write(l.Count);
                    foreach(var e in l)
                    {
                        elementSI.Serialize(bw, e);
                    }
                };
            }
            else
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type elementType = type.GetGenericArguments()[0];
                if (!IsSerializableType(elementType))
                {
                    m_cache.Remove(type);
                    return null;
                }
                SerializationInfo elementSI = GetSerializationInfo(elementType);

                recipe.m_deserializer = delegate(BinaryReader br, object obj)
                {
                    int capacity = br.ReadInt32();
                    // A fresh list is built with the count as its capacity and filled by
                    // appending. The passed-in list is left as it was and replaced by the returned
                    // one.
                    obj = Activator.CreateInstance(obj.GetType(), capacity);
                    IList l = obj as IList;
                    for (int i = 0; i < capacity; i++)
                    {
                        object elementDest = elementSI.m_type == typeof(string) ? null : Activator.CreateInstance(elementSI.m_type);
                        elementDest = elementSI.Deserialize(br, elementDest);
                        l.Add(elementDest);
                    }
                    return obj;
                };

                recipe.m_serializer = delegate (BinaryWriter bw, object obj)
                {
                    ICollection l = obj as ICollection;
                    bw.Write(l.Count);
                    foreach (var e in l)
                    {
                        elementSI.Serialize(bw, e);
                    }
                };
            }
            else
            // Handle static types
            if (type == typeof(int))
            {
                recipe.m_deserializer = delegate(BinaryReader br, object obj) { return br.ReadInt32(); };
                recipe.m_serializer = delegate (BinaryWriter bw, object obj) { bw.Write((int)obj); };
            }
            else
            if (type == typeof(float))
            {
                recipe.m_deserializer = delegate(BinaryReader br, object obj) { return br.ReadSingle(); };
                recipe.m_serializer = delegate (BinaryWriter bw, object obj) { bw.Write((float)obj); };
            }
            else
            if (type == typeof(string))
            {
                // BinaryWriter writes the string as length-prefixed UTF-8 and cannot write null,
                // so string values are expected to be non-null.
                recipe.m_deserializer = delegate(BinaryReader br, object obj) { return br.ReadString(); };
                recipe.m_serializer = delegate (BinaryWriter bw, object obj) { bw.Write((string)obj); };
            }
            else
            if (type == typeof(bool))
            {
                recipe.m_deserializer = delegate (BinaryReader br, object obj) { return br.ReadBoolean(); };
                recipe.m_serializer = delegate (BinaryWriter bw, object obj) { bw.Write((bool)obj); };
            }
            else
            if (type == typeof(DateTime))
            {
                // A DateTime is stored as the Int64 tick count of its UTC value, so it reads back
                // as the same instant with Kind set to Utc. ToUniversalTime treats Unspecified
                // kind as local time.
                recipe.m_deserializer = delegate(BinaryReader br, object obj) { return new DateTime(br.ReadInt64(), DateTimeKind.Utc); };
                recipe.m_serializer = delegate (BinaryWriter bw, object obj) { bw.Write(((DateTime)obj).ToUniversalTime().Ticks); };
            }
            else
            if (type.IsEnum)
            {
                // Enums are stored as an Int32. The (int) unboxing needs the enum's underlying
                // type to be int, and the loader returns an int rather than an enum value.
                recipe.m_deserializer = delegate (BinaryReader br, object obj) { return br.ReadInt32(); };
                recipe.m_serializer = delegate (BinaryWriter bw, object obj) { bw.Write((int)obj); };
            }
            else
            // handle other types based on reflection
            {
                // Walks from the type up through each base class and stops at object. GetFields
                // and GetProperties take only members declared at each level (DeclaredOnly), so
                // none is picked up twice, and a derived class's members come before its base
                // class's members in the stream.
                while(type != typeof(object))
                {
                    FieldInfo[] fiA = type.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    foreach (var fi in fiA)
                    {
                        // Only members carrying SerializeField are saved, private ones included,
                        // and the attribute may also come from a base declaration.
                        if (!fi.IsDefined(typeof(SerializeField), true))
                        {
                            continue;
                        }
                        bool staticArraySize = false;
                        if (!IsSerializableType(fi.FieldType, ref staticArraySize))
                        {
                            continue;
                        }
                        // A collection whose element type lacks a public parameterless constructor
                        // is flagged staticArraySize and skipped. The collection loaders build
                        // each element with such a constructor.
                        if (staticArraySize)
                        {
                            continue;
                        }
                        SerializationInfo info = GetSerializationInfo(fi.FieldType);
                        recipe.m_fields.Add(new FieldAccessor(fi), info);
                    }

                    PropertyInfo[] piA = type.GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    foreach (var pi in piA)
                    {
                        if (!pi.IsDefined(typeof(SerializeField), true))
                        {
                            continue;
                        }
                        // A property needs both a getter and a setter, at any access level,
                        // because loading reads the current value and may write a new one.
                        if (pi.GetGetMethod(true) == null)
                        {
                            continue;
                        }
                        if (pi.GetSetMethod(true) == null)
                        {
                            continue;
                        }
                        bool staticArraySize = false;
                        if (!IsSerializableType(pi.PropertyType, ref staticArraySize))
                        {
                            continue;
                        }
                        if (staticArraySize)
                        {
                            continue;
                        }
                        SerializationInfo info = GetSerializationInfo(pi.PropertyType);
                        recipe.m_fields.Add(new PropertyAccessor(pi), info);
                    }

                    type = type.BaseType;
                }
            }

            return recipe;
        }

        public override void Serialize(object objSrc, Stream stream)
        {
            // create stream writer
            BinaryWriter bw = new BinaryWriter(stream);
            // The recipe is picked by the runtime type of objSrc, so objSrc must be non-null.
            SerializationInfo recipe = GetSerializationInfo(objSrc.GetType());
            recipe.Serialize(bw, objSrc);
            // Closing the writer also closes the stream passed in.
            bw.Close();
        }

        public override object Deserialize(object objDest, Stream stream)
        {
            // create stream reader
            BinaryReader br = new BinaryReader(stream);
            SerializationInfo recipe = GetSerializationInfo(objDest.GetType());
            // objDest supplies the type and is filled in place for ordinary classes. A top-level
            // array or list comes back as a new instance, so callers should use the return value;
            // the stream is closed afterwards.
            objDest = recipe.Deserialize(br, objDest);
            br.Close();
            return objDest;
        }
    }
}
