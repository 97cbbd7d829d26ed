/*
 * Stores values keyed by their type T, in HttpContext.Current.Items during a web request. Outside
 * a request, Store returns a new empty dictionary on every access, so values added there are not
 * found by later calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Vodoo.Utility
{
    public class HttpContextHelper
    {
        protected static IDictionary Store
        {
            get
            {
                if (System.Web.HttpContext.Current == null) return GetFallbackStore();
                else return System.Web.HttpContext.Current.Items;
            }
        }
        protected static Dictionary<object, object> GetFallbackStore()
        {
            return new Dictionary<object, object>();
        }
        public static bool Contains<T>()
        {
            return Store.Contains(typeof(T));
        }
        /// <summary>
        /// A missing key reads as null from the store before the cast to T, so call Contains first.
        /// </summary>
        public static T Get<T>()
        {
            return (T)Store[typeof(T)];
        }
        /// <summary>
        /// IDictionary.Add rejects a duplicate key, so adding a second value for the same T throws.
        /// </summary>
        public static void Add<T>(object value)
        {
            Store.Add(typeof(T), value);
        }
    }
}
