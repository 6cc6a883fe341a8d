/*
 * Declares teacher operations: login, paged Hesab entries, registrations and tAtt records with
 * counts, reading and updating the teacher record and biography, and the nomre entries for one
 * rId.
 */
using AcademyMobileApp.Models;
using AcademyWebService.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services.Interfaces
{
    public interface ITeacherService
    {
        /// <summary>
        /// Same login signature as IStudentService.GetLogin.
        /// </summary>
        Task<Login> GetLogin(string username, string password, int loginType);
        Task<List<Hesab>> TeacherHesab(int tId, int pageIndex, int pageSize);
        Task<int> TeacherHesabCount(int sId);
        Task<TbTeacher> UpdateTeacher(int tId, TbTeacher tbTeacher);
        Task<TbTeacher> GetTeacher(int tId);
        Task<List<ShortRegInfo>> GetAllReg(int sId, int pageIndex, int pageSize);
       
        Task<List<TbtAtt>> GetAllTAtt(int tId, int pageIndex, int pageSize, string key = "");
        Task<int> GetAllTAttCount(int tId, string key = "");
        Task<int> GetAllRegCount(int sId);
        Task<TbTeacherBiography> GetBiography(int tid);
        /// <summary>
        /// Returns a bool, whereas UpdateTeacher returns the TbTeacher.
        /// </summary>
        Task<bool> UpdateBiography(TbTeacherBiography tbTeacherBiography);
        Task<List<TbRegNomre>> GetAllNomre(int rId);
    }
}
