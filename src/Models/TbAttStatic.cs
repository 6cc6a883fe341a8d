/*
 * Lookup pair of a status id and its type text.
 */
namespace AcademyMobileApp.Models
{
   public class TbAttStatic
    {
        public int AtsId { get; set; }
        public string AtsType { get; set; }
    }
}
