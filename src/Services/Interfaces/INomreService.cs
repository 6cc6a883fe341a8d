/*
 * Declares reading the nomre types and the TbRegNomre entries for one rId, and adding or deleting
 * a single entry by rnid.
 */
using AcademyMobileApp.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services.Interfaces
{
    public interface INomreService
    {
        Task<List<TbNomre>> GetNomreType();
        Task<List<TbRegNomre>> GetAllNomre(int rId);
        Task<bool> PostNomre(TbRegNomre value);
        Task<bool> DeleteNomre(int rnid);
    }
}
