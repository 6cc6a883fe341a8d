/*
 * Lookup holding an id, a name and an optional double NMin.
 */
namespace AcademyMobileApp.Models
{
   public class TbNomre
    {
        public int NId { get; set; }
        public string NName { get; set; }
        public double? NMin { get; set; }
    }
}
