/*
 * Client for a messaging HTTP API that builds OData-style request paths, sends them through the
 * base class's Get, GetList, Post, Delete and PostMultimedia helpers, and maps the returned DTOs
 * to app models through ConversationSummaryProfile and ConversationProfile. It serves three
 * conversation families: patient and direct conversations under api/conversation, and a "message
 * anyone" family under api/ma. Opening a conversation fires a metadata request and a first-page
 * messages request concurrently and joins them. Loading older messages calls only the messages
 * endpoint with a timestamp cursor. Most send and create methods overwrite the command's UserId
 * with the current user's id before mapping and serializing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelneRa.Api.Contract.Commands;
using WelneRa.Api.Contract.Enums;
using WelneRa.Api.Contract.Models;
using WelneRa.Api.Contract.Models.MessageAnyone;
using Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Contracts.Http;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Commands;
using Melvidex.Mobile.Models.Messages;
using Newtonsoft.Json;
using System.Text.RegularExpressions;

namespace Melvidex.Mobile.Services.Api
{
    public class ConversationService : ApiServiceBase, IConversationService
    {
        private readonly ILogService _logger;
        private readonly IAlertService _alertService;
        /// <summary>
        /// Holds the same ICurrentUser instance handed to the base constructor; its UserId is used
        /// to build direct-message summaries and titles.
        /// </summary>
        private readonly ICurrentUser _currentUser;
        /// <summary>
        /// Supplies MessagingApiVersion, which changes the filter syntax used for the summary list.
        /// </summary>
        private readonly IUrlService _urlService;

        public ConversationService(IMessagingApiHttpClient messagingApiHttpClient, ICurrentUser currentUser, ILogService logger, IAlertService alertService, IUrlService urlService)
            : base(messagingApiHttpClient, currentUser)
        {
            _logger = logger;
            _alertService = alertService;
            _currentUser = currentUser;
            _urlService = urlService;
        }

        /// <summary>
        /// Picks the ConversationProfile mapping (MapPatient or MapDirect) in the shared
        /// conversation and message helpers; the message-anyone path does not use it.
        /// </summary>
        private enum ConversationType
        {
            Patient,
            Direct
        }

        /// <summary>
        /// Page size sent as $top for each summary list request.
        /// </summary>
        public const int MessageSummaryCountPerRequest = 16;
        /// <summary>
        /// Page size every public conversation and message-page method passes as numOfMessages,
        /// which becomes $top.
        /// </summary>
        public const int MessageCountPerRequest = 20;

        /// <summary>
        /// Has two paging modes. With sortTime true, results are ordered by LastActivityOn
        /// descending and lastTimestamp is the cursor. With sortTime false, results are ordered by
        /// PriorityRank, latestRank is the cursor, and only conversations with activity in the last
        /// 7 days are returned. Any failure yields an empty list, never null.
        /// </summary>
        public async Task<IEnumerable<MessageSummary>> GetMessageSummaryList(string searchText, bool sortTime, DateTime? lastTimestamp, int latestRank)
        {
            try
            {
                var conversations = new List<MessageSummary>();
                var path = "api/conversations";
                // Keeps only ASCII letters, digits and spaces, then lowercases, so "O'Neil-2"
                // becomes "oneil2" and no quote can end the single-quoted filter literal early.
                // Input made only of symbols becomes empty and is then treated as no search.
                var regex = new Regex("[^a-zA-Z0-9 ]");
                searchText = searchText == null ? null : regex.Replace(searchText, "").ToLower();
                // Example: in time mode the path so far is
                // "api/conversations?$top=16&$orderby=LastActivityOn desc".
                path += $"?$top={MessageSummaryCountPerRequest}&$orderby={(sortTime ? "LastActivityOn desc" : "PriorityRank")}";

                var messagingApiVersion = _urlService.MessagingApiVersion;

                // From API version 4 on, the separator already ends with "Deleted eq false and ",
                // so every clause appended after it is combined with the deleted check. Before
                // version 4 it is a bare "&$filter=".
                string filterStringSeparator = messagingApiVersion < 4 ? "&$filter=" : "&$filter=Deleted eq false and ";

                if (sortTime)
                {
                    // First page of a search: there is no cursor yet, so only the Hash text match
                    // is applied.
                    if (!lastTimestamp.HasValue && !string.IsNullOrWhiteSpace(searchText))
                    {
                        path += $"{filterStringSeparator}indexof(tolower(Hash),'{searchText}') gt -1";
                    }
                    else if (lastTimestamp.HasValue && !string.IsNullOrWhiteSpace(searchText))
                    {
                        // A later page of a search: the cursor is written in round-trip "o"
                        // format, and only conversations active strictly before it are returned.
                        path += $"{filterStringSeparator}LastActivityOn lt DateTime'{lastTimestamp.Value.ToString("o")}' and indexof(tolower(Hash),'{searchText}') gt -1";
                    }
                    else if (lastTimestamp.HasValue)
                    {
                        // A later page without search text: only the cursor clause is added.
                        path += $"{filterStringSeparator}LastActivityOn lt DateTime'{lastTimestamp.Value.ToString("o")}'";
                    }
                    else if (messagingApiVersion >= 4)
                    {
                        path += "&$filter=Deleted eq false";
                    }
                }
                else
                {
                    // Priority mode always filters on rank strictly above latestRank (e.g.
                    // latestRank 0 gives "PriorityRank gt 0") and on activity after the current
                    // UTC time minus 7 days.
                    if (!string.IsNullOrWhiteSpace(searchText))
                    {
                        path += $"{filterStringSeparator}PriorityRank gt {latestRank} and LastActivityOn gt DateTime'{DateTime.UtcNow.AddDays(-7).ToString("o")}' and indexof(tolower(Hash),'{searchText}') gt -1";
                    }
                    else
                    {
                        path += $"{filterStringSeparator}PriorityRank gt {latestRank} and LastActivityOn gt DateTime'{DateTime.UtcNow.AddDays(-7).ToString("o")}'";
                    }

                }

                var result = await GetList<ConversationSummaryDto>(path);

                if (result.Data != null)
                {
                    // Each DTO is mapped by its summary type inside its own try, so a bad item or
                    // an unknown type is logged and skipped without losing the rest of the page.
                    foreach (var conversation in result.Data)
                    {
                        try
                        {
                            if (conversation.ConversationSummaryType == ConversationSummaryTypeDto.Patient)
                            {
                                conversations.Add(ConversationSummaryProfile.MapPatient(conversation));
                                continue;
                            }
                            if (conversation.ConversationSummaryType == ConversationSummaryTypeDto.Direct)
                            {
                                var summary = ConversationSummaryProfile.MapDirect(conversation);
                                // Direct summaries, unlike the others, also need the current
                                // user's id and the DTO's participants passed to FixTitle after
                                // mapping.
                                summary.FixTitle(_currentUser.UserId, conversation.Participants);
                                conversations.Add(summary);
                                continue;
                            }
                            if (conversation.ConversationSummaryType == ConversationSummaryTypeDto.Alert)
                            {
                                var summary = ConversationSummaryProfile.MapAlert(conversation);
                                conversations.Add(summary);
                                continue;
                            }
                            if (conversation.ConversationSummaryType == ConversationSummaryTypeDto.MessageAnyone)
                            {
                                var summary = ConversationSummaryProfile.MapMessageAnyone(conversation);
                                conversations.Add(summary);
                                continue;
                            }
                            // Reached only when no known type matched; the catch below logs it and
                            // skips the item.
                            throw new Exception("Invalid Summary Type");
                        }
                        catch (Exception exception)
                        {
                            _logger.LogWarning($"Error mapping data. {exception}");
                        }
                    }
                }
                else
                {
                    // Missing data is logged, and the empty list is still returned.
                    _logger.LogWarning("result.Data is null in Task<IEnumerable<MessageSummary>> GetMessageSummaryList(List<LicenseType> licenses)");
                }

                return conversations;
            }
            catch (Exception)
            {
                // Errors from path building or the request are not logged here, so callers see the
                // same empty list for a failure as for no results.
                return new List<MessageSummary>();
            }
        }

        /// <summary>
        /// Reads the conversation's last-message endpoint. It returns null when there is no data.
        /// Otherwise IsPatientConversation decides between a patient summary and a direct summary,
        /// and the direct summary is built with the current user's id.
        /// </summary>
        public async Task<MessageSummary> GetConversationForPushNotification(Guid conversationId)
        {
            var result = await Get<ConversationReadModelDto>($"api/conversation/{conversationId}/lastMessage");
            if (result.Data == null)
            {
                return null;
            }
            if (result.Data.IsPatientConversation)
            {
                return PatientMessageSummary.Create(result.Data);
            }
            return DirectMessageSummary.Create(_currentUser.UserId, result.Data);
        }

        /// <summary>
        /// Message-anyone counterpart of the method above, using the api/ma last-message endpoint
        /// and a single summary type.
        /// </summary>
        public async Task<MessageAnyoneMessageSummary> GetMessageAnyoneConversationForPushNotification(Guid conversationId)
        {
            var result = await Get<MessageAnyoneLastMessageDto>($"api/ma/conversation/{conversationId}/lastMessage");
            if (result.Data == null)
            {
                return null;
            }
            return MessageAnyoneMessageSummary.Create(result.Data);
        }

        private async Task<ApiResult<ConversationReadModelDto>> GetConversationMetadataFromApi(Guid conversationId)
        {
            return await Get<ConversationReadModelDto>($"api/conversation/{conversationId}");
        }

        /// <summary>
        /// DateTime.MaxValue means no cursor, i.e. the newest page. Example with 20 and MaxValue:
        /// "api/conversation/{id}/messages?&amp;$orderby=Timestamp desc&amp;$top=20". A
        /// numOfMessages of zero or less omits $top. The cursor is formatted with "o" as given,
        /// with no UTC conversion, unlike the message-anyone version.
        /// </summary>
        private async Task<ApiResult<ConversationMessagesDto>> GetConversationMessagesFromApi(Guid conversationId, int numOfMessages, DateTime latestTimestamp)
        {
            var countPath = "";
            if (numOfMessages > 0)
            {
                countPath = $"&$top={numOfMessages}";
            }
            var filter = "";
            if (latestTimestamp != DateTime.MaxValue)
            {
                filter = filter + $"$filter=TimestampUTC lt DateTime'{latestTimestamp.ToString("o")}'";
            }
            var path = $"api/conversation/{conversationId}/messages?{filter}&$orderby=Timestamp desc{countPath}";
            return await Get<ConversationMessagesDto>(path);
        }

        /// <summary>
        /// Returns null when GetMessageCore returns null. The mapping is chosen by type, not by
        /// TMessage.
        /// </summary>
        private async Task<ConversationBase> GetConversation<TMessage>(Guid conversationId, int numOfMessages, DateTime latestTimestamp, ConversationType type)
            where TMessage : Message
        {
            var result = await GetMessageCore(conversationId, numOfMessages, latestTimestamp);

            if (result != null)
            {
                ConversationBase conversation;

                if (type == ConversationType.Patient)
                {
                    conversation = ConversationProfile.MapPatient(result.Item1);
                }
                else
                {
                    conversation = ConversationProfile.MapDirect(result.Item1);
                }

                // Replaces the mapped conversation's Messages with the page's events and messages,
                // newest first.
                conversation.Messages = MapMessagesAndEvents<TMessage>(result.Item2, type);

                return conversation;
            }
            return null;
        }

        /// <summary>
        /// Both requests are started before anything is awaited, so they run in parallel.
        /// Task.WhenAll then waits for both and rethrows if either faults. Null is returned, with
        /// an error logged, when either response or its Data is missing.
        /// </summary>
        private async Task<Tuple<ConversationReadModelDto, ConversationMessagesDto>> GetMessageCore(Guid conversationId, int numOfMessages, DateTime latestTimestamp)
        {
            var t0 = GetConversationMetadataFromApi(conversationId);
            var t1 = GetConversationMessagesFromApi(conversationId, numOfMessages, latestTimestamp);

            await Task.WhenAll(t0, t1);

            var c1 = t0 as Task<ApiResult<ConversationReadModelDto>>;
            var c2 = t1 as Task<ApiResult<ConversationMessagesDto>>;

            if (c1 == null || c2 == null) return null;

            var result1 = c1.Result;
            var result2 = c2.Result;

            if (result1 == null || result1.Data == null)
            {
                _logger.LogError("GetConversationMetadataFromApi() returned null for conversationId: " + conversationId);
                return null;
            }

            if (result2 == null || result2.Data == null)
            {
                _logger.LogError("GetConversationFromApi() returned null for conversationId: " + conversationId);
                return null;
            }

            return new Tuple<ConversationReadModelDto, ConversationMessagesDto>(result1.Data, result2.Data);
        }

        /// <summary>
        /// Paging path: it fetches only the messages endpoint, with no metadata, and returns null
        /// when the response or its Data is missing.
        /// </summary>
        private async Task<IEnumerable<MessageBase>> GetMessages<TMessage>(Guid conversationId, int numOfMessages, DateTime latestTimestamp, ConversationType type)
            where TMessage : Message
        {

            var messagesResult = await GetConversationMessagesFromApi(conversationId, numOfMessages, latestTimestamp);
            if (messagesResult != null && messagesResult.Data != null)
            {
                return MapMessagesAndEvents<TMessage>(messagesResult.Data, type);
            }

            return null;
        }

        /// <summary>
        /// Splits the items by runtime type into events and messages; items of any other type are
        /// dropped. Events go through Map, and messages through MapPatient or MapDirect. The
        /// combined sequence is re-sorted newest first, e.g. an event at t1 and messages at t2 and
        /// t3 come out as t3, t2, t1. The LINQ pipeline is deferred and runs again on each
        /// enumeration.
        /// </summary>
        private IOrderedEnumerable<MessageBase> MapMessagesAndEvents<TMessage>(ConversationMessagesDto data, ConversationType type)
            where TMessage : Message
        {
            var events = data.Messages
                .OfType<ConversationItemDto.Event>()
                .OrderBy(a => a.Timestamp);

            var messages = data.Messages
                .OfType<ConversationItemDto.Message>()
                .OrderBy(a => a.Timestamp);

            var mappedEvents = events.Select(a => ConversationProfile.Map(a));

            IEnumerable<MessageBase> mappedMessages;

            if (type == ConversationType.Patient)
            {
                mappedMessages = messages.Select(a => ConversationProfile.MapPatient(a));
            }
            else
            {
                mappedMessages = messages.Select(a => ConversationProfile.MapDirect(a));
            }

            return mappedEvents.Concat(mappedMessages).OrderByDescending(a => a.Timestamp);
        }

        /// <summary>
        /// First page of up to 20 items with no cursor. A null conversation passes through the cast
        /// as null.
        /// </summary>
        public async Task<PatientConversation> GetPatientConversation(Guid conversationId)
        {
            return (PatientConversation)(await GetConversation<PatientMessage>(conversationId, MessageCountPerRequest, DateTime.MaxValue, ConversationType.Patient));
        }

        /// <summary>
        /// Next page of up to 20 patient items with TimestampUTC strictly before latestTimestamp.
        /// Passing DateTime.MaxValue returns the newest page instead.
        /// </summary>
        public async Task<IEnumerable<MessageBase>> GetPatientMessages(Guid conversationId, DateTime latestTimestamp)
        {
            return await GetMessages<PatientMessage>(conversationId, MessageCountPerRequest, latestTimestamp, ConversationType.Patient);
        }

        public async Task<DirectMessageConversation> GetDirectMessageConversation(Guid conversationId)
        {
            return (DirectMessageConversation)await GetConversation<DirectMessage>(conversationId, MessageCountPerRequest, DateTime.MaxValue, ConversationType.Direct);
        }

        public async Task<IEnumerable<MessageBase>> GetDirectMessageMessages(Guid conversationId, DateTime latestTimestamp)
        {
            return await GetMessages<DirectMessage>(conversationId, MessageCountPerRequest, latestTimestamp, ConversationType.Direct);
        }

        /// <summary>
        /// Same concurrent join as GetMessageCore, but against the api/ma endpoints, with the same
        /// null-and-log results.
        /// </summary>
        private async Task<Tuple<MessageAnyoneConversationDto, MessageAnyoneConversationMessageDto>> GetMessageAnyoneCore(Guid conversationId, int numOfMessages, DateTime latestTimestamp)
        {
            var t0 = GetMessageAnyoneConversationMetadataFromApi(conversationId);
            var t1 = GetMessageAnyoneConversationMessagesFromApi(conversationId, numOfMessages, latestTimestamp);

            await Task.WhenAll(t0, t1);

            var c1 = t0 as Task<ApiResult<MessageAnyoneConversationDto>>;
            var c2 = t1 as Task<ApiResult<MessageAnyoneConversationMessageDto>>;

            if (c1 == null || c2 == null) return null;

            var result1 = c1.Result;
            var result2 = c2.Result;

            if (result1 == null || result1.Data == null)
            {
                _logger.LogError("GetMessageAnyoneConversationMetadataFromApi() returned null for conversationId: " + conversationId);
                return null;
            }

            if (result2 == null || result2.Data == null)
            {
                _logger.LogError("GetMessageAnyoneConversationMessagesFromApi() returned null for conversationId: "
                    + conversationId);
                return null;
            }

            return new Tuple<MessageAnyoneConversationDto, MessageAnyoneConversationMessageDto>(result1.Data, result2.Data);
        }

        private async Task<ApiResult<MessageAnyoneConversationDto>> GetMessageAnyoneConversationMetadataFromApi(Guid conversationId)
        {
            return await Get<MessageAnyoneConversationDto>($"api/ma/conversation/{conversationId}");
        }

        /// <summary>
        /// Like GetConversationMessagesFromApi, but it filters and orders on DateSent and converts
        /// the cursor to UTC before formatting it.
        /// </summary>
        private async Task<ApiResult<MessageAnyoneConversationMessageDto>> GetMessageAnyoneConversationMessagesFromApi(Guid conversationId, int numOfMessages, DateTime latestTimestamp)
        {
            var countPath = "";
            if (numOfMessages > 0)
            {
                countPath = $"&$top={numOfMessages}";
            }
            var filter = "";
            if (latestTimestamp != DateTime.MaxValue)
            {
                filter = filter + $"$filter=DateSent lt DateTime'{latestTimestamp.ToUniversalTime().ToString("o")}'";
            }
            var path = $"api/ma/conversation/{conversationId}/messages?{filter}&$orderby=DateSent desc{countPath}";
            return await Get<MessageAnyoneConversationMessageDto>(path);
        }

        /// <summary>
        /// Keeps only MessageAnyoneConversationItemDto items and maps each one. The final sort on
        /// the mapped Timestamp makes the result newest first.
        /// </summary>
        private IOrderedEnumerable<MessageBase> MapMessageAnyoneMessagesAndEvents(MessageAnyoneConversationMessageDto data)
        {
            return data.Messages.OfType<MessageAnyoneConversationItemDto>().OrderBy(a => a.DateSent)
                .Select(a => (MessageBase)ConversationProfile.MapMessageAnyone(a)).OrderByDescending(a => a.Timestamp);
        }

        /// <summary>
        /// Returns null when the response or its Data is missing.
        /// </summary>
        private async Task<IEnumerable<MessageBase>> GetMessageAnyoneMessages(Guid conversationId, int numOfMessages, DateTime latestTimestamp)
        {
            var messagesResult = await GetMessageAnyoneConversationMessagesFromApi(conversationId, numOfMessages, latestTimestamp);
            if (messagesResult != null && messagesResult.Data != null)
            {
                return MapMessageAnyoneMessagesAndEvents(messagesResult.Data);
            }

            return null;
        }

        /// <summary>
        /// Null when either request lacks data. Otherwise the metadata is mapped and its Messages
        /// replaced by the first page, newest first.
        /// </summary>
        public async Task<MessageAnyoneConversation> GetMessageAnyoneConversation(Guid conversationId)
        {
            var result = await GetMessageAnyoneCore(conversationId, MessageCountPerRequest, DateTime.MaxValue);

            if (result != null)
            {
                MessageAnyoneConversation conversation = ConversationProfile.MapMessageAnyone(result.Item1);

                conversation.Messages = MapMessageAnyoneMessagesAndEvents(result.Item2);

                return conversation;
            }
            return null;
        }

        /// <summary>
        /// Public paging entry point that fixes the page size at MessageCountPerRequest.
        /// </summary>
        public async Task<IEnumerable<MessageBase>> GetMessageAnyoneMessages(Guid conversationId, DateTime latestTimestamp)
        {
            var messages = await GetMessageAnyoneMessages(conversationId, MessageCountPerRequest, latestTimestamp);
            return messages;
        }

        /// <summary>
        /// Overwrites command.UserId on the caller's object before mapping, so the posted payload
        /// carries the current user. The serialized payload is written to the debug log.
        /// </summary>
        public async Task<ApiResult> SendConversationMessage(SendConversationMessageCommand command)
        {
            command.UserId = CurrentUser.UserId;
            var value = ConversationProfile.Map(command);
            var payload = Serialize(value);

            _logger.LogDebug($"SendConversationMessage payload: {payload}");

            var result = await Post($"api/conversation/{command.ConversationId}/message", payload);

            return result;
        }

        /// <summary>
        /// Same pattern as SendConversationMessage, posted to the conversation's OnIt route without
        /// logging the payload.
        /// </summary>
        public async Task<ApiResult> SendOnIt(SendOnItCommand command)
        {
            command.UserId = CurrentUser.UserId;
            var value = ConversationProfile.Map(command);
            var payload = Serialize(value);
            var result = await Post($"api/conversation/{command.ConversationId}/OnIt", payload);
            return result;
        }

        /// <summary>
        /// Sends only the message text in an anonymous object; no user id is set here.
        /// </summary>
        public async Task<ApiResult> SendDecline(Guid conversationId, string message)
        {
            var value = new { Message = message };
            var payload = Serialize(value);
            var result = await Post($"api/conversation/{conversationId}/decline", payload);
            return result;
        }



        /// <summary>
        /// TeamIds is copied onto the mapped value after Map, so it reaches the payload whatever
        /// Map does with it. The created conversation's id comes back as the Guid.
        /// </summary>
        public async Task<ApiResult<Guid>> CreatePatientConversation(CreatePatientConversationCommand command)
        {
            command.UserId = CurrentUser.UserId;
            var value = ConversationProfile.Map(command);
            value.TeamIds = command.TeamIds;
            var payload = Serialize(value);

            _logger.LogDebug($"CreatePatientConversation payload: {payload}");

            var result = await Post<Guid>($"api/conversation", payload);

            return result;
        }

        /// <summary>
        /// Shares the api/directMessage endpoint with CreateDirectMessageConversation. This method
        /// takes participants from ParticipantIds and expects no Guid back.
        /// </summary>
        public async Task<ApiResult> SendDirectMessage(SendDirectMessageCommand command)
        {
            command.UserId = CurrentUser.UserId;
            var value = ConversationProfile.Map(command);
            value.DirectMessageParticipants = command.ParticipantIds;
            var payload = Serialize(value);

            var result = await Post($"api/directMessage", payload);

            return result;
        }

        /// <summary>
        /// Participants come from Recipients. The new conversation's id is read back as a Guid.
        /// </summary>
        public async Task<ApiResult<Guid>> CreateDirectMessageConversation(CreateDirectMessageConversationCommand command)
        {
            command.UserId = CurrentUser.UserId;
            var value = ConversationProfile.Map(command);
            value.DirectMessageParticipants = command.Recipients;
            var payload = Serialize(value);

            _logger.LogDebug($"CreateDirectMessageConversation payload: {payload}");

            var result = await Post<Guid>($"api/directMessage", payload);

            return result;
        }

        /// <summary>
        /// Returns a Guid from the post, unlike SendConversationMessage.
        /// </summary>
        public async Task<ApiResult<Guid>> SendMessageAnyoneMessage(SendMessageAnyoneMessageCommand command)
        {
            command.UserId = CurrentUser.UserId;
            var value = ConversationProfile.Map(command);
            var payload = Serialize(value);

            var result = await Post<Guid>($"api/ma/conversation/{command.ConversationId}/message", payload);

            return result;
        }

        /// <summary>
        /// The id of the new message-anyone conversation is returned as the Guid.
        /// </summary>
        public async Task<ApiResult<Guid>> CreateMessageAnyoneConversation(CreateMessageAnyoneConversationCommand command)
        {
            command.UserId = CurrentUser.UserId;
            var value = ConversationProfile.Map(command);
            var payload = Serialize(value);

            _logger.LogDebug($"CreateMessageAnyoneConversation payload: {payload}");

            var result = await Post<Guid>($"api/ma/conversation", payload);

            return result;
        }

        /// <summary>
        /// The staff id is placed directly as the last path segment of the DELETE.
        /// </summary>
        public async Task<ApiResult> RemoveParticipantFromConversation(Guid conversationId, string staffId)
        {
            return await Delete($"api/conversation/{conversationId}/participant/{staffId}");
        }

        /// <summary>
        /// Always sends an empty OrchestratorMessage along with the staff id.
        /// </summary>
        public async Task<ApiResult> AddParticipantToConversation(Guid conversationId, string staffId)
        {
            var value = new { StaffId = staffId, OrchestratorMessage = string.Empty };
            var payload = Serialize(value);

            var result = await Post($"api/conversation/{conversationId}/participant", payload);

            return result;
        }

        /// <summary>
        /// The command is mapped only to read Priority for the query string. PatientName becomes a
        /// path segment, the raw bytes are posted as they are, and no user id is set.
        /// </summary>
        public async Task<ApiResult> SendPatientMultimedia(SendPatientMultimediaCommand command, byte[] mediaContent)
        {
            var apiMedia = ConversationProfile.Map(command);
            var result = await PostMultimedia($"api/conversation/{command.ConversationId}/media/mobile/{command.PatientName}?priority={apiMedia.Priority}", mediaContent);
            return result;
        }

        /// <summary>
        /// Same as the patient version, but without a patient-name segment in the path.
        /// </summary>
        public async Task<ApiResult> SendDirectMessageMultimedia(SendDirectMessageMultimediaCommand command, byte[] mediaContent)
        {
            var apiMedia = ConversationProfile.Map(command);
            var result = await PostMultimedia($"api/conversation/{command.ConversationId}/media?priority={apiMedia.Priority}", mediaContent);
            return result;
        }

    }
}
