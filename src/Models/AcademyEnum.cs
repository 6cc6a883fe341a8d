/*
 * Nested enums whose values start at 1, so an enum field left at its default of 0 matches no named
 * member.
 */
namespace AcademyMobileApp.Models
{
    public class AcademyEnum
    {
        public enum FileType
        {
            Image=1,
            Music = 2,
            Video = 3,
            File = 4,
        }
        /// <summary>
        /// Page, PageMode, PersonType and CoursePageType number their members consecutively from 1.
        /// </summary>
        public enum Page
        {
            Home=1,
            StudentPanel=2,
            TeacherPanel=3
        }
        public enum PageMode
        {
            New=1,
            Edit=2
        }
        public enum PersonType
        {
            Student =1,
            Teacher =2
        }
        public enum CoursePageType
        {
            Course = 1,
            InitialRegistration = 2,
            FinalRegistration = 3
        }
    }
}
