/*
 * Declares fetching one news item in full by id and a paged list of short news summaries.
 */
using AcademyMobileApp.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services.Interfaces
{
    public interface INewsService
    {
        Task<TbNews> GetNewsDetails(int id); 
        Task<List<NewsShortInfo>> GetAllNews(int pageIndex, int pageSize);
    }
}
