/*
 * Declares the data behind a home screen: slider news, and paged lists of best students, teachers,
 * top news and top courses, each with a count. Top courses and the department count also take an
 * archive argument. Slider takes no paging arguments, unlike the other lists.
 */
using AcademyMobileApp.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services.Interfaces
{
    public interface IHomeService
    {
        Task<List<TbNews>> Slider();
        Task<List<StudentShortInformation>> GetBestStudent(int pageIndex, int pageSize);
        Task<int> GetBestStudentCount();
        Task<List<TeacherShortInfo>> GetTeachers(int pageIndex, int pageSize);
        Task<int> GetTeachersCount();
        Task<List<NewsShortInfo>> GetTopNews(int pageIndex, int pageSize);
        Task<int> GetTopNewsCount();
        Task<List<ShortRegInfo>> GetTopCourse(int archive, int pageIndex, int pageSize, string key = "");
        Task<int> GetTopCourseCount(int archive, string key = "");
        Task<int> GetDepartmentCount(int archive);
        Task<bool> CheckToken();
    }
}
