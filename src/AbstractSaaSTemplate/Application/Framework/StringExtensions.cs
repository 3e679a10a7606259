using System.Globalization;

namespace AbstractSaaSTemplate.Application.Framework
{
    /// <summary>
    /// Represents the string extensions class.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Turns the first character of a text into upper case, keeping the others as they are.
        /// </summary>
        /// <param name="value">The text.</param>
        /// <returns>The text with its first character in upper case.</returns>
        public static string ToFirstUpper(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return char.ToUpper(value[0], CultureInfo.InvariantCulture) + value.Substring(1);
        }
    }
}
