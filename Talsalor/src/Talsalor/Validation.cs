/*
 * Checks sign-up input: an email shape through one static regex, and a password of at least six
 * characters.
 */
using System.Text.RegularExpressions;

namespace Talsalor
{
    public static class Validation
    {
        public static bool IsEmail(string email)
        {
            // Regex.IsMatch throws ArgumentNullException when email is null.
            return regex.IsMatch(email);
        }

        public static bool IsPassword(string password)
        {
            return (!string.IsNullOrEmpty(password) && password.Length >= 6);
        }

        /// <summary>
        /// Accepts a quoted or dotted local part with no double dots that ends in a letter or
        /// digit. The domain is either a bracketed four-number literal or labels ending in a 2 to
        /// 17 character top-level part, and case is ignored.
        /// </summary>
        private static Regex regex = new Regex(
            @"^(?("")(""[^""]+?""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
            @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9]{2,17}))$",
            RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
    }
}
