/*
 * Wraps the art web API: listings, counts, detail text, and create, edit and delete calls for art
 * items and art groups. Each method builds a URL from StaticValue.WebServiceDomain plus a route
 * and query string. It then hands that URL, with Helpers.Settings.AccessToken, to one of five
 * RestClient instances chosen by the result or payload type. List methods pair with a Count method
 * that takes the same filter, so a caller can page through results and knows when to stop. Search
 * keys are URL-encoded before they go into the query.
 */
using AcademyMobileApp.Models;
using AcademyMobileApp.Services.Interfaces;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services
{
    public class ArtService : IArtService
    {
        RestClient<TeacherArt> _teacherArtRestClient;
        RestClient<TbTeacherArt> _tbTeacherArtRestClient;
        RestClient<TeacherArtCat> _teacherCatArtRestClient;
        /// <summary>
        /// Shared by every Count method in this class, so each of those responses is read as a bare
        /// int.
        /// </summary>
        RestClient<int> _restClientCount;
        RestClient<TbTeacherArtCat> _tbTeacherArtCatRestClient;

        public ArtService()
        {
            _restClientCount = new RestClient<int>();
            _teacherArtRestClient = new RestClient<TeacherArt>();
            _teacherCatArtRestClient = new RestClient<TeacherArtCat>();
            _tbTeacherArtRestClient = new RestClient<TbTeacherArt>();
            _tbTeacherArtCatRestClient = new RestClient<TbTeacherArtCat>();
        }
        /// <summary>
        /// pageIndex and pageSize go into the query as given. The view models in this program pass
        /// an item offset, the page number times the page size, as pageIndex.
        /// </summary>
        public async Task<List<TeacherArt>> GetAllCourseArt(int cId, int pageIndex, int pageSize, string key = "")
        {
            // UrlEncode keeps spaces, ampersands and other reserved characters in key from
            // splitting or ending the query string.
            return await _teacherArtRestClient.GetAsync(string.Format(StaticValue.WebServiceDomain + "/api/Course/GetAllCourseArt?cId={0}&pageIndex={1}&pageSize={2}&key={3}", cId, pageIndex, pageSize, WebUtility.UrlEncode(key)), Helpers.Settings.AccessToken);
        }
        public async Task<int> GetAllCourseArtCount(int cId, string key = "")
        {
            return await _restClientCount.GetSingleAsync(string.Format(StaticValue.WebServiceDomain + "/api/Course/GetAllCourseArtCount?cId={0}&key={1}", cId, WebUtility.UrlEncode(key)), Helpers.Settings.AccessToken);
        }
        /// <summary>
        /// Returns the detail through GetSingleStringAsync as a string, not as a deserialized
        /// TeacherArt object.
        /// </summary>
        public async Task<string> GetArtDetails(int tArtId)
        {
            return await _teacherArtRestClient.GetSingleStringAsync(string.Format(StaticValue.WebServiceDomain + "/api/Course/GetCourseArtDetials?tArtId={0}", tArtId), Helpers.Settings.AccessToken);
        }
        public async Task<List<TeacherArt>> GetAllAdminArt(int pageIndex, int pageSize, string key = "")
        {
            return await _teacherArtRestClient.GetAsync(string.Format(StaticValue.WebServiceDomain + "/api/Art/GetAllAdminArt?pageIndex={0}&pageSize={1}&key={2}", pageIndex, pageSize, WebUtility.UrlEncode(key)), Helpers.Settings.AccessToken);
        }
        public async Task<int> GetAllAdminArtCount(string key = "")
        {
            return await _restClientCount.GetSingleAsync(string.Format(StaticValue.WebServiceDomain + "/api/Art/GetAllAdminArtCount?key={0}", WebUtility.UrlEncode(key)), Helpers.Settings.AccessToken);
        }
        /// <summary>
        /// Same shape as GetArtDetails but sent to the Art controller. The admin and teacher
        /// variants differ only in their route.
        /// </summary>
        public async Task<string> GetAdminArtDetails(int artId)
        {
            return await _teacherArtRestClient.GetSingleStringAsync(string.Format(StaticValue.WebServiceDomain + "/api/Art/GetArtDetials?artId={0}", artId), Helpers.Settings.AccessToken);
        }
        public async Task<string> GetTeacherArtDetails(int artId)
        {
            return await _teacherArtRestClient.GetSingleStringAsync(string.Format(StaticValue.WebServiceDomain + "/api/Art/GetTeacherArtDetials?artId={0}", artId), Helpers.Settings.AccessToken);
        }

        /// <summary>
        /// tId limits the listing to one teacher. GetAllTeacherArtCount with the same tId and key
        /// gives the total to page against.
        /// </summary>
        public async Task<List<TeacherArt>> GetAllTeacherArt(int tId, int pageIndex, int pageSize, string key = "")
        {
            return await _teacherArtRestClient.GetAsync(string.Format(StaticValue.WebServiceDomain + "/api/Art/GetAllTeacherArt?tId={0}&pageIndex={1}&pageSize={2}&key={3}", tId, pageIndex, pageSize, WebUtility.UrlEncode(key)), Helpers.Settings.AccessToken);
        }
        public async Task<int> GetAllTeacherArtCount(int tId, string key = "")
        {
            return await _restClientCount.GetSingleAsync(string.Format(StaticValue.WebServiceDomain + "/api/Art/GetAllTeacherArtCount?tId={0}&key={1}", tId, WebUtility.UrlEncode(key)), Helpers.Settings.AccessToken);
        }

        /// <summary>
        /// Groups come back as TeacherArtCat items through the client typed for that class.
        /// </summary>
        public async Task<List<TeacherArtCat>> GetAllTeacherArtGroup(int tId, int pageIndex, int pageSize, string key = "")
        {
            return await _teacherCatArtRestClient.GetAsync(string.Format(StaticValue.WebServiceDomain + "/api/Art/GetAllTeacherArtGroup?tId={0}&pageIndex={1}&pageSize={2}&key={3}", tId, pageIndex, pageSize, WebUtility.UrlEncode(key)), Helpers.Settings.AccessToken);
        }
        public async Task<int> GetAllTeacherArtGroupCount(int tId, string key = "")
        {
            return await _restClientCount.GetSingleAsync(string.Format(StaticValue.WebServiceDomain + "/api/Art/GetAllTeacherArtGroupCount?tId={0}&key={1}", tId, WebUtility.UrlEncode(key)), Helpers.Settings.AccessToken);
        }
        /// <summary>
        /// Passes through the bool result of PostAsync unchanged.
        /// </summary>
        public async Task<bool> AddArt(TeacherArt value)
        {
            return await _teacherArtRestClient.PostAsync(value, StaticValue.WebServiceDomain + "/api/Art/PostTeacherArt", Helpers.Settings.AccessToken);
        }
        public async Task<bool> AddArtGroup(TbTeacherArtCat value)
        {
            return await _tbTeacherArtCatRestClient.PostAsync(value, StaticValue.WebServiceDomain + "/api/Art/PostTeacherArtGroup", Helpers.Settings.AccessToken);
        }
        /// <summary>
        /// The id for the PUT is read from value.TArtId, so the object must already carry the id of
        /// the art being edited. The route is given with a trailing slash and the id as a separate
        /// argument.
        /// </summary>
        public async Task<bool> EditArt(TeacherArt value)
        {
            return await _teacherArtRestClient.PutAsync(value.TArtId, value, StaticValue.WebServiceDomain + "/api/Art/PutTeacherArt/", Helpers.Settings.AccessToken);
        }
        /// <summary>
        /// The id comes from the group object's TArtCatId in the same way.
        /// </summary>
        public async Task<bool> EditArtGroup(TbTeacherArtCat value)
        {
            return await _tbTeacherArtCatRestClient.PutAsync(value.TArtCatId, value, StaticValue.WebServiceDomain + "/api/Art/PutTeacherArtGroup/", Helpers.Settings.AccessToken);
        }
        /// <summary>
        /// Only the id is sent, through the client typed for TbTeacherArt.
        /// </summary>
        public async Task<bool> DeleteArt(int artId)
        {
            return await _tbTeacherArtRestClient.DeleteAsync(artId, StaticValue.WebServiceDomain + "/api/Art/DeleteTeacherArt/", Helpers.Settings.AccessToken);
        }
        public async Task<bool> DeleteArtGroup(int artCatId)
        {
            return await _tbTeacherArtRestClient.DeleteAsync(artCatId, StaticValue.WebServiceDomain + "/api/Art/DeleteTeacherArtCat/", Helpers.Settings.AccessToken);
        }
    }
}
