/*
 * Pairs a MenuItemType id with a title and an icon string.
 */
namespace AcademyMobileApp.Models
{
    public class HomeMenuItem
    {
        public MenuItemType Id { get; set; }

        public string Title { get; set; }

        public string Icon { get; set; }
    }
}
