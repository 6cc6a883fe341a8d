/*
 * Attendance record holding registration, status and day ids, string date and time, a status text,
 * a display icon and color, and a nullable insert DateTime.
 */
using AcademyWebService.Models;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;

namespace AcademyMobileApp.Models
{
   public class TbAttNew
    {
        public int AtId { get; set; }
        public int? RId { get; set; }
        public int? AtsId { get; set; }
        public int? DyId { get; set; }
        public string AtDate { get; set; }
        public string AtTime { get; set; }
        public string AtsType { get; set; }
        public string Icon { get; set; }
        public Color IconColor { get; set; }
        public DateTime? AtInsMilDate { get; set; }

        [ForeignKey("AtsId")]
        public string AttStatic { get; set; }
        /// <summary>
        /// DataAnnotations ForeignKey names DyId as the key for the Days navigation to TbDays; DyId
        /// is nullable, so a record can have no day.
        /// </summary>
        [ForeignKey("DyId")]
        public TbDays Days { get; set; }
    }
}
