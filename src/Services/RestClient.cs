using AcademyMobileApp.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services
{
    /// <typeparam name="T"></typeparam>
    public class RestClient<T>
    {
        /// <summary>
        /// Gets the asynchronous.
        /// </summary>
        /// <param name="WebServiceUrl">The web service url.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns></returns>
        public async Task<List<T>> GetAsync(string WebServiceUrl, string accessToken = "")
        {
            // A new client per call means no shared headers leak between requests; each is
            // disposed with its connection when the call returns.
            using HttpClient _httpClient = new HttpClient();

            if (!String.IsNullOrEmpty(accessToken))
            {
                // The token is added only when it is non-empty, so an empty or null token leaves
                // the request unauthenticated instead of failing here.
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            }

            //timeout 30 second
            _httpClient.Timeout = TimeSpan.FromSeconds(30);

            //buffer 256 mb
            _httpClient.MaxResponseContentBufferSize = 256000000;

            // GetStringAsync throws HttpRequestException on any non-2xx status, so server errors
            // surface as exceptions, not as an empty list.
            string responseString = await _httpClient.GetStringAsync(WebServiceUrl);

            // A body of "null" deserializes to a null list, so callers must handle null as well as
            // an empty list.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<List<T>>(responseString);
        }

        /// <summary>
        /// Gets one item.
        /// </summary>
        /// <param name="WebServiceUrl"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<T> GetSingleAsync(string WebServiceUrl, string accessToken = "")
        {
            using HttpClient _httpClient = new HttpClient();

            if (!String.IsNullOrEmpty(accessToken))
            {
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            }

            //timeout 30 second
            _httpClient.Timeout = TimeSpan.FromSeconds(30);

            //buffer 256 mb
            _httpClient.MaxResponseContentBufferSize = 256000000;

            string responseString = await _httpClient.GetStringAsync(WebServiceUrl);

            // For a value type, a "null" body throws instead of returning default.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(responseString);
        }

        /// <summary>
        /// Gets the answer's body as text.
        /// </summary>
        /// <param name="WebServiceUrl"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<string> GetSingleStringAsync(string WebServiceUrl, string accessToken = "")
        {
            using HttpClient _httpClient = new HttpClient();

            if (!String.IsNullOrEmpty(accessToken))
            {
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            }

            //timeout 30 second
            _httpClient.Timeout = TimeSpan.FromSeconds(30);

            //buffer 256 mb
            _httpClient.MaxResponseContentBufferSize = 256000000;

            string responseString = await _httpClient.GetStringAsync(WebServiceUrl);

            // Returned raw, without JSON parsing, so quoted strings keep their quotes.
            return responseString;
        }

        /// <summary>
        /// Gets the delete asynchronous.
        /// </summary>
        /// <param name="WebServiceUrl">The web service URL.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns></returns>
        public async Task<bool> GetDeleteAsync(string WebServiceUrl, string accessToken = "")
        {
            using HttpClient _httpClient = new HttpClient();

            if (!String.IsNullOrEmpty(accessToken))
            {
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            }

            //timeout 30 second
            _httpClient.Timeout = TimeSpan.FromSeconds(30);
            //buffer 256 mb
            _httpClient.MaxResponseContentBufferSize = 256000000;

            // Despite the name this sends a GET; non-2xx statuses throw before the body is parsed.
            string responseString = await _httpClient.GetStringAsync(WebServiceUrl);

            // The body must be exactly a JSON boolean; any other shape throws.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<bool>(responseString);
        }

        /// <summary>
        /// Posts the asynchronous.
        /// </summary>
        /// <param name="t">The t.</param>
        /// <param name="WebServiceUrl">The web service URL.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns></returns>
        public async Task<bool> PostAsync(T t, string WebServiceUrl, string accessToken = "")
        {
            using HttpClient _httpClient = new HttpClient();

            if (!String.IsNullOrEmpty(accessToken))
            {
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            }


            //timeout 30 second
            _httpClient.Timeout = TimeSpan.FromSeconds(30);

            //buffer 256 mb
            _httpClient.MaxResponseContentBufferSize = 256000000;

            // Serialized with default settings, so an object graph with reference loops throws
            // here, unlike PutAsync.
            HttpContent content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(t));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            HttpResponseMessage result = await _httpClient.PostAsync(WebServiceUrl, content);

            // The body is ignored and non-2xx is reported as false rather than thrown.
            return result.IsSuccessStatusCode;
        }

        /// <summary>
        /// Posts the model asynchronous.
        /// </summary>
        /// <param name="t">The t.</param>
        /// <param name="WebServiceUrl">The web service URL.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns></returns>
        public async Task<T> PostModelAsync(T t, string WebServiceUrl, string accessToken = "")
        {
            using HttpClient _httpClient = new HttpClient();

            if (!String.IsNullOrEmpty(accessToken))
            {
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            }


            //timeout 30 second
            _httpClient.Timeout = TimeSpan.FromSeconds(30);

            //buffer 256 mb
            _httpClient.MaxResponseContentBufferSize = 256000000;

            HttpContent content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(t));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            // The status code is not checked: an error body is still deserialized into T, which
            // may yield default fields or throw.
            HttpResponseMessage result = await _httpClient.PostAsync(WebServiceUrl, content);

            string resultContent = await result.Content.ReadAsStringAsync();

            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(resultContent);
        }

        /// <summary>
        /// PostRegStudentAsync
        /// </summary>
        /// <param name="t"></param>
        /// <param name="WebServiceUrl"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<string> PostRegStudentAsync(TbStudent t, string WebServiceUrl, string accessToken = "")
        {
            using HttpClient _httpClient = new HttpClient();

            if (!String.IsNullOrEmpty(accessToken))
            {
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            }


            //timeout 30 second
            _httpClient.Timeout = TimeSpan.FromSeconds(30);

            //buffer 256 mb
            _httpClient.MaxResponseContentBufferSize = 256000000;

            HttpContent content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(t));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            HttpResponseMessage result = await _httpClient.PostAsync(WebServiceUrl, content);

            // Returns the raw body whatever the status, so the caller must tell success from error
            // by its text.
            return await result.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Posts the login asynchronous.
        /// </summary>
        /// <param name="login">The login.</param>
        /// <param name="WebServiceUrl">The web service URL.</param>
        /// <returns></returns>
        public async Task<Login> PostLoginAsync(Login login, string WebServiceUrl)
        {
            // No Authorization header is set, since this call is what obtains the token.
            using HttpClient _httpClient = new HttpClient();

            //timeout 30 second
            _httpClient.Timeout = TimeSpan.FromSeconds(30);

            //buffer 256 mb
            _httpClient.MaxResponseContentBufferSize = 256000000;

            HttpContent content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(login));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            HttpResponseMessage result = await _httpClient.PostAsync(WebServiceUrl, content);

            string rContent = await result.Content.ReadAsStringAsync();

            // Parsed before the status is checked, so a non-JSON error body throws instead of
            // returning null.
            Login serverLogin = Newtonsoft.Json.JsonConvert.DeserializeObject<Login>(rContent);

            if (result.IsSuccessStatusCode)
            {               
                return serverLogin;
            }

            // Null means the server rejected the login with a non-2xx status.
            return null;
        }

        /// <summary>
        /// Puts the asynchronous.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="t">The t.</param>
        /// <param name="WebServiceUrl">The web service URL.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns></returns>
        public async Task<bool> PutAsync(int id, T t, string WebServiceUrl, string accessToken = "")
        {
            using HttpClient _httpClient = new HttpClient();

            if (!String.IsNullOrEmpty(accessToken))
            {
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            }

            //timeout 30 second
            _httpClient.Timeout = TimeSpan.FromSeconds(30);

            //buffer 256 mb
            _httpClient.MaxResponseContentBufferSize = 256000000;

            // Reference loops are skipped, so objects pointing back to their parents serialize
            // without throwing.
            HttpContent content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(t, new Newtonsoft.Json.JsonSerializerSettings() { ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore }));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            // The id is appended directly, so the URL must already end with "/": "/api/Student/"
            // plus 5 gives "/api/Student/5".
            HttpResponseMessage result = await _httpClient.PutAsync(WebServiceUrl + id.ToString(), content);

            return result.IsSuccessStatusCode;
        }

        /// <summary>
        /// Puts the model asynchronous.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="t">The t.</param>
        /// <param name="WebServiceUrl">The web service URL.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns></returns>
        public async Task<T> PutModelAsync(int id, T t, string WebServiceUrl, string accessToken = "")
        {
            using HttpClient _httpClient = new HttpClient();

            if (!String.IsNullOrEmpty(accessToken))
            {
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            }

            //timeout 30 second
            _httpClient.Timeout = TimeSpan.FromSeconds(30);

            //buffer 256 mb
            _httpClient.MaxResponseContentBufferSize = 256000000;

            HttpContent content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(t, new Newtonsoft.Json.JsonSerializerSettings() { ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore }));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            HttpResponseMessage result = await _httpClient.PutAsync(WebServiceUrl + id.ToString(), content);

            string rContent = await result.Content.ReadAsStringAsync();

            // Deserialized regardless of status, as in PostModelAsync.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(rContent);
        }


        /// <summary>
        /// Deletes the asynchronous.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="WebServiceUrl">The web service URL.</param>
        /// <param name="accessToken">The access token.</param>
        /// <returns></returns>
        public async Task<bool> DeleteAsync(int id, string WebServiceUrl, string accessToken = "")
        {
            using HttpClient _httpClient = new HttpClient();

            if (!String.IsNullOrEmpty(accessToken))
            {
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            }

            //timeout 30 second
            _httpClient.Timeout = TimeSpan.FromSeconds(30);

            //buffer 256 kb
            _httpClient.MaxResponseContentBufferSize = 256000;

            // As with PUT, the URL must end with a separator before the id.
            HttpResponseMessage result = await _httpClient.DeleteAsync(WebServiceUrl + id.ToString());

            return result.IsSuccessStatusCode;
        }
    }
}
