/*
 * Rejects null or blank input, then requires exactly one @, no whitespace, and a dot with text on
 * each side after the @.
 */
using System.Text.RegularExpressions;

namespace AcademyMobileApp.Helpers
{
    public static class Email
    {
        public static bool ValidateEmail(string email)
        {
            return !string.IsNullOrWhiteSpace(email) && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
