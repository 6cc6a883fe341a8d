/*
 * News article with category, text, picture, link, string date and time, nullable byte flags, an
 * optional Guid and order, plus a Command each item carries for its own action.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Xamarin.Forms;

namespace AcademyMobileApp.Models
{
   public class TbNews
    {
        public int NewsId { get; set; }
        public int? NewsCatId { get; set; }
        public string NewsTitle { get; set; }
        public string NewsText { get; set; }
        public string NewsPic { get; set; }
        public string NewsLink { get; set; }
        public string NewsDate { get; set; }
        public string NewsTime { get; set; }
        public byte? NewsActive { get; set; }
        public byte? NewsTop { get; set; }
        public byte? NewsSlide { get; set; }
        public byte? ViewLogin { get; set; }
        public Guid? NewsGuid { get; set; }
        public byte? NewsOrder { get; set; }
        public Command Command { get; set; }


        /// <summary>
        /// ForeignKey names NewsCatId as the key for Category; since NewsCatId is nullable, a news
        /// item can exist without a category.
        /// </summary>
        [ForeignKey("NewsCatId")]
        public virtual TbNewsCategory Category { get; set; }
    }
}
