/*
 * Normalises text typed with Persian or Arabic-Indic digits into Latin digits.
 */
namespace AcademyMobileApp.Helpers
{
    public static class ReplaceCharacter
    {
        /// <summary>
        /// Persian and Arabic digits become Latin digits, and surrounding spaces go.
        /// </summary>
        public static string Replace(string text)
        {
            // Null passes through as null instead of throwing.
            if (text == null)
                return null;
            // Only leading and trailing whitespace is trimmed; inner spaces stay.
            var chars = text.Trim().ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // Each block is ten consecutive code points, so the offset from its zero gives the
                // digit: U+06F5 minus U+06F0 is 5, which becomes '5'.
                if (chars[i] >= '\u06F0' && chars[i] <= '\u06F9')
                    chars[i] = (char)('0' + chars[i] - '\u06F0');
                else if (chars[i] >= '\u0660' && chars[i] <= '\u0669')
                    chars[i] = (char)('0' + chars[i] - '\u0660');
            }
            return new string(chars);
        }
    }
}
