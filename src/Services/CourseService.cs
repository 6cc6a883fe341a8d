/*
 * Reads course data for the app: course listings, a course's art items and their detail text, the
 * students registered on a course, and a course's time entries. Every call builds a URL on
 * StaticValue.WebServiceDomain, URL-encodes any search key, and sends Helpers.Settings.AccessToken
 * through a RestClient typed for the expected result. Listing methods come with Count methods that
 * take the same filters, so callers can page.
 */
using AcademyMobileApp.Models;
using AcademyMobileApp.Services.Interfaces;
using Art.Model.dbContext;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services
{
    public class CourseService : ICourseService
    {
        RestClient<ShortRegInfo> _regRestClient;
        RestClient<StudentShortInformation> _regStudentsRestClient;
        RestClient<TeacherArt> _teacherArtRestClient;
        RestClient<tbTimeManger> _timeManagerRestClient;
        /// <summary>
        /// Used by all three Count methods in this class.
        /// </summary>
        RestClient<int> _restClientCount;
        public CourseService()
        {
            _regRestClient = new RestClient<ShortRegInfo>();
            _restClientCount = new RestClient<int>();
            _regStudentsRestClient = new RestClient<StudentShortInformation>();
            _teacherArtRestClient = new RestClient<TeacherArt>();
            _timeManagerRestClient = new RestClient<tbTimeManger>();
        }
        /// <summary>
        /// tid and did default to 0 and are always written into the query. key is URL-encoded so
        /// reserved characters stay inside its value.
        /// </summary>
        public async Task<List<ShortRegInfo>> GetAllCourse(int cLock, int pageIndex, int pageSize, string key = "", int tid = 0, int did = 0)
        {
            return await _regRestClient.GetAsync(string.Format(StaticValue.WebServiceDomain + "/api/Course/GetAllCourse?cLock=0&pageIndex={0}&pageSize={1}&key={2}&tid={3}&did={4}", pageIndex, pageSize, WebUtility.UrlEncode(key), tid, did), Helpers.Settings.AccessToken);
        }
        /// <summary>
        /// Takes the same key, tid and did filters as GetAllCourse, so its result is the total that
        /// listing pages through.
        /// </summary>
        public async Task<int> GetAllCourseCount(int cLock, string key = "", int tid = 0, int did = 0)
        {
            return await _restClientCount.GetSingleAsync(string.Format(StaticValue.WebServiceDomain + "/api/Course/GetAllCourseCount?cLock=0&key={0}&tid={1}&did={2}", WebUtility.UrlEncode(key), tid, did), Helpers.Settings.AccessToken);
        }
        public async Task<List<TeacherArt>> GetAllCourseArt(int cId, int pageIndex, int pageSize, string key = "")
        {
            return await _teacherArtRestClient.GetAsync(string.Format(StaticValue.WebServiceDomain + "/api/Course/GetAllCourseArt?cId={0}&pageIndex={1}&pageSize={2}&key={3}", cId, pageIndex, pageSize, WebUtility.UrlEncode(key)), Helpers.Settings.AccessToken);
        }
        public async Task<int> GetAllCourseArtCount(int cId, string key = "")
        {
            return await _restClientCount.GetSingleAsync(string.Format(StaticValue.WebServiceDomain + "/api/Course/GetAllCourseArtCount?cId={0}&key={1}", cId, WebUtility.UrlEncode(key)), Helpers.Settings.AccessToken);
        }
        /// <summary>
        /// Returns the detail text as a string rather than as a TeacherArt object.
        /// </summary>
        public async Task<string> GetArtDetails(int tArtId)
        {
            return await _teacherArtRestClient.GetSingleStringAsync(string.Format(StaticValue.WebServiceDomain + "/api/Course/GetCourseArtDetials?tArtId={0}", tArtId), Helpers.Settings.AccessToken);
        }

        /// <summary>
        /// Searches among the students registered on course cid. pageIndex and pageSize are passed
        /// through as given.
        /// </summary>
        public async Task<List<StudentShortInformation>> GetRegStudents(int cid, int pageIndex, int pageSize, string key = "")
        {
            return await _regStudentsRestClient.GetAsync(string.Format(StaticValue.WebServiceDomain + "/api/Register/StudentList?cid={0}&pageIndex={1}&pageSize={2}&key={3}", cid, pageIndex, pageSize, WebUtility.UrlEncode(key)), Helpers.Settings.AccessToken);
        }

        public async Task<int> GetRegStudentsCount(int cid, string key = "")
        {
            return await _restClientCount.GetSingleAsync(string.Format(StaticValue.WebServiceDomain + "/api/Register/StudentListCount?cid={0}&key={1}", cid, WebUtility.UrlEncode(key)), Helpers.Settings.AccessToken);
        }

        /// <summary>
        /// cid is nullable. string.Format writes a null argument as an empty string, so a null cid
        /// gives "cid=" with no value.
        /// </summary>
        public async Task<List<tbTimeManger>> GetAllTime(int? cid)
        {
            return await _timeManagerRestClient.GetAsync(string.Format(StaticValue.WebServiceDomain + "/api/Course/GetAllTime?cid={0}", cid), Helpers.Settings.AccessToken);
        }
    }
}
