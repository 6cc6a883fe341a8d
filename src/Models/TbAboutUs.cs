/*
 * Plain id, title and text holder with no logic.
 */
namespace AcademyMobileApp.Models
{
   public class TbAboutUs
    {
        public int AboutId { get; set; }
        public string AboutTitle { get; set; }
        public string AboutText { get; set; }
    }
}
