/*
 * Fetches a single news item by id and pages through the news list, both without an access token.
 */
using AcademyMobileApp.Models;
using AcademyMobileApp.Services.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services
{
    public class NewsService : INewsService
    {
        RestClient<TbNews> _newsRestClient;
        RestClient<NewsShortInfo> _newsListRestClient;

        public NewsService()
        {
            _newsRestClient = new RestClient<TbNews>();
            _newsListRestClient = new RestClient<NewsShortInfo>();
        }

        public async Task<TbNews> GetNewsDetails(int id)
        {
            // The id goes into the path, so id 7 requests /api/NewsPublic/7, and the reply is
            // parsed as one TbNews object.
            return await _newsRestClient.GetSingleAsync(string.Format(StaticValue.WebServiceDomain + "/api/NewsPublic/{0}", id), "");
        }

        public async Task<List<NewsShortInfo>> GetAllNews(int pageIndex, int pageSize)
        {
            // Relies on GetAsync's default empty token.
            return await _newsListRestClient.GetAsync(string.Format(StaticValue.WebServiceDomain + "/api/NewsTop/TopNewsList?pageIndex={0}&pageSize={1}", pageIndex, pageSize));
        }
    }
}
