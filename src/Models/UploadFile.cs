/*
 * Upload payload: raw bytes in the public field File, plus title, name, file type id, and the
 * owning person's type and id.
 */
using Xamarin.Forms;

namespace AcademyMobileApp.Models
{
   public class UploadFile
    {
        public byte[] File;
        public string FileTitle { get; set; }
        public string FileName { get; set; }
        public int FileTypeId { get; set; }
        public AcademyEnum.PersonType PersonType { get; set; }
        public int PersonId { get; set; }
    }
}
