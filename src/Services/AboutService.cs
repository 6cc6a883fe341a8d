/*
 * Fetches the single about-us record from the web service with one RestClient. It sends an empty
 * token, so no signed-in user is needed.
 */
using AcademyMobileApp.Models;
using AcademyMobileApp.Services.Interfaces;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services
{
    public class AboutService : IAboutService
    {
        RestClient<TbAboutUs> _aboutusRestClient;
        public AboutService()
        {
            _aboutusRestClient = new RestClient<TbAboutUs>();

        }
        public async Task<TbAboutUs> Get()
        {
            return await _aboutusRestClient.GetSingleAsync(StaticValue.WebServiceDomain + "/api/About/", "");
        }
    }
}
