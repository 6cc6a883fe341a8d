/*
 * Day lookup row, a numeric DyId with its name, referenced by TbAttNew.Days.
 */
namespace AcademyMobileApp.Models
{
   public class TbDays
    {
        public int DyId { get; set; }
        public string DyName { get; set; }
    }
}
