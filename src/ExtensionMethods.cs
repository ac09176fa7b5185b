using System.Globalization;
using System.Text.RegularExpressions;

namespace ExtensionMethods
{
    public static class MyExtensions
    {
        /// <summary>
        /// A number comes back without needless trailing zeros ("9.50" gives "9.5"); any other text
        /// is returned unchanged.
        /// </summary>
        public static string FormatNumber(this string str)
        {
            decimal number;
            NumberStyles styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint;
            if (!decimal.TryParse(str, styles, CultureInfo.InvariantCulture, out number))
            {
                return str;
            }
            return number.ToString("0.############################", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each line break becomes a single space, so the text fits on one line.
        /// </summary>
        public static string RemoveLineEndings(this string str)
        {
            return Regex.Replace(str, "\r\n|\r|\n", " ");
        }
    }
}
