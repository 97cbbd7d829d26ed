namespace Vodoo.Utility
{
    using System;
    using System.Linq;
    /// <summary>
    /// EnumParser
    /// </summary>
    public class EnumParser
    {
        /// <summary>
        /// Creates an Enum value based on the evaluation of the value passed.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool EnumTryParse<T>(string value, ref T result)
        {
            // See if the value passed in fits in with the names in Enum.
            if (Enum.IsDefined(typeof(T), value))
            {
                // IsDefined is case-sensitive, so this ignore-case parse only runs for names that
                // already match exactly.
                result = (T)Enum.Parse(typeof(T), value, true);
                return true;
            }
            // Since the Enum name was not successfully parsed, 
            // another way to parse it is to get an Int32 representation, 
            // if that fails then return false.
            else
            {
                // Since parsed, see if it is defined within our Enum.
                var iValue = value.ToSafeInt();
                // Zero is treated as a parse failure, so an enum member valued 0 can never be
                // reached by number.
                if (iValue != 0)
                {
                    // Values are read as int, so this path only suits int-based enums.
                    var values = Enum.GetValues(typeof(T)).ToArray<int>();
                    if (values.Contains(iValue))
                    {
                        result = (T)Enum.ToObject(typeof(T), iValue);
                        return true;
                    }
                }
            }
            return false;
        }
    }

      
}
