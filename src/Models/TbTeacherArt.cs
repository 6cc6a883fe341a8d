/*
 * Teacher article with category, title, text, picture, string registration date and a nullable
 * byte allow flag; ForeignKey binds TArtCatId to the virtual ArtCat navigation.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace AcademyMobileApp.Models
{
    public class TbTeacherArt
    {
        public int TArtId { get; set; }
        public int? TArtCatId { get; set; }
        public string TArtTitle { get; set; }
        public string TArtText { get; set; }
        public string TArtPic { get; set; }
        public string RegDate { get; set; }
        public byte? TArtAllow { get; set; }
        [ForeignKey("TArtCatId")]
        public virtual TbTeacherArtCat ArtCat { get; set; }
    }
}
