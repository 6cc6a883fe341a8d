/*
 * Contract for fetching the single about-us record asynchronously.
 */
using AcademyMobileApp.Models;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services.Interfaces
{
    public interface IAboutService
    {
        Task<TbAboutUs> Get();
    }
}
