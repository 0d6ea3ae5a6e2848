using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace VELREVEL.WealthAdvisor.Client.Extensions
{
	public static class StringExtensions
	{
		/// <summary>
		/// Add space splitter to string starting with capital.
		/// </summary>
		/// <param name="s">The string to be manipulated.</param>
		/// <returns>"HelloThere" -> "Hello There"</returns>
		public static String ToSplitCamelCaseString(this String s)
        {
            // Splits before an uppercase letter that starts a new word, so "HTMLPage" becomes
            // "HTML Page". Also splits where letters meet non-letters, so "Item2" becomes "Item
            // 2".
            var r = new Regex(@"
                (?<=[A-Z])(?=[A-Z][a-z]) |
                 (?<=[^A-Z])(?=[A-Z]) |
                 (?<=[A-Za-z])(?=[^A-Za-z])", RegexOptions.IgnorePatternWhitespace);

			return r.Replace(s, " ");
		}

        /// <summary>
        /// Add space splitter to string starting with capital, unless it is a caveat string, in which it is ignored.
        /// </summary>
        /// <param name="s">The string to be manipulated.</param>
        /// <param name="caveats">String values that should not be split, punctuation characters should be removed before passing in.</param>
        /// <returns>("HelloThereBestBefore", ["BestBefore"]) -> "Hello There BestBefore"</returns>
        public static String ToSplitCamelCaseString(this String s, String[] caveats)
		{
			var replacedText = s.ToSplitCamelCaseString();

			// Each caveat is split the same way and then joined back in the result. Example:
			// "BestBefore" splits to "Best Before", which is then replaced with "BestBefore".
			caveats.Select(x => x.ToSplitCamelCaseString()).ToList().ForEach(x =>
			{
				replacedText = replacedText.Replace(x, x.Replace(" ", ""));
			});

			return replacedText;
		}

        public static String ToSplitCamelCaseString(this Object o)
        {
			// Throws if o is null or if its ToString returns null.
			return o.ToString().ToSplitCamelCaseString();
        }

        public static String ToSplitCamelCaseString(this Object o, String[] caveats)
        {
            return o.ToString().ToSplitCamelCaseString(caveats);
        }

        /// <summary>
        /// Custom IsUrl extension method for a C# string.
        /// </summary>
        /// <param name="s">A string you want to check if is a valid url.</param>
        /// <returns>A true of false flag determining if the string is a valid url or not.</returns>
        public static bool IsUrl(this string s)
        {
            // Null or empty input returns false.
            if (string.IsNullOrEmpty(s)) return false;
            // IsMatch is not anchored, so any text that merely contains a URL passes. Only http,
            // https and ftp schemes with a dotted host match.
            var regex = new Regex(@"(http|ftp|https):\/\/([\w\-_]+(?:(?:\.[\w\-_]+)+))([\w\-\.,@?^=%&amp;:/~\+#]*[\w\-\@?^=%&amp;/~\+#])?", RegexOptions.Compiled | RegexOptions.IgnoreCase);
            return regex.IsMatch(s);
        }
    }
}
