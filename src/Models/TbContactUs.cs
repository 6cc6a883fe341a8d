/*
 * Contact message record: sender name, email and mobile, title and text, an optional type id, and
 * date and time kept as separate strings.
 */
namespace AcademyMobileApp.Models
{
   public class TbContactUs
    {
        public int ConId { get; set; }
        public string ConName { get; set; }
        public string ConTitle { get; set; }
        public string ConText { get; set; }
        public string ConEmail { get; set; }
        public string ConMobile { get; set; }
        public int? ConTypeId { get; set; }
        public string ConDate { get; set; }
        public string ConTime { get; set; }
    }
}
