/*
 * Random helpers on UnityEngine.Random: an in-place array shuffle and a pick of one element from
 * any sequence.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Utilities
{
    public static class MiscExtensions
    {
        public static void Shuffle<T>(this T[] array)
        {
            var count = array.Length;
            for (var i = 0; i < count; i++)
            {
                // The int Range excludes its max, so index runs from i to count-1 and each slot
                // swaps with itself or a later one, a Fisher–Yates shuffle.
                var index = Random.Range(i, count);
                var tmp = array[index];
                array[index] = array[i];
                array[i] = tmp;
            }
        }

        public static T GetRandomElement<T>(this IEnumerable<T> enumerable)
        {
            var array = enumerable as T[] ?? enumerable.ToArray();
            var size = array.Length;
            if (size == 0) return default(T);

            var index = Random.Range(0, size);
            return array.ElementAt(index);
        }
    }
}
