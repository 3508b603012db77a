/*
 * String extension helpers for form validation and display. They give stricter email and URL
 * checks than the framework parsers alone, and they wrap matches of a search term in highlight
 * spans.
 */
using System.Net.Mail;
using System.Text;

namespace Engage.Core.Web.Dashboard.Shared.Extensions
{
    public static class EngageExtensions
    {
        public static bool IsValidEmailAddress(this string emailAddress)
        {
            var isValid = true;

            if (!MailAddress.TryCreate(emailAddress, out var address))
            {
                isValid = false;
                return isValid;
            }
            string[] host = (address.Host).Split('.');

            if (host.Length == 1)
            {
                isValid = false;
                return isValid;
            }

            if (host.Any(p => p == string.Empty))
            {
                isValid = false;
                return isValid;
            }

            if (host[host.Length - 1].Length < 2)
            {
                isValid = false;
                return isValid;
            }
            if (address.User.Contains(' '))
            {
                isValid = false;
                return isValid;
            }

            if (address.User.Split('.').Any(p => p == string.Empty))
            {
                isValid = false;
                return isValid;
            }

            isValid = true;

            return isValid;
        }

        public static bool IsValidUrlAddress(this string urlAddress)
        {
            var isValid = true;

            if (!Uri.TryCreate(urlAddress, UriKind.Absolute, out var uriResult)
               || uriResult.Scheme != Uri.UriSchemeHttps)
            {
                isValid = false;
                return isValid;
            }

            return isValid;
        }
        /// <summary>
        /// Matching ignores case but keeps the original casing inside the span. Example: "Abcabc"
        /// with "bc" gives A&lt;span class="highlight"&gt;bc&lt;/span&gt;a&lt;span
        /// class="highlight"&gt;bc&lt;/span&gt;. An empty term or no match returns the input
        /// unchanged.
        /// </summary>
        public static string? ToHighlightedString(this string str, string stringToHighlight)
        {
            if (stringToHighlight == string.Empty || !str.Contains(stringToHighlight, StringComparison.OrdinalIgnoreCase))
                return str;
            StringBuilder sb = new StringBuilder();
            int index = 0;
            int startPos = 0;
            do
            {
                // Find the index of the stringToHighlight
                index = str.IndexOf(stringToHighlight, index, StringComparison.OrdinalIgnoreCase);
                if (index != -1)
                {
                    var sub = str.Substring(startPos, index - startPos) + "<span class=\"highlight\">" + str.Substring(index, stringToHighlight.Length) + "</span>";
                    sb.Append(sub);
                    startPos = index + stringToHighlight.Length;
                    // Searching resumes after the whole match, so overlapping occurrences are not
                    // wrapped twice; after a non-empty match, startPos is always at least index +
                    // 1.
                    index = Math.Max(index + 1, startPos);
                }


            } while (index != -1);
            // Appends the text after the last match.
            sb.Append(str.Substring(startPos));
            return sb.ToString();
        }
    }
}
