/*
 * Sends contact-us messages and reads the published contact details from the web service. Both
 * calls pass an empty token, so neither depends on a signed-in user.
 */
using AcademyMobileApp.Models;
using AcademyMobileApp.Services.Interfaces;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services
{
    public class ContactUsService : IContactUsService
    {
        RestClient<TbContactUs> _contactusRestClient;
        RestClient<ContactWays> _contactWaysRestClient;
        public ContactUsService()
        {
            _contactusRestClient = new RestClient<TbContactUs>();
            _contactWaysRestClient = new RestClient<ContactWays>();
        }
        public async Task<bool> Send(TbContactUs tbContactUs)
        {
            return await _contactusRestClient.PostAsync(tbContactUs, StaticValue.WebServiceDomain + "/api/ContactUs/", "");
        }

        public async Task<ContactWays> GetContactWays()
        {
            // The format string has no placeholders, so string.Format returns the URL unchanged.
            return await _contactWaysRestClient.GetSingleAsync(string.Format(StaticValue.WebServiceDomain + "/api/ContactUs/GetContactWays"), "");
        }
    }
}
