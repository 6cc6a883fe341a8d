/*
 * Student version of ProfilePage. Load fetches the student by id and keeps the whole record. Save
 * writes the five edited fields into that kept record before sending it back, so fields the page
 * does not show keep their fetched values.
 */
using System.Threading.Tasks;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services;
using AcademyMobileApp.Services.Interfaces;

namespace AcademyMobileApp.Views
{
    /// <summary>
    /// The student's own record.
    /// </summary>
    public class StudentProfile : ProfilePage
    {
        IStudentService _studentService = new StudentService();
        /// <summary>
        /// Null until Load completes; Save relies on it.
        /// </summary>
        TbStudent _student;

        public StudentProfile(int sId) : base(sId)
        {
        }

        protected override async Task<string[]> Load()
        {
            _student = await _studentService.GetStudent(Id);
            return new[] { _student.sName, _student.sFamily, _student.sMob, _student.sEmail, _student.sAddress };
        }

        protected override Task Save(string name, string family, string mob, string email, string address)
        {
            _student.sName = name;
            _student.sFamily = family;
            _student.sMob = mob;
            _student.sEmail = email;
            _student.sAddress = address;
            return _studentService.UpdateStudent(Id, _student);
        }
    }
}
