/*
 * Lists, counts, uploads and deletes files belonging to a person through the Files web API. Each
 * request sends the stored access token.
 */
using AcademyMobileApp.Models;
using AcademyMobileApp.Services.Interfaces;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services
{
    public class FilesService : IFilesService
    {
        RestClient<TbFiles> _filesRestClient;
        RestClient<int> _filesCountRestClient;
        RestClient<UploadFile> _uploadfilesRestClient;

        public FilesService()
        {
            _filesRestClient = new RestClient<TbFiles>();
            _filesCountRestClient = new RestClient<int>();
            _uploadfilesRestClient = new RestClient<UploadFile>();
        }

        /// <summary>
        /// string.Format writes personType by its enum member name, not its number. It is read
        /// together with id to pick whose files are listed.
        /// </summary>
        public async Task<List<TbFiles>> GetAll(int id, AcademyEnum.PersonType personType, int pageIndex, int pageSize, string searchkey = "")
        {
            return await _filesRestClient.GetAsync(string.Format(StaticValue.WebServiceDomain + "/api/Files/GetAll?id={0}&personType={1}&pageIndex={2}&pageSize={3}&searchkey={4}", id, personType, pageIndex, pageSize, WebUtility.UrlEncode(searchkey)), Helpers.Settings.AccessToken);
        }
        /// <summary>
        /// Uses the same id, personType and search key as GetAll, so the total matches the list
        /// being paged.
        /// </summary>
        public async Task<int> GetAllCount(int id, AcademyEnum.PersonType personType, string searchkey = "")
        {
            return await _filesCountRestClient.GetSingleAsync(string.Format(StaticValue.WebServiceDomain + "/api/Files/GetAllCount?id={0}&personType={1}&searchkey={2}", id, personType, WebUtility.UrlEncode(searchkey)), Helpers.Settings.AccessToken);
        }
        /// <summary>
        /// Deletion goes through the TbFiles client with only the file id.
        /// </summary>
        public async Task<bool> DeleteFile(int fileId)
        {
            return await _filesRestClient.DeleteAsync(fileId, StaticValue.WebServiceDomain + "/api/Files/DeleteFile/", Helpers.Settings.AccessToken);
        }
        /// <summary>
        /// Posts the UploadFile through its own typed client and returns the bool result as is.
        /// </summary>
        public async Task<bool> AddFile(UploadFile uploadFile)
        {
            return await _uploadfilesRestClient.PostAsync(uploadFile, StaticValue.WebServiceDomain + "/api/Files/UploadFile/", Helpers.Settings.AccessToken);
        }
    }
}
