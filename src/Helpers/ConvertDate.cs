using System;
using System.Globalization;

namespace AcademyMobileApp.Helpers
{
    /// <summary>
    /// Shamsi (Persian calendar) dates as the service writes them: yyyy/MM/dd.
    /// </summary>
    public static class ConvertDate
    {
        private static readonly PersianCalendar Calendar = new PersianCalendar();

        public static string MiladiToShamsi(DateTime date)
        {
            return string.Format("{0:0000}/{1:00}/{2:00}", Calendar.GetYear(date), Calendar.GetMonth(date), Calendar.GetDayOfMonth(date));
        }

        /// <summary>
        /// A blank date gives DateTime.MinValue; a malformed one throws.
        /// </summary>
        public static DateTime Shamsi2Miladi(string date)
        {
            if (string.IsNullOrWhiteSpace(date))
                return DateTime.MinValue;
            var parts = date.Split('/');
            return Calendar.ToDateTime(Convert.ToInt32(parts[0]), Convert.ToInt32(parts[1]), Convert.ToInt32(parts[2]), 0, 0, 0, 0);
        }

        /// <summary>
        /// Day of the Persian week, Saturday = 1 ... Friday = 7.
        /// </summary>
        public static int GetRozINT(DateTime date)
        {
            return ((int)date.DayOfWeek + 1) % 7 + 1;
        }
    }
}
