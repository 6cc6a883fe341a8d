/*
 * Plain data class holding a qualitative score's integer key, its title and a second text field.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace AcademyWebService.Models
{
    public class TbQualitativeScore
    {

        public int ScId { get; set; }
        public string ScTitle { get; set; }
        public string ScDisc { get; set; }
    }
}
