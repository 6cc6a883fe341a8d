/*
 * Gallery category row: id, name and an image string.
 */
namespace AcademyMobileApp.Models
{
   public class TbGalleryCategory
    {
        public int GalleryCatId { get; set; }
        public string GalleryCatName { get; set; }
        public string GalleryImage { get; set; }
    }
}
