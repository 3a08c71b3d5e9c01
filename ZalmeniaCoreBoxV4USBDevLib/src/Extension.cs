/*
 * Turns enum values into EnumItem name and number pairs, with GetItems listing every value of T,
 * and converts strings to enum values or bytes, throwing on bad input.
 */
using Zalmenia.Equipment.Entity.Lib;

namespace Zalmenia.Com.Lib
{
    public static class Extension_Enum
    {
        public static EnumItem GetItem(Enum value)
        {
            return new EnumItem { Name = value.ToString(), Value = Convert.ToInt32(value) };
        }

        public static EnumItem[] GetItems<T>() where T : struct, Enum
        {
            return Enum.GetValues<T>().Select(x => GetItem(x)).ToArray();
        }
    }

    public static class Extension_String
    {
        /// <summary>
        /// Enum by name or number, case-insensitive; throws when the value is not defined.
        /// </summary>
        public static T Parse<T>(this string value) where T : struct, Enum
        {
            // IsDefined is checked after TryParse because TryParse also accepts any number, so
            // text such as "99" parses but is still rejected when no member has that value.
            if (!Enum.TryParse(value, true, out T result) || !Enum.IsDefined(result))
            {
                throw new ArgumentException($"'{value}' is not a {typeof(T).Name}");
            }
            return result;
        }

        public static byte ToByte(this string value)
        {
            // byte.Parse throws FormatException on non-numeric text and OverflowException outside
            // 0 to 255.
            return byte.Parse(value);
        }
    }
}
