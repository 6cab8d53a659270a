/*
 * Deletes conversations and undoes those deletions through the messaging API. The
 * single-conversation calls wrap the id in a one-element list and reuse the bulk methods. Those
 * serialize the ids as a JSON array of GUID strings and PUT it to a bulk endpoint.
 */
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Contracts.Http;
using Melvidex.Mobile.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Melvidex.Mobile.Services.Api
{
    public class ArchiveService : ApiServiceBase, IArchiveService
    {
        private readonly ICurrentUser _currentUser;

        public ArchiveService(IMessagingApiHttpClient messagingApiHttpClient, ICurrentUser currentUser) : base(messagingApiHttpClient, currentUser)
        {
            _currentUser = currentUser;
        }

        public async Task<ApiResult> DeleteConvo(Guid conversationId)
        {

            // One id becomes a one-element list, so a single delete sends a payload like
            // ["<guid>"] to the same endpoint as a bulk delete.
            return await BulkDelete(new List<Guid> { conversationId });
        }

        public async Task<ApiResult> UndoDeleteConvo(Guid conversationId)
        {

            return await BulkUndoDelete(new List<Guid> { conversationId });
        }

        /// <summary>
        /// An empty list is still sent, as "[]". A null list throws on ToArray before any request
        /// is made.
        /// </summary>
        public async Task<ApiResult> BulkDelete(List<Guid> conversationIds)
        {
            var serializedPayload = Serialize(conversationIds.ToArray());
            return await Put($"api/conversations/bulkDelete", serializedPayload);
        }

        /// <summary>
        /// The mirror of BulkDelete: it sends the same payload shape to the undo endpoint.
        /// </summary>
        public async Task<ApiResult> BulkUndoDelete(List<Guid> conversationIds)
        {
            var serializedPayload = Serialize(conversationIds.ToArray());
            return await Put($"api/conversations/bulkUndoDelete", serializedPayload);
        }


    }
}
