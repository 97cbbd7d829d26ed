namespace System
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;

    public static class NameValuePairExtensions
    {
        /// <summary>
        /// Appends a pair; a name may appear more than once.
        /// </summary>
        public static void Add(this IList<INameValuePair> list, string name, string value)
        {
            list.Add(new NameValuePair(name, value));
        }

        public static bool ContainsKey(this IEnumerable<INameValuePair> list, string name)
        {
            return list.Any(e => e.Name == name);
        }

        /// <summary>
        /// The value of the first pair with that name, else null.
        /// </summary>
        public static string GetValue(this IEnumerable<INameValuePair> list, string name)
        {
            var pair = list.FirstOrDefault(e => e.Name == name);
            return pair == null ? null : pair.Value;
        }

        /// <summary>
        /// One pair per key of the collection, such as a posted form.
        /// </summary>
        public static IEnumerable<INameValuePair> AsEnumerable(this NameValueCollection collection)
        {
            return collection.AllKeys.Select(key => (INameValuePair)new NameValuePair(key, collection[key])).ToList();
        }

        /// <summary>
        /// One pair per member of an enum type: Name is the member's own name, Value its number.
        /// </summary>
        public static List<INameValuePair> ToINameValuePairListWithUnfriendlyNames(this Type enumType)
        {
            return Enum.GetNames(enumType)
                .Select(name => (INameValuePair)new NameValuePair(name, Convert.ToInt64(Enum.Parse(enumType, name)).ToString()))
                .ToList();
        }
    }
}
