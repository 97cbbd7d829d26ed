/*
 * Extension methods that turn loosely typed values into strings, numbers, dates and booleans,
 * falling back to an empty string, zero, false or EmptyDate on null or unparseable input instead
 * of throwing. Most conversions first pass the value through ToSafeString, which maps null to an
 * empty string and trims, and then run the target type's TryParse in the current culture. The date
 * helpers share the static EmptyDate field: ToSafeDate and ToSafeDateTime return it on failure,
 * while IsEmptyDate and ToDateString treat it, along with DateTime.MinValue, as no date. Other
 * helpers cover title casing, splitting capitalised words, deep copying by binary serialization
 * and taking the first item of a paged list.
 */
namespace System
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.IO;
    using System.Collections;
    using System.Diagnostics;

    using Voodoo;

    public static class StringExtensions
    {
        /// <summary>
        /// Uppercases the beginning of each word in a string.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static string ToProperCase(this string o)
        {
            // Null becomes an empty string and surrounding spaces are trimmed before casing.
            string str = o.ToSafeString();
            string ret = "";
            try
            {
                System.Globalization.CultureInfo cultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
                System.Globalization.TextInfo textInfo = cultureInfo.TextInfo;
                // Casing follows the current thread's culture, so "hello world" becomes "Hello
                // World", while a word already all in capitals is left as it is.
                ret = textInfo.ToTitleCase(str);
            }
            catch
            {
                // On any failure the trimmed input comes back unchanged rather than throwing.
                ret = str;
            }
            return ret;
        }

        /// <summary>
        /// Value the safe date conversions return when there is no usable date; as a public static
        /// field, assigning it changes the result of every method here that reads it.
        /// </summary>
        public static DateTime EmptyDate = new DateTime(1899, 12, 31);

        [DebuggerStepThrough]
        public static bool IsEmptyDate(this DateTime? o)
        {
            // A missing value counts as empty.
            if (!o.HasValue)
                return true;
            else
                return IsEmptyDate(o.Value);

        }
        [DebuggerStepThrough]
        public static bool IsEmptyDate(this DateTime o)
        {
            // The comparison is exact, so EmptyDate with a time of day other than midnight is not
            // empty here, though ToDateString still shows it as empty.
            if (o == DateTime.MinValue || o == EmptyDate)
                return true;
            else
                return false;
        }

        [DebuggerStepThrough]
        public static IDisposable AsDisposable(this object o)
        {
            // Calling this on null throws a NullReferenceException from GetType, and an object
            // that does not implement IDisposable throws InvalidCastException.
            if (typeof(IDisposable).IsAssignableFrom(o.GetType()))
                return (IDisposable)o;
            else
                throw new InvalidCastException("Object is not IDisposable");
        }

        /// <summary>
        /// Clone an object
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static object Clone(this object o)
        {
            MemoryStream stream = new MemoryStream();
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // Binary serialization produces a deep copy, so every object in the graph must be
            // serializable or this throws.
            bf.Serialize(stream, o);
            // The stream has to be rewound to its start before it can be read back.
            stream.Position = 0;
            object ret = bf.Deserialize(stream);
            stream.Close();
            return ret;
        }
        [DebuggerStepThrough]
        public static List<TSource> ToSafeList<TSource>(this IEnumerable<TSource> source)
        {
            // Null gives a new empty list; otherwise ToList builds a new list, so changing the
            // result leaves the source untouched.
            if (source == null)
                return new List<TSource>();
            else
                return source.ToList();
        }

        /// <summary>
        /// Used to format a string to a more friendly presentation, assuming it is camel cased.
        /// </summary>
        /// <param name="o"></param>
        /// <remarks>Breaks words apart based on a space </remarks>
        /// <returns></returns>
        /// <example>EdvGrantFilterName would return Edv Grant Filter Name
        /// </example>
        [DebuggerStepThrough]
        public static string ToFriendlyString(this object o)
        {

            // Trace: "EdvGrantFilterName" becomes "Edv Grant Filter Name", but a run of capitals
            // stays in one word, so "MyIDValue" becomes "My IDValue".
            string retVal = o.ToSafeString();
            StringBuilder sb = new StringBuilder();
            char[] characters = retVal.ToCharArray();
            bool lastCharWasSpace = false;
            foreach (char c in characters)
            {
                string ch = c.ToString();
                int ascii = c;
                if (ascii == 32 || ascii == 95) // this is a space or an underscore
                {
                    sb.Append(" ");
                    lastCharWasSpace = false;
                    continue;
                }
                else if (ascii >= 65 && ascii <= 90) // this is a capital
                {
                    // The flag is set after a capital, not after a space, so a space goes in only
                    // before a capital that follows a non-capital; only ASCII A to Z count as
                    // capitals.
                    if (lastCharWasSpace == false)
                        sb.Append(" ");
                    lastCharWasSpace = true;
                    sb.Append(ch);
                }
                else
                {
                    lastCharWasSpace = false;
                    sb.Append(ch);
                }
            }
            // Trim drops the space added before a leading capital, turning " Edv Grant" into "Edv
            // Grant".
            return sb.ToString().Trim();
        }





        /// <summary>
        /// Converts the byte to a string value with the appropriate number suffix.
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static string ToQuarterString(this byte i)
        {
            // Only 1 to 4 map to an ordinal; 0 and anything above 4 give an empty string.
            switch (i)
            {
                case 1:
                    return "1st";
                case 2:
                    return "2nd";
                case 3:
                    return "3rd";
                case 4:
                    return "4th";
                default:
                    return string.Empty;
            }
        }


        [DebuggerStepThrough]
        public static string ToPercentString(this object o)
        {
            decimal percent = 0;
            if (o == null) return "0 %";
            // The value is read as a fraction in the current culture; text that does not parse
            // leaves 0 and shows "0 %".
            decimal.TryParse(o.ToString(), out percent);
            // Math.Round rounds halves to even here: 0.125 gives 12.5 and then 12, while 0.135
            // gives 13.5 and then 14.
            percent = Math.Round(percent * 100, 0);
            return string.Format("{0} %", percent.ToString());
        }

        [DebuggerStepThrough]
        public static string ToSafeString(this object o)
        {
            if (o == null) return string.Empty;
            // Trimming lets padded text such as " 42 " parse in the conversions that call this.
            return o.ToString().Trim();
        }

        [DebuggerStepThrough]
        public static int ToSafeInt(this object o)
        {
            int ret = 0;
            if (o == null)
                return ret;
            else if (o.GetType().IsEnum)
                return Convert.ToInt32(o);
            // Enums were handled above by numeric value; everything else is parsed from text, so
            // "3.7", "True" or a number beyond int's range all give 0.
            int.TryParse(o.ToSafeString(), out ret);
            return ret;
        }

        [DebuggerStepThrough]
        public static string ToDateString(this object o)
        {
            if (o == null)
                return string.Empty;
            DateTime ret = DateTime.MinValue;
            // TryParse sets the result to DateTime.MinValue on failure, which is why MinValue then
            // counts as no date; other dates are shown in the current culture's short format.
            DateTime.TryParse(o.ToSafeString(), out ret);
            // The empty date shows as an empty string whatever its time of day.
            if (ret == DateTime.MinValue || ret.Date == EmptyDate)
                return string.Empty;
            else
                return ret.ToShortDateString();
        }

        [DebuggerStepThrough]
        public static DateTime ToSafeDate(this object o)
        {
            // Gives the same result as ToSafeDateTime: null or unparseable text yields EmptyDate,
            // and a parsed time of day is kept.
            DateTime ret = EmptyDate;
            if (o != null)
            {
                DateTime.TryParse(o.ToSafeString(), out ret);
                // A failed parse overwrites the initial EmptyDate with MinValue, so it has to be
                // set back here.
                if (ret == DateTime.MinValue)
                    ret = EmptyDate;
            }
            return ret;
        }

        [DebuggerStepThrough]
        public static DateTime ToSafeDateTime(this object o)
        {
            if (o == null)
                return EmptyDate;
            DateTime ret = EmptyDate;
            DateTime.TryParse(o.ToSafeString(), out ret);
            if (ret == DateTime.MinValue)
                return EmptyDate;
            else
                return ret;
        }

        [DebuggerStepThrough]
        public static decimal ToSafeDecimal(this object o)
        {
            if (o == null)
                return decimal.Zero;
            decimal ret = 0;
            // Null and unparseable text both give 0; the decimal separator accepted depends on the
            // current culture.
            decimal.TryParse(o.ToSafeString(), out ret);
            return ret;
        }


        /// <summary>
        /// Convert to nullable bool to a safe value
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static bool ToSafeBool(this bool? o)
        {
            bool ret = false;
            // Null maps to false.
            if (!o.HasValue)
                return ret;
            else
            {
                ret = o.Value;
                return ret;
            }
        }
        [DebuggerStepThrough]
        public static bool ToSafeBool(this object o)
        {
            bool ret = false;
            if (o == null)
                return ret;
            // bool.TryParse accepts only "true" or "false" in any letter case, so "1", "Y" or
            // "yes" give false.
            bool.TryParse(o.ToSafeString(), out ret);
            return ret;
        }

        [DebuggerStepThrough]
        public static double ToSafeDouble(this object o)
        {
            if (o == null)
                return 0d;
            double ret = 0d;
            double.TryParse(o.ToSafeString(), out ret);
            return ret;
        }

        [DebuggerStepThrough]
        public static short ToSafeShort(this object o)
        {
            if (o == null)
                return 0;
            short ret = 0;
            // Text outside short's range, such as "40000", fails to parse and gives 0.
            short.TryParse(o.ToSafeString(), out ret);
            return ret;

        }

        [DebuggerStepThrough]
        public static long ToSafeLong(this object o)
        {
            // Gives the same results as ToSafelong, which it calls.
            return ToSafelong(o);

        }

        [DebuggerStepThrough]
        public static long ToSafelong(this object o)
        {
            if (o == null)
                return 0;
            long ret = 0;
            // Enums convert by their numeric value rather than by name.
            if (o.GetType().IsEnum)
                return Convert.ToInt64(o);
            long.TryParse(o.ToSafeString(), out ret);
            return ret;
        }


        [DebuggerStepThrough]
        public static byte ToSafeByte(this object o)
        {
            byte ret = 0;
            if (o == null)
                return 0;
            else if (o is bool && (bool)o)
                return 1;
            else if (o.GetType().IsEnum)
                return (byte)Convert.ToInt64(o);

            // False falls through to here and parsing "False" fails, giving 0; text above 255,
            // such as "256", also gives 0.
            byte.TryParse(o.ToSafeString(), out ret);
            return ret;
        }

        [DebuggerStepThrough]
        public static string ToYNString(this bool? o)
        {
            // Null and false both give "N"; only true gives "Y".
            if (!o.HasValue)
                return "N";
            else if (o.Value)
                return "Y";
            else
                return "N";
        }


        [DebuggerStepThrough]
        public static char ToYNChar(this bool? o)
        {
            // Takes the single character of the Y/N string, so null yields 'N'.
            return o.ToYNString().ToCharArray()[0];
        }


        [DebuggerStepThrough]
        public static bool ToBoolean(this byte o)
        {
            // Zero maps to false and any other byte to true.
            if (o == 0)
                return false;
            else
                return true;
        }

        [DebuggerStepThrough]
        public static bool ToBoolean(this byte? o)
        {
            if (o.HasValue)
                return o.Value.ToBoolean();
            else
                return false;
        }

        [DebuggerStepThrough]
        public static bool ToBoolean(this int o)
        {
            // Only exactly 1 is true, so 2 or -1 give false, unlike the byte overload, where any
            // nonzero value is true.
            if (o == 1)
                return true;
            else
                return false;
        }

        [DebuggerStepThrough]
        public static bool ToBoolean(this int? o)
        {
            // Null maps to false.
            if (o.HasValue)
                return o.Value.ToBoolean();
            else
                return false;
        }

        [DebuggerStepThrough]
        public static T FirstOrDefault<T>(this PagedList<T> list) where T : class
        {
            // A null or empty list gives null instead of throwing; otherwise the first element of
            // Data is returned.
            if (list == null || list.Count() == 0)
                return null;
            return list.Data[0];
        }

    }
}
