/*
 * Defines the save/load contract for serializers and a shared test of which member types they can
 * handle. IsSerializableType accepts string, float, int, bool, DateTime, enums, one-dimensional
 * arrays, List<T> and Dictionary<K,V> whose type arguments pass, and any other non-array type.
 * staticArraySize marks a collection whose element type lacks a public parameterless constructor.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;

namespace dorridor.serialization
{
    public abstract class SerializatorBase
    {
        public abstract void Serialize(object objSrc, Stream stream);
        public abstract object Deserialize(object objDest, Stream stream);

        protected SerializatorBase()
        {
        }

        public static bool IsSerializableType(Type type)
        {
            bool staticArraySize = false;
            // This short form also rejects types flagged staticArraySize.
            return IsSerializableType(type, ref staticArraySize) && staticArraySize == false;
        }

        public static bool IsSerializableType(Type type, ref bool staticArraySize, bool forArray = false)
        {
            bool serializable = true;

            // Static types ...
            if (
                type == typeof(string) ||
                type == typeof(float) ||
                type == typeof(int) ||
                type == typeof(bool) ||
                type == typeof(DateTime) ||
                type.IsEnum
                )
            {
                serializable &= true;
            }
            else
            {
                bool subItemStaticArraySize = false;

                // Arrays
                if (type.IsArray)
                {
                    // Arrays with more than one dimension are rejected, while jagged arrays
                    // recurse into their element type.
                    if (type.GetArrayRank() > 1)
                    {
                        serializable = false;
                    }
                    else
                    {
                        serializable &= IsSerializableType(type.GetElementType(), ref subItemStaticArraySize, true);
                    }
                }
                else
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    serializable &= IsSerializableType(type.GetGenericArguments()[0], ref subItemStaticArraySize, true);
                }
                else
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                {
                    serializable &= 
                        IsSerializableType(type.GetGenericArguments()[0], ref subItemStaticArraySize, true) &&
                        IsSerializableType(type.GetGenericArguments()[1], ref subItemStaticArraySize, true);
                }
                staticArraySize |= subItemStaticArraySize;

                // Example: for int[][], the inner int[] is checked with forArray set and flags
                // staticArraySize, since an array has no public parameterless constructor. string
                // never reaches this check because the first branch takes it.
                if(forArray && !staticArraySize)
                {
                    if(type.GetConstructor(System.Type.EmptyTypes) == null)
                    {
                        staticArraySize = true;
                    }
                }
            }
            return serializable;
        }
    }
}
