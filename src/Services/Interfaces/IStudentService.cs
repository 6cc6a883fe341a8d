/*
 * Declares student operations: login by username, password and login type, paged Hesab entries and
 * registrations with counts, and reading and updating the student record. It also has calls keyed
 * by a registration id for its times, attendance and details. Posting creates a course
 * registration or a new student, the latter answering with a string.
 */
using Art.Model.dbContext;
using AcademyMobileApp.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services.Interfaces
{
    public interface IStudentService
    {
        Task<Login> GetLogin(string username, string password, int loginType);
        Task<List<Hesab>> StudentHesab(int sId, int pageIndex, int pageSize);
        Task<int> StudentHesabCount(int sId);
        Task<TbStudent> UpdateStudent(int sId, TbStudent tbStudent);
        Task<TbStudent> GetStudent(int sId);
        Task<List<ShortRegInfo>> GetAllReg(int sId, int pageIndex, int pageSize);
        Task<List<tbTimeManger>> GetAllTime(int rid);
        Task<ShortRegInfo> GetReg(int rid);
        Task<int> GetAllRegCount(int sId);
        Task<List<tbAtt>> GetAllAtt(int rId);
        Task<ShortRegInfo> PostRegCourse(ShortRegInfo shortRegInfo);
        Task<string> PostRegStudent(TbStudent tbStudent);
        Task<bool> DeleteReg(int regId);
    }
}
