/*
 * Declares course queries: paged course listings filtered by lock state, an optional search key
 * and optional tid and did values, plus a course's art items and registered students. Each list
 * has a count that takes the same filters.
 */
using Art.Model.dbContext;
using AcademyMobileApp.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services.Interfaces
{
    public interface ICourseService
    {
        Task<List<ShortRegInfo>> GetAllCourse(int cLock, int pageIndex, int pageSize, string key = "", int tid = 0, int did = 0);
        /// <summary>
        /// The course id is nullable here, unlike the other course methods.
        /// </summary>
        Task<List<tbTimeManger>> GetAllTime(int? cid);
        Task<int> GetAllCourseCount(int cLock, string key = "", int tid = 0, int did = 0);
        Task<List<TeacherArt>> GetAllCourseArt(int cId, int pageIndex, int pageSize, string key = "");
        Task<int> GetAllCourseArtCount(int cId, string key = "");
        Task<string> GetArtDetails(int tArtId);
        Task<List<StudentShortInformation>> GetRegStudents(int cid, int pageIndex, int pageSize, string key = "");
        Task<int> GetRegStudentsCount(int cid, string key = "");
    }
}
