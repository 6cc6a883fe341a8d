/*
 * Talks to the message endpoints for one participant, identified by an id and person type: it
 * lists conversations and the messages within one, counts each list, sends messages and deletes.
 * Every request carries Settings.AccessToken as a bearer header when it is set. List and count
 * methods take the same filters, so a caller pairs them to page through results; deletions go out
 * as GET requests whose JSON bool reply becomes the result.
 */
using AcademyMobileApp.Helpers;
using AcademyMobileApp.Models;
using AcademyMobileApp.Services.Interfaces;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace AcademyMobileApp.Services
{
    public class MessageService : IMessageService
    {
        RestClient<Conversation> _conversationRestClient;
        RestClient<int> _conversationCountRestClient;
        RestClient<TbMessages> _messageRestClient;
        RestClient<int> _messageCountRestClient;
        public MessageService()
        {
            _conversationRestClient = new RestClient<Conversation>();
            _conversationCountRestClient = new RestClient<int>();
            _messageRestClient = new RestClient<TbMessages>();
            _messageCountRestClient = new RestClient<int>();
        }

        /// <summary>
        /// Person types are formatted with ToString, so a defined enum member appears by name in
        /// the query; key is URL-encoded and defaults to empty.
        /// </summary>
        public async Task<List<Conversation>> GetAllConversation(int id, AcademyEnum.PersonType personType, AcademyEnum.PersonType conversationPersonType, int pageIndex, int pageSize, string key = "")
        {
            return await _conversationRestClient.GetAsync(string.Format(StaticValue.WebServiceDomain + "/api/Message/GetAll?pid={0}&personType={1}&conversationPersonType={2}&pageIndex={3}&pageSize={4}&key={5}", id, personType, conversationPersonType, pageIndex, pageSize, WebUtility.UrlEncode(key)), Settings.AccessToken);
        }

        public async Task<int> GetAllConversationCount(int id, AcademyEnum.PersonType personType, AcademyEnum.PersonType conversationPersonType, string key = "")
        {
            return await _conversationCountRestClient.GetSingleAsync(string.Format(StaticValue.WebServiceDomain + "/api/Message/GetAllCount?pid={0}&personType={1}&conversationPersonType={2}&key={3}", id, personType, conversationPersonType, WebUtility.UrlEncode(key)), Settings.AccessToken);
        }

        /// <summary>
        /// Goes through the int client because GetDeleteAsync always parses the reply as bool,
        /// whatever the client's type argument.
        /// </summary>
        public async Task<bool> DeleteConversation(int pId, AcademyEnum.PersonType personType, int conversationpId, AcademyEnum.PersonType conversationPersonType)
        {
            return await _conversationCountRestClient.GetDeleteAsync(string.Format(StaticValue.WebServiceDomain + "/api/Message/DeleteConversation?pId={0}&personType={1}&conversationpId={2}&conversationPersonType={3}", pId, personType, conversationpId, conversationPersonType), Settings.AccessToken);
        }

        public async Task<List<TbMessages>> GetAllMessage(int pId, AcademyEnum.PersonType personType, int conversationpId, AcademyEnum.PersonType conversationPersonType, int pageIndex, int pageSize)
        {
            return await _messageRestClient.GetAsync(string.Format(StaticValue.WebServiceDomain + "/api/Message/AllMessage?pId={0}&personType={1}&conversationpId={2}&conversationPersonType={3}&pageIndex={4}&pageSize={5}", pId, personType, conversationpId, conversationPersonType, pageIndex, pageSize), Settings.AccessToken);
        }

        public async Task<int> GetAllMessageCount(int pId, AcademyEnum.PersonType personType, int conversationpId, AcademyEnum.PersonType conversationPersonType)
        {
            // Must receive the same four identifiers as GetAllMessage for the total to describe
            // the listed conversation.
            return await _messageCountRestClient.GetSingleAsync(string.Format(StaticValue.WebServiceDomain + "/api/Message/AllMessageCount?pId={0}&personType={1}&conversationpId={2}&conversationPersonType={3}", pId, personType, conversationpId, conversationPersonType), Settings.AccessToken);
        }

        public async Task<bool> SendMessage(TbMessages tbMessages)
        {
            // Reports only whether the status was a success; the reply body is not read, and an
            // error status yields false instead of an exception.
            return await _messageRestClient.PostAsync(tbMessages, string.Format(StaticValue.WebServiceDomain + "/api/Message/SendMessage"), Settings.AccessToken);
        }

        public async Task<bool> DeleteMessage(int messageId, AcademyEnum.PersonType personType, bool sent)
        {
            // The sent flag is formatted as True or False in the query string.
            return await _messageRestClient.GetDeleteAsync(string.Format(StaticValue.WebServiceDomain + "/api/Message/DeleteMessage?messageId={0}&personType={1}&sent={2}", messageId, personType, sent), Settings.AccessToken);
        }
    }
}
