/*
 * Wraps the home screen's web service endpoints: each method builds a URL from
 * StaticValue.WebServiceDomain and hands it to a typed RestClient, which makes one HTTP request
 * and parses the JSON reply. The list endpoints take a page index and size, and most have a
 * matching count method, so callers can work out how many pages exist. Only CheckToken sends
 * Settings.AccessToken; the rest pass an empty token, which makes RestClient leave out the
 * Authorization header. Failures are not caught here, so a non-success status or a timeout reaches
 * the caller as an exception from the awaited task.
 */
using AcademyMobileApp.Models;
using AcademyMobileApp.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using AcademyMobileApp.Helpers;

namespace AcademyMobileApp.Services
{
    /// <seealso cref="AcademyMobileApp.Services.Interfaces.IHomeService" />
    public class HomeService : IHomeService
    {
        RestClient<TbNews> _tbNewsRestClient;
        RestClient<StudentShortInformation> _bestStudentRestClient;
        RestClient<NewsShortInfo> _newstopRestClient;
        RestClient<ShortRegInfo> _coursetopRestClient;
        RestClient<TeacherShortInfo> _teacherRestClient;
        /// <summary>
        /// Shared by every count method, since RestClient keeps no per-request state and creates
        /// its own HttpClient for each call.
        /// </summary>
        RestClient<int> _countRestClient;
        /// <summary>
        /// Parses the response body as a bool, so the endpoint must return a JSON true or false.
        /// </summary>
        RestClient<bool> _checkTokenRestClient;

        public HomeService()
        {
            _countRestClient = new RestClient<int>();
            _tbNewsRestClient = new RestClient<TbNews>();
            _bestStudentRestClient = new RestClient<StudentShortInformation>();
            _newstopRestClient = new RestClient<NewsShortInfo>();
            _coursetopRestClient = new RestClient<ShortRegInfo>();
            _teacherRestClient = new RestClient<TeacherShortInfo>();
            _checkTokenRestClient = new RestClient<bool>();
        }

        /// <summary>
        /// Slider
        /// </summary>
        /// <returns></returns>
        public async Task<List<TbNews>> Slider()
        {
            return await _tbNewsRestClient.GetAsync(StaticValue.WebServiceDomain + "/api/Sliders", "");
        }

        /// <summary>
        /// GetBestStudent
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<List<StudentShortInformation>> GetBestStudent(int pageIndex, int pageSize)
        {
            // With pageIndex 2 and pageSize 10 the query reads pageIndex=2&pageSize=10; the values
            // are sent unchanged, so the server decides how pages are numbered.
            return await _bestStudentRestClient.GetAsync(String.Format(StaticValue.WebServiceDomain + "/api/BestStudent/BestStudentList?pageIndex={0}&pageSize={1}", pageIndex, pageSize), "");
        }

        /// <summary>
        /// GetBestStudentCount
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetBestStudentCount()
        {
            // String.Format with no arguments just returns the joined URL; the reply must be a
            // bare JSON number to deserialize into int.
            return await _countRestClient.GetSingleAsync(String.Format(StaticValue.WebServiceDomain + "/api/BestStudent/BestStudentCount"), "");
        }

        /// <summary>
        /// GetTeachers
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<List<TeacherShortInfo>> GetTeachers(int pageIndex, int pageSize)
        {
            return await _teacherRestClient.GetAsync(String.Format(StaticValue.WebServiceDomain + "/api/Teacher/Teachers?pageIndex={0}&pageSize={1}", pageIndex, pageSize), "");
        }

        /// <summary>
        /// GetTeachersCount
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetTeachersCount()
        {
            return await _countRestClient.GetSingleAsync(String.Format(StaticValue.WebServiceDomain + "/api/Teacher/TeachersCount"), "");
        }

        /// <summary>
        /// GetTopNews
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<List<NewsShortInfo>> GetTopNews(int pageIndex, int pageSize)
        {
            // Same endpoint that NewsService.GetAllNews calls, so both page through the same news
            // list.
            return await _newstopRestClient.GetAsync(String.Format(StaticValue.WebServiceDomain + "/api/NewsTop/TopNewsList?pageIndex={0}&pageSize={1}", pageIndex, pageSize), "");
        }

        /// <summary>
        /// GetTopNewsCount
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetTopNewsCount()
        {
            return await _countRestClient.GetSingleAsync(String.Format(StaticValue.WebServiceDomain + "/api/NewsTop/TopNewsListCount"), "");
        }

        /// <summary>
        /// Course Get Top
        /// </summary>
        /// <param name="archive"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public async Task<List<ShortRegInfo>> GetTopCourse(int archive, int pageIndex, int pageSize, string key = "")
        {
            // The key is URL-encoded so that spaces or ampersands in a search term cannot split
            // the query; with the default empty key the URL ends in key= and the filter value is
            // empty.
            return await _coursetopRestClient.GetAsync(String.Format(StaticValue.WebServiceDomain + "/api/Course/TopCourseList?Archive={0}&pageIndex={1}&pageSize={2}&key={3}", archive, pageIndex, pageSize, WebUtility.UrlEncode(key)), "");
        }

        /// <summary>
        /// Course Get Top Count
        /// </summary>
        /// <param name="archive"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public async Task<int> GetTopCourseCount(int archive, string key = "")
        {
            // Must get the same archive and key as GetTopCourse, or the total will not match the
            // pages it returns.
            return await _countRestClient.GetSingleAsync(String.Format(StaticValue.WebServiceDomain + "/api/Course/TopCourseListCount?Archive={0}&key={1}", archive, WebUtility.UrlEncode(key)), "");
        }

        /// <summary>
        /// GetDepartmentCount
        /// </summary>
        /// <param name="archive"></param>
        /// <returns></returns>
        public async Task<int> GetDepartmentCount(int archive)
        {
            // archive is written as its decimal value, so 1 gives Archive=1, the same parameter
            // name the course queries use.
            return await _countRestClient.GetSingleAsync(String.Format(StaticValue.WebServiceDomain + "/api/Department/DepartmentListCount?Archive={0}", archive), "");
        }

        /// <summary>
        /// CheckToken
        /// </summary>
        /// <returns></returns>
        public async Task<bool> CheckToken()
        {
            // If Settings.AccessToken is empty, RestClient sends no Authorization header; any
            // non-success status makes GetStringAsync throw rather than return false, so callers
            // must handle both outcomes.
            return await _checkTokenRestClient.GetSingleAsync(String.Format(StaticValue.WebServiceDomain + "/api/Aut/CheckToken"), Settings.AccessToken);
        }
    }
}
