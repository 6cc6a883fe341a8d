/*
 * Reads gallery categories, and the gallery items within one category, each as a paged list with a
 * matching count call. All four requests pass an empty token, so gallery browsing does not use the
 * signed-in user's access token.
 */
using AcademyMobileApp.Models;
using AcademyMobileApp.Services.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services
{
    public class GalleryService : IGalleryService
    {
        RestClient<TbGalleryCategory> _gallerycatRestClient;
        RestClient<TbGallery> _galleryRestClient;
        /// <summary>
        /// One int client serves both count calls.
        /// </summary>
        RestClient<int> _countRestClient;
        public GalleryService()
        {
            _gallerycatRestClient = new RestClient<TbGalleryCategory>();
            _galleryRestClient = new RestClient<TbGallery>();
            _countRestClient = new RestClient<int>();
        }
        public async Task<List<TbGalleryCategory>> GetAllCat(int pageIndex, int pageSize)
        {
            // pageIndex and pageSize go into the query as given.
            return await _gallerycatRestClient.GetAsync(string.Format(StaticValue.WebServiceDomain + "/api/Gallery/GetAllGalleryCat?pageIndex={0}&pageSize={1}", pageIndex, pageSize), "");
        }
        public async Task<int> GetAllCatCount()
        {
            return await _countRestClient.GetSingleAsync(StaticValue.WebServiceDomain + "/api/Gallery/GetAllGalleryCatCount", "");
        }

        /// <summary>
        /// catId limits the items to one category. GetGalleryByCatIdCount with the same catId gives
        /// the total for paging.
        /// </summary>
        public async Task<List<TbGallery>> GetGalleryByCatId(int catId, int pageIndex, int pageSize)
        {
            return await _galleryRestClient.GetAsync(string.Format(StaticValue.WebServiceDomain + "/api/Gallery/GetGalleryByCatId?catId={0}&pageIndex={1}&pageSize={2}", catId, pageIndex, pageSize), "");
        }
        public async Task<int> GetGalleryByCatIdCount(int catId)
        {
            return await _countRestClient.GetSingleAsync(string.Format(StaticValue.WebServiceDomain + "/api/Gallery/GetGalleryByCatIdCount?catId={0}", catId),"");
        }
    }
}
