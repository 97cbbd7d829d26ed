/*
 * Set-membership tests and array copies over collections. ContainsAny and ContainsAll loop over
 * toFind, call Contains on the target collection and stop at the first item that decides the
 * answer. The ToArray overloads size the array from Count, then fill it in enumeration order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace System
{
    public static class ICollectionExtensions
    {
        /// <summary>
        /// Returns true at the first element of toFind that collection contains. An empty toFind
        /// gives false because the loop never runs. Example: collection {1,2,3} and toFind {5,2}
        /// checks 5 (absent), then 2 (present), and stops with true.
        /// </summary>
        [DebuggerStepThrough]
        public static bool ContainsAny<T>(this ICollection<T> collection, ICollection<T> toFind)
        {
            var found = false;
            foreach (var search in toFind)
            {
                if (collection.Contains(search))
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        [DebuggerStepThrough]
        public static bool ContainsAll<T>(this ICollection<T> collection, ICollection<T> toFind)
        {
            var found = false;
            // An empty toFind counts as no match, so ContainsAll returns false here instead of the
            // vacuous true.
            if (toFind.Count == 0)
            {
                found = false;
            }
            else
            {
                // Starts at true and flips to false at the first element of toFind that collection
                // lacks, then stops looking.
                found = true;
                foreach (var search in toFind)
                {
                    if (!collection.Contains(search))
                    {
                        found = false;
                        break;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// The foreach casts each element to T, so an element of another type throws
        /// InvalidCastException.
        /// </summary>
        [DebuggerStepThrough]
        public static T[] ToArray<T>(this ICollection collection)
        {
            // The array length comes from Count before enumeration, so the number of items
            // enumerated must equal Count.
            var array = new T[collection.Count];
            var index = 0;
            foreach (T item in collection)
            {
                array[index++] = item;
            }
            return array;
        }

        [DebuggerStepThrough]
        public static T[] ToArray<T>(this ICollection<T> collection)
        {
            var array = new T[collection.Count];
            var index = 0;
            foreach (var item in collection)
            {
                array[index++] = item;
            }
            return array;
        }
        /// <summary>
        /// array[i] holds converter applied to the i-th enumerated item, in the same order as the
        /// other overloads.
        /// </summary>
        public static K[] ToArray<T, K>(this ICollection<T> collection, Converter<T, K> converter)
        {
            var array = new K[collection.Count];
            var index = 0;
            foreach (var item in collection)
            {
                array[index++] = converter(item);
            }
            return array;
        }
    }
}
