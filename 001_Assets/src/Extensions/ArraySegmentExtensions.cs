/*
 * Copies the elements an ArraySegment covers into a new array sized to its Count.
 */
using System;

namespace Cynelor.LorviRex.Extensions {
    public static class ArraySegmentExtensions {
        public static T[] ToArray<T>(this ArraySegment<T> segment) {
            var array = new T[segment.Count];
            Array.Copy(segment.Array, segment.Offset, array, 0, segment.Count);
            return array;
        }
    }
}
