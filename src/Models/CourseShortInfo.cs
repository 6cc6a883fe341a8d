/*
 * Carries a short course summary as properties; TId is nullable, so a course may have no teacher
 * id set.
 */
using System;

namespace AcademyMobileApp.Models
{
    public class CourseShortInfo
    {
        public int CId { get; set; }
        public int? TId { get; set; }
        public string CName { get; set; }
        public string Cbook { get; set; }
        public string Type { get; set; }
        public string Teacher { get; set; }
        public string Pic { get; set; }
    }
}
