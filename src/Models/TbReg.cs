/*
 * Registration row linking optional student, AdId and course ids with string dates, counts and
 * amounts, a code, and cancellation text and date.
 */
namespace AcademyMobileApp.Models
{
   public class TbReg
    {
        public int RId { get; set; }
        public int? SId { get; set; }
        public int? AdId { get; set; }
        public int? CId { get; set; }
        public string RDate { get; set; }
        public string RSdate { get; set; }
        public decimal? RPerc { get; set; }
        public int? RCount { get; set; }
        public int? Rlock { get; set; }
        /// <summary>
        /// RShKol, RShDar and RBookPrice are long? while RPerc is decimal?; every date here,
        /// including RCancelDate and RDateArchive, is a string.
        /// </summary>
        public long? RShKol { get; set; }
        public long? RShDar { get; set; }
        public string RDateArchive { get; set; }
        public int? RMazad { get; set; }
        public string RDisc { get; set; }
        public string RCancelDate { get; set; }
        public string RCode { get; set; }
        public string RCancelText { get; set; }
        public long? RBookPrice { get; set; }
        public int? RTempRid { get; set; }
    }
}
