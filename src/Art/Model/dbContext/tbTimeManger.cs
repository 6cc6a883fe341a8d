/*
 * Entity Framework mapping for rows of the tbTimeManger table, each tied to a day record through
 * dyId and the Day navigation property.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using AcademyMobileApp.Models;

namespace Art.Model.dbContext
{
    [Table("tbTimeManger")]
    public class tbTimeManger
    {
        [Key]
        public int tmId { get; set; }
        public Nullable<int> rId { get; set; }
        public Nullable<int> cId { get; set; }
        /// <summary>
        /// StringLength caps each of these time and status strings at 50 characters.
        /// </summary>
        [StringLength(50)]
        public string tmStartTime { get; set; }
        [StringLength(50)]
        public string tmEndTime { get; set; }
        [StringLength(50)]
        public string tmStu { get; set; }
        /// <summary>
        /// The attribute pairs dyId with the Day property below, so dyId holds the key of the
        /// linked TbDays row.
        /// </summary>
        [ForeignKey("Day")]
        public Nullable<int> dyId { get; set; }
        /// <summary>
        /// The date string is limited to 10 characters.
        /// </summary>
        [StringLength(10)]
        public string tmDate { get; set; }
        [StringLength(50)]
        public string tmType { get; set; }
        public Nullable<int> tmOnlineLock { get; set; }

        public TbDays Day { get; set; }
    }
}
