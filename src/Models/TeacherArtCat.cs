/*
 * Flattened article category carrying its course name and an ArtCount integer in place of the Arts
 * list.
 */
namespace AcademyMobileApp.Models
{
    public class TeacherArtCat
    {
        public int TArtCatId { get; set; }
        public string TArtCatName { get; set; }
        public int? CId { get; set; }
        public string CourseName { get; set; }
        public int ArtCount { get; set; }
    }
}
