/*
 * Summary of a news item: id, optional category id, title, picture and a date kept as a string.
 */
namespace AcademyMobileApp.Models
{
  public class NewsShortInfo
    {
        public int NewsId { get; set; }
        public int? NewsCatId { get; set; }
        public string NewsTitle { get; set; }
        public string NewsPic { get; set; }
        public string NewsDate { get; set; }
    }
}
