/*
 * Declares messaging between people, each identified by an id plus a PersonType. It lists one
 * person's conversations, filtered by the other side's PersonType, and the messages between two
 * specific people. Both lists are paged and each has a count. Deleting a conversation names both
 * parties. Deleting a single message takes a sent flag alongside the PersonType.
 */
using AcademyMobileApp.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using static AcademyMobileApp.Models.AcademyEnum;

namespace AcademyMobileApp.Services.Interfaces
{
    public interface IMessageService
    {
        Task<List<Conversation>> GetAllConversation(int id, PersonType personType, PersonType conversationPersonType, int pageIndex, int pageSize, string key = "");
        Task<int> GetAllConversationCount(int id, PersonType personType, PersonType conversationPersonType, string key = "");
        Task<bool> DeleteConversation(int pId, PersonType personType, int conversationpId, PersonType conversationPersonType);
        Task<List<TbMessages>> GetAllMessage(int pId, PersonType personType, int conversationpId, PersonType conversationPersonType, int pageIndex, int pageSize);
        Task<int> GetAllMessageCount(int pId, PersonType personType, int conversationpId, PersonType conversationPersonType);
        Task<bool> SendMessage(TbMessages tbMessages);
        Task<bool> DeleteMessage(int messageId, PersonType personType, bool sent);
    }
}
