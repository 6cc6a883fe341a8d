/*
 * Declares paged reads of gallery categories and of the items within one category, each paired
 * with an unpaged count of the same set.
 */
using AcademyMobileApp.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services.Interfaces
{
    public interface IGalleryService
    {
        Task<List<TbGalleryCategory>> GetAllCat(int pageIndex, int pageSize);
        Task<int> GetAllCatCount();
        Task<List<TbGallery>> GetGalleryByCatId(int catId, int pageIndex, int pageSize);
        Task<int> GetGalleryByCatIdCount(int catId);
    }
}
