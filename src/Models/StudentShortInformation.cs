/*
 * Student summary with id, name parts, image and a registration id, plus a MessageCommand so each
 * instance carries its own action.
 */
using Xamarin.Forms;

namespace AcademyMobileApp.Models
{
   public class StudentShortInformation
    {
        public int SId { get; set; }
        public string SName { get; set; }
        public string SFamily { get; set; }
        public string Image { get; set; }
        public int RegId { get; set; }
        public Command MessageCommand { get; set; }
    }
}
