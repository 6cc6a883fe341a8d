/*
 * Course record with nullable teacher and type ids, capacity counters, string start and end dates,
 * price and percentage fields, plus the teacher article categories attached to it.
 */
using AcademyMobileApp.Models;
using System.Collections.Generic;

namespace AcademyMobileApp.Models
{
    public class TbCr
    {
      
        public int cId { get; set; }
        public int? tId { get; set; }
        public string cName { get; set; }
        public int? clId { get; set; }
        public int? cShKol { get; set; }
        public int? cTotalCap { get; set; }
        public int? cNowCap { get; set; }
        public string cSDate { get; set; }
        public string cEDate { get; set; }
        public decimal? cPercTeacher { get; set; }
        public string cStu { get; set; }
        public int? cLock { get; set; }
        public int? tyId { get; set; }
        public int? cIsPrc { get; set; }
        public int? cDefultrcount { get; set; }
        public int? cSessionPrice { get; set; }
        public string cdefaultTestDate { get; set; }
        /// <summary>
        /// No initializer, so this list stays null until something assigns it; check for null
        /// before iterating.
        /// </summary>
        public virtual List<TbTeacherArtCat> TbTeacherArtCats { get; set; }
    }
}
