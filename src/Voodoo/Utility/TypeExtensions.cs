namespace Voodoo.Utility
{
    using System;

    public static class TypeExtensions
    {
        /// <summary>
        /// True for types printed as a single value rather than walked: primitives, enums, string,
        /// decimal, DateTime, Guid, and Nullable of these.
        /// </summary>
        public static bool isPrimitive(this Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(Guid);
        }
    }
}
