/*
 * Flattened view of a registration joined with its course, teacher, department and group names,
 * picture and links; nearly every field is nullable or a string.
 */
namespace AcademyMobileApp.Models
{
   public class ShortRegInfo
    {
        public int RId { get; set; }
        public int? SId { get; set; }
        public int? CId { get; set; }
        public string CrName { get; set; }
        public string TeacherName { get; set; }
        public int? TId { get; set; }
        public string CFasl { get; set; }
        public string CTotalTime { get; set; }
        public string CSDate { get; set; }
        public string CEDate { get; set; }
        public string RDate { get; set; }
        public string RSdate { get; set; }
        public int? RCount { get; set; }
        public int? Rlock { get; set; }
        public string StRlock { get; set; }
        public string RDisc { get; set; }
        /// <summary>
        /// CShKol, RShDar and RBookPrice are long? amounts while RCount and Rlock are int?; dates
        /// such as CSDate, CEDate and RDate are strings, so no date parsing or validation happens
        /// in this class.
        /// </summary>
        public long? CShKol { get; set; }
        public long? RShDar { get; set; }
        public string DepartmentName { get; set; }
        public string GroupName { get; set; }
        public long? RBookPrice { get; set; } 
        public string Pic { get; set; }
        public string cLink { get; set; }
        public string MajaziLink { get; set; }
    }
}
