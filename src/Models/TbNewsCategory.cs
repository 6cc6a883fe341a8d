/*
 * News category lookup of id and name, used by TbNews.Category.
 */
namespace AcademyMobileApp.Models
{
   public class TbNewsCategory
    {
        public int NewsCatId { get; set; }
        public string NewsCatName { get; set; }
    }
}
