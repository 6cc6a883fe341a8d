/*
 * Static helpers: one checks whether the top page of a page's navigation stack has a given type,
 * the other returns the lowercase hex MD5 digest of a string's UTF-8 bytes.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace AcademyMobileApp.Services
{
    public static class Utility
    {
        public static bool PageTypeIsAlreadyAtTopOfStack(ContentPage parentPage, Type typeofPageAppearing)
        {
            var navigationStack = parentPage.Navigation.NavigationStack;

            // Reads the last stack entry, so this assumes at least one page is on the stack.
            return (navigationStack[navigationStack.Count-1]).GetType() == typeofPageAppearing;
        }
        public static string HashString(string strToHash)
        {
            UTF8Encoding ue = new UTF8Encoding();
            var bytes = ue.GetBytes(strToHash);

            var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            var hashBytes = md5.ComputeHash(bytes);

            // BitConverter yields dash-separated pairs such as "0A-1B"; removing the dashes and
            // lowercasing gives 32 hex characters for the 16-byte MD5 digest, e.g. "0A-1B" becomes
            // "0a1b".
            string hashString = BitConverter.ToString(hashBytes);
            hashString = Regex.Replace(hashString, "-", "");

            return hashString.ToLower();

        }

    }
}
