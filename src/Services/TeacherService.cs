/*
 * Wraps the academy web API for the teacher side: each method builds a URL under
 * StaticValue.WebServiceDomain and hands it to a RestClient typed by the expected result. Every
 * call except GetLogin sends Settings.AccessToken as it stands at call time, and GetLogin is the
 * only one that sends no token. Paged list methods take pageIndex and pageSize and pair with count
 * methods taking the same filter, so a caller can fetch a total and then walk the pages.
 */
using System;
using System.Collections.Generic;
using System.Net;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services.Interfaces;
using System.Threading.Tasks;
using AcademyWebService.Models;
using AcademyMobileApp.Helpers;

namespace AcademyMobileApp.Services
{
    public class TeacherService : ITeacherService
    {
        RestClient<Login> _loginRestClient;
        RestClient<Hesab> _hesabRestClient;
        RestClient<int> _restClientCount;
        RestClient<TbTeacher> _teacherRestClient;
        RestClient<ShortRegInfo> _regRestClient;
        RestClient<TbtAtt> _tAttRestClient;
        RestClient<TbRegNomre> _regNomreRestClient;
        RestClient<TbTeacherBiography> _teacherBioRestClient;
        /// <summary>
        /// Creates one reused client per result type; _restClientCount, a RestClient&lt;int&gt;,
        /// serves all three count methods.
        /// </summary>
        public TeacherService()
        {
            _loginRestClient = new RestClient<Login>();
            _hesabRestClient = new RestClient<Hesab>();
            _restClientCount = new RestClient<int>();
            _teacherRestClient = new RestClient<TbTeacher>();
            _regRestClient = new RestClient<ShortRegInfo>();
            _tAttRestClient = new RestClient<TbtAtt>();
            _regNomreRestClient = new RestClient<TbRegNomre>();
            _teacherBioRestClient = new RestClient<TbTeacherBiography>();
        }
        
        /// <summary>
        /// Casts loginType straight to LoginType with no range check, so an undefined number passes
        /// through as is; the credentials go to api/Aut without an access token and the returned
        /// Login is passed back.
        /// </summary>
        public async Task<Login> GetLogin(string username,string password,int loginType)
        {
            Login login = new Login
            {
                UserName = username,
                Password = password,
                LoginType = (LoginType)loginType
            };
            return await _loginRestClient.PostLoginAsync(login, $"{StaticValue.WebServiceDomain}/api/Aut");
        }
        /// <summary>
        /// Fetches the number of HesabTeacher rows for teacher tId as a single int, to size the
        /// pages read through TeacherHesab.
        /// </summary>
        public async Task<int> TeacherHesabCount(int tId)
        {
            return await _restClientCount.GetSingleAsync($"{StaticValue.WebServiceDomain}/api/HesabTeacher/GetHesabCount?tId={tId}",Settings.AccessToken);
        }
        /// <summary>
        /// Sends tbTeacher through PutModelAsync with tId passed separately from the body; the base
        /// URL ends with a slash, so how tId reaches the request is decided inside PutModelAsync.
        /// </summary>
        public async Task<TbTeacher> UpdateTeacher(int tId,TbTeacher tbTeacher)
        {
            return await _teacherRestClient.PutModelAsync(tId, tbTeacher, $"{StaticValue.WebServiceDomain}/api/Teacher/", Settings.AccessToken);
        }
        /// <summary>
        /// Fetches one teacher, with tId placed directly as a path segment.
        /// </summary>
        public async Task<TbTeacher> GetTeacher(int tId)
        {
            return await _teacherRestClient.GetSingleAsync($"{StaticValue.WebServiceDomain}/api/Teacher/{tId}", Settings.AccessToken);
        }
        /// <summary>
        /// Queries registrations by sId and sends pageIndex and pageSize unchanged; GetAllRegCount
        /// with the same sId gives the total needed for paging.
        /// </summary>
        public async Task<List<ShortRegInfo>> GetAllReg(int sId,int pageIndex,int pageSize)
        {
            return await _regRestClient.GetAsync($"{StaticValue.WebServiceDomain}/api/Register/GetAllReg?sid={sId}&pageIndex={pageIndex}&pageSize={pageSize}", Settings.AccessToken);
        }

        /// <summary>
        /// key defaults to empty and is URL-encoded, so spaces or &amp; in a search term cannot
        /// break the query string; for example key "a b" is sent as key=a+b.
        /// </summary>
        public async Task<List<TbtAtt>> GetAllTAtt(int tId, int pageIndex, int pageSize, string key = "")
        {
            return await _tAttRestClient.GetAsync($"{StaticValue.WebServiceDomain}/api/TeacherAtt/GetAllbyTid?tid={tId}&pageIndex={pageIndex}&pageSize={pageSize}&key={WebUtility.UrlEncode(key)}",Settings.AccessToken);
        }
        /// <summary>
        /// Pass the same tid and key as to GetAllTAtt so both requests describe the same filtered
        /// set, e.g. a count of 23 with pageSize 10 means three pages.
        /// </summary>
        public async Task<int> GetAllTAttCount(int tId, string key = "")
        {
            return await _restClientCount.GetSingleAsync($"{StaticValue.WebServiceDomain}/api/TeacherAtt/GetAllbyTidCount?tid={tId}&key={WebUtility.UrlEncode(key)}", Settings.AccessToken);
        }
        public async Task<int> GetAllRegCount(int sId)
        {
            return await _restClientCount.GetSingleAsync($"{StaticValue.WebServiceDomain}/api/Register/GetAllRegCount?sid={sId}", Settings.AccessToken);
        }
        /// <summary>
        /// Reads the biography for teacher tid as one object from api/Teacher/TeacherBiography.
        /// </summary>
        public async Task<TbTeacherBiography> GetBiography(int tid)
        {
            return await _teacherBioRestClient.GetSingleAsync($"{StaticValue.WebServiceDomain}/api/Teacher/TeacherBiography?tid={tid}", Settings.AccessToken);  
        }
        /// <summary>
        /// Posts the whole biography object and returns PostAsync's bool result rather than the
        /// saved object.
        /// </summary>
        public async Task<bool> UpdateBiography(TbTeacherBiography tbTeacherBiography)
        {
            return await _teacherBioRestClient.PostAsync(tbTeacherBiography, $"{StaticValue.WebServiceDomain}/api/Teacher/UpdateTeacherBiography", Settings.AccessToken);
        }

        /// <summary>
        /// Lists the TbRegNomre rows for registration rId.
        /// </summary>
        public async Task<List<TbRegNomre>> GetAllNomre(int rId)
        {
            return await _regNomreRestClient.GetAsync($"{StaticValue.WebServiceDomain}/api/Nomre/GetAllNomre?rid={rId}", Settings.AccessToken);
        }

        /// <summary>
        /// The parameter is named sId but is sent as the tId query value; TeacherHesabCount gives
        /// the matching total for these pages.
        /// </summary>
        public async Task<List<Hesab>> TeacherHesab(int sId, int pageIndex, int pageSize)
        {
            return await _hesabRestClient.GetAsync($"{StaticValue.WebServiceDomain}/api/HesabTeacher/GetHesab?tId={sId}&pageIndex={pageIndex}&pageSize={pageSize}", Settings.AccessToken);
        }
    }
}
