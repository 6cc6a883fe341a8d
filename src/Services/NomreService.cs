/*
 * Reads nomre types and a registration's nomre records, adds a record and deletes one, attaching
 * Settings.AccessToken whenever it is set. The reads return parsed lists; PostNomre reports
 * success by status code, while DeleteNomre returns the bool the server sends.
 */
using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services
{
    /// <seealso cref="AcademyMobileApp.Services.Interfaces.INomreService" />
    public class NomreService : INomreService
    {
        RestClient<TbRegNomre> _regNomreRestClient;
        RestClient<TbNomre> _nomreRestClient;
        /// <summary>
        /// Used only by DeleteNomre to parse a bool reply.
        /// </summary>
        RestClient<bool> _boolRestClient;

        public NomreService()
        {
            _regNomreRestClient = new RestClient<TbRegNomre>();
            _nomreRestClient = new RestClient<TbNomre>();
            _boolRestClient = new RestClient<bool>();
        }

        /// <summary>
        /// Gets the nomre type.
        /// </summary>
        /// <returns></returns>
        public async Task<List<TbNomre>> GetNomreType()
        {
            return await _nomreRestClient.GetAsync(StaticValue.WebServiceDomain + "/api/Nomre/GetNomreType",Settings.AccessToken);
        }

        /// <summary>
        /// Gets all nomre.
        /// </summary>
        /// <param name="rId">The r identifier.</param>
        /// <returns></returns>
        public async Task<List<TbRegNomre>> GetAllNomre(int rId)
        {
            return await _regNomreRestClient.GetAsync(string.Format(StaticValue.WebServiceDomain + "/api/Nomre/GetAllNomre?rid={0}", rId), Settings.AccessToken);
        }

        /// <summary>
        /// Posts the nomre.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public async Task<bool> PostNomre(TbRegNomre value)
        {
            // The record is serialized to JSON, and any error status yields false rather than an
            // exception.
            return await _regNomreRestClient.PostAsync(value, string.Format(StaticValue.WebServiceDomain + "/api/Nomre"), Settings.AccessToken);
        }

        /// <summary>
        /// Deletes the nomre.
        /// </summary>
        /// <param name="rnid">The rnid.</param>
        /// <returns></returns>
        public async Task<bool> DeleteNomre(int rnid)
        {
            // A GET request, not an HTTP DELETE; the reply body must be JSON true or false, and a
            // non-success status throws from GetStringAsync.
            return await _boolRestClient.GetSingleAsync(string.Format(StaticValue.WebServiceDomain + "/api/Nomre/DeleteNomre?rnid={0}", rnid), Settings.AccessToken);
        }
    }
}
