/*
 * Pairs a person's id, type, name, image and unseen-message count with two Xamarin.Forms Command
 * properties, so each instance carries its own commands alongside its data.
 */
using Xamarin.Forms;

namespace AcademyMobileApp.Models
{
    public class Conversation
    {
        public int PId { get; set; }
        public AcademyEnum.PersonType PersonType { get; set; }
        public string PName { get; set; }
        public string PImage { get; set; }
        public int UnseenMessage { get; set; }
        public Command NewMessage { get; set; }
        public Command DeleteCommand { get; set; }
    }
}
