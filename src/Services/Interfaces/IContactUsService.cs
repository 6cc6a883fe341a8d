/*
 * Declares sending a contact-us entry, with a success flag, and fetching the contact ways.
 */
using AcademyMobileApp.Models;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services.Interfaces
{
    public interface IContactUsService
    {
        Task<bool> Send(TbContactUs tbContactUs);
        Task<ContactWays> GetContactWays();
    }
}
