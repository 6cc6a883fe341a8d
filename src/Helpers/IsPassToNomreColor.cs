/*
 * Turns a grade's pass flag into green or red for a binding; the conversion works one way only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AcademyMobileApp.Helpers
{
    /// <summary>
    /// A passed grade shows green, a failed one red.
    /// </summary>
    public class IsPassToNomreColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything but a boxed true, including null or a non-bool value, gives red.
            return value is bool isPass && isPass ? Color.Green : Color.Red;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A binding that writes back through this converter fails here.
            throw new NotSupportedException();
        }
    }
}
