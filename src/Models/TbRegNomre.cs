/*
 * Links a registration to a nomre type, keeping the value as string RnNomre with a nullable
 * DateTime; ForeignKey attributes bind NId to NomreType and RId to Reg.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace AcademyMobileApp.Models
{
   public class TbRegNomre
    {
        public int RnId { get; set; }
        public int? RId { get; set; }
        public int? NId { get; set; }
        public string RnNomre { get; set; }
        public int? AdId { get; set; }
        public byte? IsWeb { get; set; }
        public DateTime? RnDate { get; set; }
        public string NomreTitle { get; set; }

        // Table Relationship 
        [ForeignKey("NId")]
        public TbNomre NomreType { get; set; }
        [ForeignKey("RId")]
        public TbReg Reg { get; set; }
    }
}
