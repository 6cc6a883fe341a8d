/*
 * Teacher version of ProfilePage, following the same read, keep and update pattern. Load caches
 * the fetched TbTeacher, and Save copies the five fields into it before calling UpdateTeacher, so
 * fields not on the page are sent back unchanged.
 */
using System.Threading.Tasks;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;
using AcademyWebService.Models;

namespace AcademyMobileApp.Views
{
    /// <summary>
    /// The teacher's own record.
    /// </summary>
    public class TeacherProfile : ProfilePage
    {
        ITeacherService _teacherService = new TeacherService();
        /// <summary>
        /// Set by Load; ProfilePage's _loaded check keeps Save from running while this is still
        /// null.
        /// </summary>
        TbTeacher _teacher;

        public TeacherProfile(int tId) : base(tId)
        {
        }

        protected override async Task<string[]> Load()
        {
            _teacher = await _teacherService.GetTeacher(Id);
            return new[] { _teacher.tName, _teacher.tFamily, _teacher.tMob, _teacher.tEmail, _teacher.tAddress };
        }

        protected override Task Save(string name, string family, string mob, string email, string address)
        {
            _teacher.tName = name;
            _teacher.tFamily = family;
            _teacher.tMob = mob;
            _teacher.tEmail = email;
            _teacher.tAddress = address;
            return _teacherService.UpdateTeacher(Id, _teacher);
        }
    }
}
