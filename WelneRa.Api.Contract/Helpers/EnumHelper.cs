/*
 * Turns enum values into value and display-text pairs and reads attributes off enum members by
 * reflection. GetMapping pairs each value's int with Stringify's text, the filtered lookups build
 * on GetMapping, and the attribute extensions all go through GetCustomAttributes.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.RegularExpressions;
namespace WelneRa.Api.Contract.Helpers
{
    internal static class EnumHelper
    {
        /// <summary>
        /// T must be an enum whose underlying type is int, because each boxed value is unboxed
        /// straight to int.
        /// </summary>
        public static IEnumerable<EnumItemDto> GetMapping<T>()
        {
            var type = typeof(T);
            return System.Enum.GetValues(type).Cast<T>()
                .Select(c => new EnumItemDto((int)System.Enum.ToObject(type, c), Stringify(c)));
        }
        /// <summary>
        /// Uses a DisplayAttribute's Description when present; otherwise inserts a space inside
        /// each lower-upper pair, so OnCall becomes On Call.
        /// </summary>
        public static string Stringify<T>(T @enum)
        {
            var type = typeof(T);
            // Undefined or combined flag values have no matching member, so they fall through to
            // the camel-case split.
            var member = type.GetMember(@enum.ToString()).FirstOrDefault();
            if (member != null)
            {
                var attribute = (DisplayAttribute)member.GetCustomAttributes(typeof(DisplayAttribute), false)
                    .FirstOrDefault();
                if (attribute != null)
                    return attribute.Description;
            }
            return CamelCase.Replace(@enum.ToString(), match => match.Value.Insert(1, " "));
        }
        public static IEnumerable<EnumItemDto> GetMappingWithoutDefault<T>()
        {
            // GetValues sorts by unsigned magnitude, so zero-valued members come first and
            // SkipWhile drops them all; with no zero member nothing is skipped.
            return GetMapping<T>().SkipWhile(x => x.Value == 0);
        }
        public static EnumItemDto GetMappingByValue<T>(int value)
        {
            // Returns null when no member has the value; with duplicate values the first in
            // GetValues order wins.
            return GetMapping<T>().FirstOrDefault(x => x.Value == value);
        }
        /// <summary>
        /// Returns default(TExpected) when the member lacks attribute T; SingleOrDefault throws if
        /// T appears more than once.
        /// </summary>
        public static TExpected GetAttributeValue<T, TExpected>(this System.Enum enumeration, System.Func<T, TExpected> expression)
            where T : System.Attribute
        {
            var attribute = enumeration.GetCustomAttributes<T>().SingleOrDefault();
            return attribute == null ? default(TExpected) : expression(attribute);
        }
        public static bool HasAttribute<T>(this System.Enum enumeration)
            where T : System.Attribute
        {
            return enumeration.GetCustomAttributes<T>().Any();
        }
        public static IEnumerable<T> GetCustomAttributes<T>(this System.Enum enumeration) where T : System.Attribute
        {
            // Finds the member by ToString, so a value must be a single defined member or First
            // throws InvalidOperationException.
            return enumeration.GetType()
                .GetMember(enumeration.ToString()).First()
                .GetCustomAttributes(typeof(T), false)
                .Cast<T>();
        }
        /// <summary>
        /// Matches a lowercase letter followed by an uppercase one; Stringify adds a space after
        /// the match's first character.
        /// </summary>
        private static readonly Regex CamelCase = new Regex("[a-z][A-Z]");
    }
    /// <summary>
    /// Value and display pair built by GetMapping.
    /// </summary>
    public class EnumItemDto
    {
        public EnumItemDto(int value, string display)
        {
            Value = value;
            Display = display;
        }
        public int Value { get; set; }
        public string Display { get; set; }
    }
}
