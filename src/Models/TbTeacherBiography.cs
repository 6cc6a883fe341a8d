/*
 * Biography text and expertise for an optional teacher id, read and posted by TeacherService.
 */
namespace AcademyMobileApp.Models
{
    public class TbTeacherBiography
    {
        public int TbId { get; set; }
        public int? TId { get; set; }
        public string TbText { get; set; }
        public string TbExpertise { get; set; }
    }
}
