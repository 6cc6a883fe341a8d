/*
 * Flattened teacher article adding category name, type, course id and name, and raw picture bytes
 * TArtPicByte beside the TArtPic string; unlike TbTeacherArt, CId and ArtType are non-nullable.
 */
namespace AcademyMobileApp.Models
{
    public class TeacherArt
    {
        public int TArtId { get; set; }
        public int? TArtCatId { get; set; }
        public string TArtTitle { get; set; }
        public string TArtText { get; set; }
        public string TArtPic { get; set; }
        public string RegDate { get; set; }
        public byte? TArtAllow { get; set; }
        public string ArtCatName { get; set; }
        public int ArtType { get; set; }
        public int CId { get; set; }
        public string CrName { get; set; }
        public byte[] TArtPicByte { get; set; }
    }
}
