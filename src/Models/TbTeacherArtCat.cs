/*
 * Article category under an optional course; it holds its Arts list and, through ForeignKey on
 * CId, the TbCr course, which in turn lists its categories back.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace AcademyMobileApp.Models
{
    public class TbTeacherArtCat
    {
        public int TArtCatId { get; set; }
        public string TArtCatName { get; set; }
        public int? CId { get; set; }
        public virtual List<TbTeacherArt> Arts { get; set; }
        [ForeignKey("CId")]
        public virtual TbCr TbCr { get; set; }
    }
}
