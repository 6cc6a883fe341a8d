/*
 * Declares paged listing of a person's files, keyed by id plus PersonType and an optional search
 * key, a matching count, deletion by file id and upload from an UploadFile.
 */
using AcademyMobileApp.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using static AcademyMobileApp.Models.AcademyEnum;

namespace AcademyMobileApp.Services.Interfaces
{
    public interface IFilesService
    {
        Task<List<TbFiles>> GetAll(int id, PersonType personType, int pageIndex, int pageSize, string searchkey = "");
        Task<int> GetAllCount(int id, PersonType personType, string searchkey = "");
        Task<bool> DeleteFile(int fileId);
        Task<bool> AddFile(UploadFile uploadFile);
    }
}
