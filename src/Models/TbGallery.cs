/*
 * Gallery entry with optional category and file type ids, and name, address and preview strings;
 * ViewLogin and Active are nullable bytes, not bools.
 */
namespace AcademyMobileApp.Models
{
   public class TbGallery
    {
        public int GalleryId { get; set; }
        public int? GalleryCatId { get; set; }
        public int? FileTypeId { get; set; }
        public string GalleryName { get; set; }
        public string GalleryAddress { get; set; }
        public string GalleryPreview { get; set; }
        public byte? ViewLogin { get; set; }
        public byte? Active { get; set; }
    }
}
