/*
 * Attendance row keyed by atId with an optional rId; the date is kept both as string atDateSh and
 * nullable DateTime atDateMi, and Icon and IconColor add display values.
 */
using System;

namespace AcademyMobileApp.Models
{
   public class tbAtt
    {
        public int atId { get; set; }
        public int? rId { get; set; }
        public string atMojaz { get; set; }
        public string atNMojaz { get; set; }
        public string atHozor { get; set; }
        public int? atCount { get; set; }
        public string atDateSh { get; set; }
        public DateTime? atDateMi { get; set; }
        public string Icon { get; set; }
        public System.Drawing.Color IconColor { get; set; }
    }
}
