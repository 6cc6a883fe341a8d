using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services.Interfaces;
using Art.Model.dbContext;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services
{
    /// <seealso cref="AcademyMobileApp.Services.Interfaces.IStudentService" />
    public class StudentService : IStudentService
    {
        /// <summary>
        /// All clients are readonly and set once in the constructor, and all are stateless between
        /// calls.
        /// </summary>
        readonly RestClient<Login> _loginRestClient;
        readonly RestClient<Hesab> _hesabRestClient;
        readonly RestClient<int> _restClientCount;
        readonly RestClient<TbStudent> _studentRestClient;
        readonly RestClient<ShortRegInfo> _regRestClient;
        readonly RestClient<tbAtt> _attRestClient;
        readonly RestClient<tbTimeManger> _timeManagerRestClient;

        /// <summary>
        /// Initializes a new instance of the <see cref="StudentService"/> class.
        /// </summary>
        public StudentService()
        {
            _loginRestClient = new RestClient<Login>();
            _hesabRestClient = new RestClient<Hesab>();
            _restClientCount = new RestClient<int>();
            _studentRestClient = new RestClient<TbStudent>();
            _regRestClient = new RestClient<ShortRegInfo>();
            _attRestClient = new RestClient<tbAtt>();
            _timeManagerRestClient = new RestClient<tbTimeManger>();
        }

        /// <summary>
        /// Gets the login.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="loginType">Type of the login.</param>
        /// <returns></returns>
        public async Task<Login> GetLogin(string username, string password, int loginType)
        {
            var login = new Login
            {
                UserName = username,
                Password = password,
                LoginType = (LoginType)loginType
            };

            // Returns null when the server answers non-2xx; the returned Login is where the caller
            // gets its token.
            return await _loginRestClient.PostLoginAsync(login, StaticValue.WebServiceDomain + "/api/Aut");
        }

        /// <summary>
        /// Students the hesab count.
        /// </summary>
        /// <param name="sId">The s identifier.</param>
        /// <returns></returns>
        public async Task<int> StudentHesabCount(int sId)
        {
            // The count must match the one used by StudentHesab for paging to line up.
            return await _restClientCount.GetSingleAsync(string.Format(StaticValue.WebServiceDomain + "/api/HesabStudent/GetHesabCount?sId={0}", sId), Settings.AccessToken);

        }

        /// <summary>
        /// Updates the student.
        /// </summary>
        /// <param name="sId">The s identifier.</param>
        /// <param name="tbStudent">The tb student.</param>
        /// <returns></returns>
        public async Task<TbStudent> UpdateStudent(int sId, TbStudent tbStudent)
        {
            // The trailing slash is needed because PutModelAsync appends the id directly:
            // "/api/Student/" plus 12 gives "/api/Student/12".
            return await _studentRestClient.PutModelAsync(sId, tbStudent, string.Format(StaticValue.WebServiceDomain + "/api/Student/"), Settings.AccessToken);
        }

        /// <summary>
        /// Gets the student.
        /// </summary>
        /// <param name="sId">The s identifier.</param>
        /// <returns></returns>
        public async Task<TbStudent> GetStudent(int sId)
        {
            return await _studentRestClient.GetSingleAsync(string.Format(StaticValue.WebServiceDomain + "/api/Student/{0}", sId), Settings.AccessToken);
        }

        /// <summary>
        /// Gets all reg.
        /// </summary>
        /// <param name="sId">The s identifier.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns></returns>
        public async Task<List<ShortRegInfo>> GetAllReg(int sId, int pageIndex, int pageSize)
        {
            // Pair with GetAllRegCount for the total; the two are separate requests.
            return await _regRestClient.GetAsync(string.Format(StaticValue.WebServiceDomain + "/api/Register/GetAllReg?sid={0}&pageIndex={1}&pageSize={2}", sId, pageIndex, pageSize), Settings.AccessToken);
        }

        /// <summary>
        /// Gets the reg.
        /// </summary>
        /// <param name="rid">The rid.</param>
        /// <returns></returns>
        public async Task<ShortRegInfo> GetReg(int rid)
        {
            return await _regRestClient.GetSingleAsync(string.Format(StaticValue.WebServiceDomain + "/api/Register/GetReg?rid={0}", rid), Settings.AccessToken);
        }

        /// <summary>
        /// Gets all time.
        /// </summary>
        /// <param name="rid">The rid.</param>
        /// <returns></returns>
        public async Task<List<tbTimeManger>> GetAllTime(int rid)
        {
            // The lowercase "register" path segment works only if the server matches routes
            // case-insensitively, as the other Register calls use a capital R.
            return await _timeManagerRestClient.GetAsync(string.Format(StaticValue.WebServiceDomain + "/api/register/GetAllTime?rid={0}", rid), Settings.AccessToken);
        }




        /// <summary>
        /// Gets all reg count.
        /// </summary>
        /// <param name="sId">The s identifier.</param>
        /// <returns></returns>
        public async Task<int> GetAllRegCount(int sId)
        {
            return await _restClientCount.GetSingleAsync(string.Format(StaticValue.WebServiceDomain + "/api/Register/GetAllRegCount?sid={0}", sId),Settings.AccessToken);

        }

        /// <summary>
        /// Gets all att.
        /// </summary>
        /// <param name="rId">The r identifier.</param>
        /// <returns></returns>
        public async Task<List<tbAtt>> GetAllAtt(int rId)
        {
            return await _attRestClient.GetAsync(string.Format(StaticValue.WebServiceDomain + "/api/Att/GetAll?rid={0}", rId), Settings.AccessToken);
        }

        /// <summary>
        /// Posts the reg course.
        /// </summary>
        /// <param name="shortRegInfo">The short reg information.</param>
        /// <returns></returns>
        public async Task<ShortRegInfo> PostRegCourse(ShortRegInfo shortRegInfo)
        {
            // Returns the server's record for the new registration, deserialized whatever the
            // status code.
            return await _regRestClient.PostModelAsync(shortRegInfo, StaticValue.WebServiceDomain + "/api/Register", Settings.AccessToken);
        }

        /// <summary>
        /// Posts the reg student.
        /// </summary>
        /// <param name="tbStudent">The tb student.</param>
        /// <returns></returns>
        public async Task<string> PostRegStudent(TbStudent tbStudent)
        {
            // Sent without a token, since the student signs up before having an account; the raw
            // response text is returned.
            return await _studentRestClient.PostRegStudentAsync(tbStudent, StaticValue.WebServiceDomain + "/api/Student");
        }

        /// <summary>
        /// Deletes the reg.
        /// </summary>
        /// <param name="regId">The reg identifier.</param>
        /// <returns></returns>
        public async Task<bool> DeleteReg(int regId)
        {
            // The deletion is a GET whose JSON body must be a boolean.
            return await _regRestClient.GetDeleteAsync(string.Format(StaticValue.WebServiceDomain + "/api/Register/DeleteReg?rid={0}", regId), Settings.AccessToken);
        }

        /// <summary>
        /// Students the hesab.
        /// </summary>
        /// <param name="sId">The s identifier.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns></returns>
        public async Task<List<Hesab>> StudentHesab(int sId, int pageIndex, int pageSize)
        {
             // Account entries are paged by pageIndex and pageSize, which are passed to the server
             // unchecked.
             return await _hesabRestClient.GetAsync(string.Format(StaticValue.WebServiceDomain + "/api/HesabStudent/GetHesab?sId={0}&pageIndex={1}&pageSize={2}", sId, pageIndex, pageSize), Settings.AccessToken);
        }
    }
}
