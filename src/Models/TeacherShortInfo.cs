/*
 * Teacher summary: id, first and family name, TShNum and an image string.
 */
using Xamarin.Forms;

namespace AcademyMobileApp.Models
{
  public class TeacherShortInfo
    {
        public int TId { get; set; }
        public string TName { get; set; }
        public string TFamily { get; set; }
        public string TShNum { get; set; }
        public string Image { get; set; }
    }
}
