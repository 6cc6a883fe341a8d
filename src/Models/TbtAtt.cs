/*
 * Teacher attendance row with optional teacher id, string date, start and end times, total, delay
 * and added-time values and a description; TeacherService.GetAllTAtt returns pages of it.
 */
using AcademyWebService.Models;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace AcademyMobileApp.Models
{
   public class TbtAtt
    {
        public int? TId { get; set; }
        public string TAttdate { get; set; }
        public DateTime? TAttStart { get; set; }
        public DateTime? TAttEnd { get; set; }
        public int? TAttTotal { get; set; }
        public int TAttId { get; set; }
        public Int64? TAttDelay { get; set; }
        public Int64? TAttAddTime { get; set; }
        public string TAttDisc { get; set; }
        public string TAttStartTime { get; set; }
        public int? AdId { get; set; }

        /// <summary>
        /// strTAttStart and strTAttEnd are string copies kept beside the DateTime? TAttStart and
        /// TAttEnd, and nothing here keeps each pair in step.
        /// </summary>
        public string strTAttStart { get; set; }
        public string strTAttEnd { get; set; } 

        //relation
        [ForeignKey("TId")]
        public TbTeacher Teacher { get; set; }
    }
}
