/*
 * Item kinds, numbered 0 to 5 in the order declared here.
 */
namespace AcademyMobileApp.Models
{
    public enum ItemType
    {
        News,
        PhotoGallery,
        Department,
        Teachers,
        TopStudent,
        TopCourses
    }
}
