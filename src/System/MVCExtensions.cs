namespace System
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Web;
    using System.Web.Mvc.Html;
    using System.Web.Routing;
    using System.Runtime.Serialization.Json;

    using Vodoo;
    using System.Web.Mvc;
    using System.Linq.Expressions;
    using System.Reflection;

    public static class MVCExtensions
    {
        public static RouteValueDictionary WithRouteValue(this RouteValueDictionary values, string key, string value)
        {
            values.Add(key, value);
            return values;
        }

        /// <summary>
        ///Parses an Enum based on a string value (or numeric value).  A return value of true demonstrates success.
        /// </summary>
        /// <typeparam name="T">Enum type</typeparam>
        /// <param name="theEnum"></param>
        /// <param name="valueToParse">Value to convert to an enum</param>
        /// <param name="returnValue">Converted enum value</param>
        /// <returns>Boolean indicating success</returns>
        public static bool TryParse<T>(this Enum theEnum, string valueToParse, out T returnValue)
        {
            // theEnum is not used; T alone chooses the enum type.
            returnValue = default(T);
            int enumValue;
            if (int.TryParse(valueToParse, out enumValue))
            {
                // ToObject converts the number to the enum's own underlying type.
                object value = Enum.ToObject(typeof(T), enumValue);
                if (Enum.IsDefined(typeof(T), value))
                {
                    returnValue = (T)value;
                    return true;
                }
            }
            else if (valueToParse != null && Enum.IsDefined(typeof(T), valueToParse))
            {
                returnValue = (T)Enum.Parse(typeof(T), valueToParse);
                return true;
            }
            return false;
        }

        public static string ToJSON(this object obj)
        {
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(obj.GetType());
            MemoryStream ms = new MemoryStream();
            serializer.WriteObject(ms, obj);
            // The serializer writes UTF-8.
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        /// <summary>
        /// Reads an object of target's type from a JSON string.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        public static object FromJSON(this object target, string json)
        {
            // Only the type of target is used; its contents are not filled in and a new object is
            // returned.
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(target.GetType());
            // Bytes are given as UTF-16, which the JSON reader can detect and accept.
            MemoryStream ms = new MemoryStream(Encoding.Unicode.GetBytes(json));
            target = serializer.ReadObject(ms);
            ms.Close();
            return target;
        }

        public static HtmlString Span(this HtmlHelper helper, string value, int maxLength = 30)
        {
            string title = string.Empty;
            // A null value throws here.
            if (value.Length > maxLength)
            {
                title = string.Format(" title='{0}' ", HttpUtility.HtmlEncode(value));
                // maxLength must be at least 3; the cut keeps maxLength - 3 characters plus "...",
                // so 40 characters at the default 30 give 27 plus "...".
                value = value.Substring(0, maxLength - 3);
                value = string.Format("{0}...", value);
            }
          
            return new HtmlString(string.Format("<span {0}>{1}</span>", title, HttpUtility.HtmlEncode(value)));
        }

    }
}
