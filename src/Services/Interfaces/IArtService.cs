/*
 * Declares the asynchronous contract for reading and changing art items, listed per course, for
 * the administrator and per teacher, plus teacher art groups. Each paged list method pairs with a
 * Count method that takes the same filter arguments without page index and size, so callers can
 * work out page totals.
 */
using AcademyMobileApp.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services.Interfaces
{
    public interface IArtService
    {
        Task<List<TeacherArt>> GetAllCourseArt(int cId, int pageIndex, int pageSize, string key = "");
        Task<int> GetAllCourseArtCount(int cId, string key = "");
        Task<string> GetArtDetails(int tArtId);
        Task<List<TeacherArt>> GetAllAdminArt(int pageIndex, int pageSize, string key = "");
        Task<int> GetAllAdminArtCount(string key = "");
        Task<string> GetAdminArtDetails(int artId);
        Task<string> GetTeacherArtDetails(int artId);
        Task<List<TeacherArt>> GetAllTeacherArt(int tId, int pageIndex, int pageSize, string key = "");
        Task<int> GetAllTeacherArtCount(int tId, string key = "");
        Task<List<TeacherArtCat>> GetAllTeacherArtGroup(int tId, int pageIndex, int pageSize, string key = "");
        Task<int> GetAllTeacherArtGroupCount(int tId, string key = "");
        Task<bool> AddArt(TeacherArt value);
        /// <summary>
        /// Groups are written as TbTeacherArtCat but read back as TeacherArtCat.
        /// </summary>
        Task<bool> AddArtGroup(TbTeacherArtCat value);
        Task<bool> EditArt(TeacherArt value);
        Task<bool> EditArtGroup(TbTeacherArtCat value);
        Task<bool> DeleteArt(int artId);
        Task<bool> DeleteArtGroup(int artCatId);
    }
}
