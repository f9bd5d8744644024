// Stand-in for Odin Inspector and Serializer: the serialized MonoBehaviour base, the attribute that
// marks a member for its serializer, and the ForEach extension.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    /// <summary>A MonoBehaviour whose non-Unity-serializable members Odin serializes; no extra behaviour here.</summary>
    public abstract class SerializedMonoBehaviour : MonoBehaviour
    {
    }
}

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class OdinSerializeAttribute : Attribute
    {
    }
}

namespace Sirenix.Utilities
{
    public static class LinqExtensions
    {
        /// <summary>Calls the action with each element and its index, at once; returns the source.</summary>
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T, int> action)
        {
            int index = 0;
            foreach (T item in source)
            {
                action(item, index++);
            }

            return source;
        }
    }
}
