/*
 * Stored file record with name, address and optional type id, and three nullable owner ids AdId,
 * SId and TId; FileItem extends it.
 */
namespace AcademyMobileApp.Models
{
   public class TbFiles
    {
        public int FileId { get; set; }
        public string FileName { get; set; }
        public string FileAddress { get; set; }
        public int? FileTypeId { get; set; }
        public int? AdId { get; set; }
        public int? SId { get; set; }
        public int? TId { get; set; }
    }
}
