/*
 * Collection helpers that read any sequence without changing it: Collect, ToMap, FindAll and the
 * joining ToString build new results, while Find and FindIndex stop at the first match. Each one
 * treats a null source as empty, except ToString, which gives the text "null". Only Shuffle and
 * AddAll change a collection: Shuffle reorders its list in place, and AddAll adds to its target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Mmo
{
    /// <summary>
    /// Turns one item into another (CollectionUtils.Collect).
    /// </summary>
    public delegate TOut TransformerFunc<in TIn, out TOut>(TIn input);

    /// <summary>
    /// Collection helpers, callable as extension methods too. A null source counts as empty.
    /// </summary>
    public static class CollectionUtils
    {
        public static List<TOut> Collect<TIn, TOut>(this IEnumerable<TIn> source, TransformerFunc<TIn, TOut> transformer)
        {
            var result = new List<TOut>();
            if (source != null)
            {
                foreach (var item in source)
                {
                    result.Add(transformer(item));
                }
            }

            return result;
        }

        /// <summary>
        /// A later item with the same key replaces an earlier one.
        /// </summary>
        public static Dictionary<TKey, TValue> ToMap<TItem, TKey, TValue>(this IEnumerable<TItem> source,
            Func<TItem, TKey> keyFunc, Func<TItem, TValue> valueFunc)
        {
            var map = new Dictionary<TKey, TValue>();
            if (source != null)
            {
                foreach (var item in source)
                {
                    // The indexer assigns rather than calling Add, so a repeated key replaces the
                    // value instead of throwing; for keys a, b, a the map keeps the third item's
                    // value under a.
                    map[keyFunc(item)] = valueFunc(item);
                }
            }

            return map;
        }

        public static Dictionary<TKey, TItem> ToMap<TItem, TKey>(this IEnumerable<TItem> source, Func<TItem, TKey> keyFunc)
        {
            // The identity value function maps each key to the item itself.
            return ToMap(source, keyFunc, item => item);
        }

        /// <summary>
        /// The first match, or default(T).
        /// </summary>
        public static T Find<T>(this IEnumerable<T> source, Predicate<T> match)
        {
            if (source != null)
            {
                foreach (var item in source)
                {
                    if (match(item))
                    {
                        return item;
                    }
                }
            }

            // For a value type this is zero and for a reference type null, so a matching item
            // equal to default(T) cannot be told apart from no match.
            return default(T);
        }

        public static List<T> FindAll<T>(this IEnumerable<T> source, Predicate<T> match)
        {
            var result = new List<T>();
            if (source != null)
            {
                foreach (var item in source)
                {
                    if (match(item))
                    {
                        result.Add(item);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The index of the first match, or -1.
        /// </summary>
        public static int FindIndex<T>(this IEnumerable<T> source, Predicate<T> match)
        {
            var index = 0;
            if (source != null)
            {
                foreach (var item in source)
                {
                    if (match(item))
                    {
                        return index;
                    }

                    // The index counts only items already passed, so a match on the first item
                    // gives 0.
                    index++;
                }
            }

            return -1;
        }

        public static void AddAll<T>(this ICollection<T> target, IEnumerable<T> items)
        {
            // Null items add nothing. A null target throws only when there is at least one item to
            // add.
            if (items != null)
            {
                foreach (var item in items)
                {
                    target.Add(item);
                }
            }
        }

        /// <summary>
        /// The items joined by separator, null items as "null".
        /// </summary>
        public static string ToString(this IEnumerable source, string separator)
        {
            if (source == null)
            {
                // Unlike the other helpers, a null source is not treated as empty here.
                return "null";
            }

            var buffer = new StringBuilder();
            var first = true;
            foreach (var item in source)
            {
                // The separator comes before every item but the first; ["a", null, 3] joined with
                // ", " gives "a, null, 3".
                buffer.Append(first ? "" : separator).Append(item == null ? "null" : item.ToString());
                first = false;
            }

            return buffer.ToString();
        }

        /// <summary>
        /// Puts the items in a random order in place (Fisher-Yates over UnityEngine.Random).
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            for (var i = list.Count - 1; i > 0; i--)
            {
                // The integer Range excludes its upper bound, so j runs from 0 to i inclusive and
                // an item may stay where it is. For three items, i=2 draws from 0..2 and then i=1
                // draws from 0..1. A list with one item or none is left unchanged.
                var j = UnityEngine.Random.Range(0, i + 1);
                var item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }
    }
}
