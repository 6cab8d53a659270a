/*
 * Wraps one ASP.NET SignalR client connection that carries two hub proxies, one for conversations
 * and one for WebRTC call signalling, and turns server callbacks on them into typed events on the
 * event publisher. Start builds the connection with the user's access token in the query string,
 * attaches connection listeners and proxy handlers, starts the connection and then joins the call
 * hub; a failure at either step tears everything down through Stop. StopHubActivities clears both
 * proxies, detaches the listeners and drops the connection, and Reconnect runs it before Start,
 * which is how a newly set access token reaches the server. The id of the joined conversation is
 * kept so that updates for the conversation being viewed are not shown as unread. Outgoing calls
 * check the relevant proxy for null and log instead of invoking when the hub is down.
 */
#region Using Directives
using Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles;
using Melvidex.Mobile.Bootstraper.ObjectMappers.TypeConverters;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.User;
using WelneRa.Api.Contract.Enums;
using WelneRa.Api.Contract.Models;
using WelneRa.Api.Contract.Models.MessageAnyone;
using Microsoft.AspNet.SignalR.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melvidex.Mobile.ViewModels;
#endregion

namespace Melvidex.Mobile.Services.SignalR
{
    public class SignalRHub : IConversationHub, IHubStatus, IWebRTCHub
    {
        /// <summary>
        /// The single connection both proxies are created on. It is null until Start builds it and
        /// again after StopHubActivities, so every use checks it or a proxy for null first.
        /// </summary>
        private HubConnection _hubConnection;
        /// <summary>
        /// Proxy for "ConversationHub". StopHubActivities sets it to null, which is why each invoke
        /// through it is guarded.
        /// </summary>
        private HubProxyWrapper _hubProxy;
        /// <summary>
        /// Proxy for "WebRtcHub" on the same connection, used for call signalling and set to null
        /// together with the conversation proxy.
        /// </summary>
        private HubProxyWrapper _webRTCHubProxy;
        private readonly ICurrentUser _currentUser;
        private readonly ILogService _logger;
        private readonly IEventPublisher _eventPublisher;
        private bool _isSetup;
        /// <summary>
        /// Guards Start against a second overlapping run. It is set before the connection is built
        /// and cleared in the finally block whatever the outcome, so a failed start does not block
        /// later retries.
        /// </summary>
        private bool _starting;
        /// <summary>
        /// Conversation the user has joined, with Guid.Empty meaning none. It is set only after a
        /// successful join invoke and cleared by QuitConversation for the same id.
        /// </summary>
        private Guid _activeConversation = Guid.Empty;

        /// <summary>
        /// Subscribes to the token-set event for the lifetime of this object, so that a token
        /// change restarts a connection that already exists.
        /// </summary>
        public SignalRHub(ICurrentUser currentUser, ILogService logger, IEventPublisher eventPublisher)
        {
            _eventPublisher = eventPublisher;
            _logger = logger;
            _currentUser = currentUser;
            _currentUser.OnAccessTokenSet += _currentUser_OnAccessTokenSet;
        }

        private void _currentUser_OnAccessTokenSet(object sender, Models.User.AccessTokenEventArgs e)
        {
            // With no connection yet there is nothing to restart; the next Start reads the new
            // token itself when it builds the query string.
            if (_hubConnection != null)
            {
                // We already have a connection so we need to reconnect to get the correct Access Token
                Reconnect();
            }
        }

        /// <summary>
        /// Attaches the logging and state handlers to the current connection. Start calls this
        /// before the connection starts, so the first state changes are already seen.
        /// </summary>
        private void SetUpHubEventListeners()
        {
            if (_hubConnection == null)
            {
                return;
            }

            _hubConnection.Closed += HubClosedHandler;
            _hubConnection.ConnectionSlow += HubConnectionSlowHandler;
            _hubConnection.Error += HubErrorHandler;
            _hubConnection.Received += HubReceivedHandler;
            _hubConnection.Reconnected += HubReconnectedHandler;
            _hubConnection.Reconnecting += HubReconnectingHandler;
            _hubConnection.StateChanged += HubStateChangedHandler;
        }

        /// <summary>
        /// Detaches exactly the handlers SetUpHubEventListeners attaches. It only acts on the
        /// current instance, so it has to run before _hubConnection is replaced or set to null, or
        /// the old connection keeps raising events into this hub.
        /// </summary>
        private void CleanUpHubEventListeners()
        {
            if (_hubConnection == null)
            {
                return;
            }

            _hubConnection.Closed -= HubClosedHandler;
            _hubConnection.ConnectionSlow -= HubConnectionSlowHandler;
            _hubConnection.Error -= HubErrorHandler;
            _hubConnection.Received -= HubReceivedHandler;
            _hubConnection.Reconnected -= HubReconnectedHandler;
            _hubConnection.Reconnecting -= HubReconnectingHandler;
            _hubConnection.StateChanged -= HubStateChangedHandler;

            _isSetup = false;
        }

        private void HubErrorHandler(Exception exception)
        {
            _logger.LogWarning($"HubErrorHandler(): Exception occured. {exception}");
        }

        private void HubStateChangedHandler(StateChange state)
        {
            _logger.LogInfo($"State changed from {state.OldState} to {state.NewState}.");
            // Publishes the converted status read through ConnectionStatus rather than
            // state.NewState, so subscribers get the HubConnectionStatus view that IsOnline also
            // uses.
            Publish<HubStateChangedEvent, HubConnectionStatus>(ConnectionStatus);
        }

        private void HubReconnectingHandler()
        {
            _logger.LogInfo($"Reconnecting...");
        }

        private void HubReconnectedHandler()
        {
            _logger.LogInfo($"Reconnected...");
        }

        private void HubReceivedHandler(string item)
        {
            // Every raw payload is logged at debug level; typed dispatch happens through the proxy
            // handlers registered in SetupProxy.
            _logger.LogDebug($"Received {item}.");
        }

        private void HubClosedHandler()
        {
            _logger.LogInfo($"Connection hub is closed.");
        }

        private void HubConnectionSlowHandler()
        {
            _logger.LogInfo($"Connection slow...");
        }

        /// <summary>
        /// Registers a handler for each server method name on both proxies. It must run after both
        /// proxies exist and before the connection starts; since Start creates fresh proxies each
        /// time, handlers are registered anew on each start. The names must match the server's
        /// method names, for example a server call to "newMessage" with a Guid and a message ends
        /// in HandleNewConversationMessage.
        /// </summary>
        private void SetupProxy()
        {
            _hubProxy.On<string>("userDisabled", PublishUserDisable);
            _hubProxy.On<string>("userTyping", PublishUserTyping);
            _hubProxy.On<string>("userStoppedTyping", PublishUserStoppedTyping);
            _hubProxy.On<ConversationSummaryDto>("newConversation", PublishConversationSummary);
            _hubProxy.On<Guid>("removeConversation", HandleRemoveConversation);
            // Escalation changes are mapped inline and published as a MessageEscalationChanged
            // without further handling.
            _hubProxy.On<ConversationEscalationChangedDto>("conversationEscalationChanged", conversation => Publish<ConversationEscalationChangedEvent, Models.Messages.MessageEscalationChanged>(ConversationSummaryProfile.Map(conversation)));
            _hubProxy.On<ConversationUpdatedDto>("conversationUpdated", HandleConversationUpdated);
            _hubProxy.On<MessageAnyoneConversationUpdatedDto>("messageAnyoneConversationUpdated", HandleMessageAnyoneConversationUpdated);
            _hubProxy.On<UserDNDEvent>("userDNDEvent", HandleUserDNDEvent);
            _hubProxy.On<Guid, ConversationItemDto.Message>("newMessage", HandleNewConversationMessage);
            _hubProxy.On<MessageAnyoneConversationItemDto>("newMessageAnyoneMessage", HandleNewMessageAnyoneConversationMessage);
            _hubProxy.On<Guid, ConversationItemDto.Event>("newEvent", HandleNewConversationEvent);
            _hubProxy.On<AlertListItemReadModelDto>("newAlert", HandleNewAlert);
            _hubProxy.On<AlertReceived>("alertReceived", HandleAlertReceived);
            _hubProxy.On<UserBadgesCount>("userBadgesUpdated", HandleBadgesUpdated);
            _hubProxy.On<ConversationMessageReceived>("messageReceived", HandleConversationMessageReceived);
            _webRTCHubProxy.On<string, string>("receiveSignal", HandleReceiveSignal);
            _webRTCHubProxy.On<string, string, CallDeclineReason>("callEnded", HandleCallEnded);
            _webRTCHubProxy.On<UserInCall>("callAccepted", HandleCallAccepted);
            _webRTCHubProxy.On<string, string, CallDeclineReason>("callDeclined", HandleCallDeclined);
            _webRTCHubProxy.On<UserInCall>("participantConfigurationChanged", HandleParticipantConfigurationChanged);
            _webRTCHubProxy.On<UserInCall>("incomingCall", HandleIncomingCall);
        }

        private void HandleUserDNDEvent(UserDNDEvent obj)
        {
            // Only the DND flag is published, not the whole event object.
            Publish<DNDStateChangedEvent, bool>(obj.DND);
        }

        private void PublishUserStoppedTyping(string userId)
        {
            Publish<UserStoppedTypingEvent, string>(userId);
        }

        private void PublishUserDisable(string userId)
        {
            Publish<UserDisableEvent, string>(userId);
        }

        private void PublishUserTyping(string userId)
        {
            Publish<UserTypingEvent, string>(userId);
        }

        private void HandleConversationMessageReceived(ConversationMessageReceived messageReceived)
        {
            Publish<ConversationMessageReceivedEvent, ConversationMessageReceived>(messageReceived);
        }

        private void HandleBadgesUpdated(UserBadgesCount badges)
        {
            // The shared current user's badge count is updated before publishing, so subscribers
            // that read the current user while handling the event already see the new total.
            _currentUser.BadgeCount = badges.TotalCount;
            Publish<BadgeCountUpdatedEvent, UserBadgesCount>(badges);
        }

        /// <summary>
        /// Chooses the mapping by summary type. Patient and direct updates clear Unread when they
        /// belong to _activeConversation: while viewing conversation A, an update for A arriving
        /// with Unread true is published with false, and an update for B keeps its flag.
        /// MessageAnyone summaries are ignored on this path and arrive through
        /// messageAnyoneConversationUpdated instead; any other type is also ignored here, whereas
        /// PublishConversationSummary throws.
        /// </summary>
        private void HandleConversationUpdated(ConversationUpdatedDto conversation)
        {
            if (conversation.ConversationSummaryType == ConversationSummaryTypeDto.Patient)
            {
                MessageSummary message = ConversationSummaryProfile.MapPatient(conversation);
                
                // If the current user is viewing this conversation, then do not show it as unread
                message.Unread = (message.ConversationId == _activeConversation? false : message.Unread);

                Publish<ConversationUpdatedEvent, MessageSummary>(message);
            }
            else if (conversation.ConversationSummaryType == ConversationSummaryTypeDto.Direct)
            {
                var message = ConversationSummaryProfile.MapDirect(conversation);
                // FixTitle is given the current user id along with the participant list, so the
                // published title depends on who is signed in.
                message.FixTitle(_currentUser.UserId, conversation.Participants);

                // If the current user is viewing this conversation, then do not show it as unread
                message.Unread = (message.ConversationId == _activeConversation? false : message.Unread);

                Publish<ConversationUpdatedEvent, MessageSummary>(message);
            }
            else if (conversation.ConversationSummaryType == ConversationSummaryTypeDto.MessageAnyone)
            {
                // we dont allow update messageAnyone Convo yet
            }
        }

        /// <summary>
        /// Applies the same unread rule as HandleConversationUpdated and publishes under
        /// MessageSummary, so MessageAnyone updates reach the same ConversationUpdatedEvent
        /// subscribers as patient and direct updates.
        /// </summary>
        private void HandleMessageAnyoneConversationUpdated(MessageAnyoneConversationUpdatedDto conversation)
        {
            MessageAnyoneMessageSummary message = ConversationSummaryProfile.MapMessageAnyone(conversation);
            // If the current user is viewing this conversation, then do not show it as unread
            message.Unread = (message.ConversationId == _activeConversation ? false : message.Unread);
            Publish<ConversationUpdatedEvent, MessageSummary>(message);
        }

        private void HandleAlertReceived(AlertReceived alertReceived)
        {
            // Only the alert id is forwarded; the payload shape is the nested AlertReceived class.
            Publish<AlertReceivedEvent, Guid>(alertReceived.AlertId);
        }

        private void HandleNewAlert(AlertListItemReadModelDto dto)
        {
            Publish<ReceivedNewAlertEvent, AlertMessageSummary>(ConversationSummaryProfile.Map(dto));
        }

        /// <summary>
        /// Publishes the removal first and then quits. QuitConversation clears _activeConversation
        /// when it matches, so a removed conversation stops being treated as the one being viewed.
        /// </summary>
        private void HandleRemoveConversation(Guid conversationId)
        {
            Publish<ConversationRemovedEvent, Guid>(conversationId);
            QuitConversation(conversationId);
        }

        /// <summary>
        /// Each summary type is published under its own event type. Any other type throws
        /// NotImplementedException from inside the SignalR callback.
        /// </summary>
        private void PublishConversationSummary(ConversationSummaryDto dto)
        {
            if (dto.ConversationSummaryType == ConversationSummaryTypeDto.Patient)
            {
                Publish<ReceivedNewPatientConversationEvent, PatientMessageSummary>(ConversationSummaryProfile.MapPatient(dto));
            }
            else if (dto.ConversationSummaryType == ConversationSummaryTypeDto.Direct)
            {
                var summary = ConversationSummaryProfile.MapDirect(dto);
                summary.FixTitle(_currentUser.UserId, dto.Participants);
                Publish<ReceivedNewDirectMessageEvent, DirectMessageSummary>(summary);
            }
            else if (dto.ConversationSummaryType == ConversationSummaryTypeDto.MessageAnyone)
            {
                Publish<ReceivedNewMessageAnyoneMessageEvent, MessageAnyoneMessageSummary>(ConversationSummaryProfile.MapMessageAnyone(dto));
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// All publishing funnels through here. TEvent must derive from the internal event base
        /// type and have a parameterless constructor, as the constraint requires.
        /// </summary>
        private void Publish<TEvent, TResult>(TResult resultToPublish)
            where TEvent : MelvidexInternalEvent, new()
        {
            _eventPublisher.Publish<TEvent, TResult>(resultToPublish);
        }

        /// <summary>
        /// A null current user throws, while a missing token only logs a warning and returns
        /// without connecting. The _starting flag makes a second call return early while one is in
        /// progress.
        /// </summary>
        public async Task Start()
        {
            if (_currentUser == null)
            {
                throw new Exception($"{nameof(_currentUser)} was null when trying to call Start() on SignalR hub");
            }

            if (string.IsNullOrEmpty(_currentUser.AccessToken))
            {
                _logger.LogWarning("Cannot connect to SignalR, no valid Access Token");
                return;
            }

            if (_starting == true)
            {
                // Already startng 
                return;
            }

            _starting = true;
            
            try
            {
                if (_hubConnection != null)
                {
                    // An existing connection is only replaced when it is Disconnected; it is
                    // stopped and its listeners detached before a new one is built. In any other
                    // state, such as Connected or Reconnecting, Start returns early and the
                    // finally block still clears _starting.
                    if (_hubConnection.State == ConnectionState.Disconnected)
                    {
                        _hubConnection.Stop();
                        CleanUpHubEventListeners();
                    }
                    else
                    {
                        // Already started 
                        return;
                    }
                }

                _logger.LogDebug("Starting SignalR hub...");

                // The token is sent as the "bearer_token" query parameter and captured when the
                // connection is built, so a later token change needs Reconnect to build a new
                // connection.
                Dictionary<string, string> queryString = new Dictionary<string, string>()
                {
                    { "bearer_token", _currentUser.AccessToken }
                };

                _hubConnection = new HubConnection(_currentUser.MessagingApiUrl, queryString);
                // Both proxies come from the same connection and are created before it starts,
                // because the ASP.NET SignalR client only subscribes to hubs whose proxies exist
                // at start time.
                _hubProxy = new HubProxyWrapper(_hubConnection.CreateHubProxy("ConversationHub"), _currentUser);
                _webRTCHubProxy = new HubProxyWrapper(_hubConnection.CreateHubProxy("WebRtcHub"), _currentUser);

                try
                {
                    SetUpHubEventListeners();
                    SetupProxy();
                    await _hubConnection.Start();
                    _logger.LogInfo("SignalR hub is started...");
                }
                catch (Exception ex)
                {
                    //allow retries to continue if an unexpected error occurs attempting to connect by the client
                    _logger.LogError(ex.ToString());
                    // Stop clears both proxies and the connection, so the next Start builds
                    // everything from scratch instead of returning early on a half-started
                    // connection.
                    await Stop();
                    return;
                }

                // Now attempt to start Real Time Chat Communications
                try
                {
                    // The call hub is joined only once the connection is up. A failure here tears
                    // down the whole connection, so conversation features go offline too.
                    await WebRTCJoin();
                }
                catch (System.Exception ex)
                {
                    // Do not allow retrys to continue at this point. If at the time this methods is start, allow the user to retry connection.
                  
                    _logger.LogError("WebRTCJoin() failed " + ex.ToString());
                    await Stop();
                    return;
                }
            }
            finally
            {
                _starting = false;
            }
        }

        public async Task Stop()
        {
            _logger.LogInfo("Stopping SignalR hub...");
            // Stop only logs around StopHubActivities; both Start's failure paths and external
            // callers go through it.
            await StopHubActivities();
            _logger.LogInfo("SignalR hub stopped...");
        }

        public async Task Reconnect()
        {
            // Tears down first, so Start finds no connection and builds a new one that reads the
            // current access token.
            await StopHubActivities();
            await Start();
        }

        /// <summary>
        /// The proxies are cleared first so invokes from this point see null and log instead of
        /// calling. Listeners are detached while _hubConnection still points at the old connection,
        /// and the connection is set to null whether or not Stop throws.
        /// </summary>
        private async Task StopHubActivities()
        {
            _logger.LogInfo("Stop hub activities...");

            _hubProxy = null;
            _webRTCHubProxy = null;

            CleanUpHubEventListeners();
            _logger.LogDebug("SignalR proxy listeners have been cleaned up...");

            try
            {
                _hubConnection?.Stop();
            }
            catch 
            {
                _hubConnection = null;
            }

            _hubConnection = null;
            _logger.LogDebug("SignalR hub is set to null...");
        }

        /// <summary>
        /// The previous conversation is quit in its own try block, with errors logged and
        /// swallowed, so a failed quit never prevents the join: HttpClientException is logged as a
        /// warning and anything else as an error. With no active conversation this still sends
        /// "Quit" with Guid.Empty when the proxy exists.
        /// </summary>
        public async Task JoinConversation(Guid conversationId)
        {
            try
            {
                await QuitConversation(_activeConversation);
            }
            catch (HttpClientException ex)
            {
                _logger.LogWarning($"Warning: Failed to quit conversation in {nameof(JoinConversation)}. " + ex.ToString()); 
            }
            catch (Exception ex)
            {
                _logger.LogError($"Error: Failed to quit conversation in {nameof(JoinConversation)}. " + ex.ToString()); 
            }

            // Quit the current conversation first in case it is still set.
            // Do not try and quit the current conversation while joining the new one because we /risk throwing the exception and not joining it

            try
            {
                if (_hubProxy != null)
                {
                    await _hubProxy.Invoke("join", conversationId);
                    // The active id is updated only after the server invoke succeeds; if the join
                    // fails it stays Guid.Empty, since the quit above has already cleared it.
                    _activeConversation = conversationId;
                    _logger.LogInfo($"Conversation joined. ConversationId: {conversationId}");
                }
                else
                {
                    _logger.LogError($"{nameof(JoinConversation)}() Guid: " + conversationId.ToString() + " failed. _hubProxy was null");
                }
            }
            catch (Exception ex)
            {
                _logger.LogFatal("Failed to join conversation " + conversationId.ToString(), ex);
            }
        }

        /// <summary>
        /// A null connection reports Disconnected; otherwise the library state is converted through
        /// ConnectionStateConverter.
        /// </summary>
        public HubConnectionStatus ConnectionStatus
        {
            get
            {
                if (_hubConnection != null)
                {
                    return ConnectionStateConverter.Convert(_hubConnection.State);
                }
                else
                {
                    return HubConnectionStatus.Disconnected;
                }
            }
        }

        public bool IsOnline
        {
            get
            {
                // Only Connected counts as online, so connecting and reconnecting states report
                // false.
                return ConnectionStatus == HubConnectionStatus.Connected;
            }
        }
        
        /// <summary>
        /// The local active id is cleared before the server call, so even when the invoke fails the
        /// hub stops suppressing unread flags for that conversation. Quitting an id other than the
        /// active one leaves the active id unchanged.
        /// </summary>
        public async Task QuitConversation(Guid conversationId)
        {
            if (_activeConversation == conversationId)
            {
                _activeConversation = Guid.Empty;
            }

            if (_hubProxy != null)
            {
                try
                {
                    await _hubProxy.Invoke("Quit", conversationId);
                    _logger.LogInfo($"Conversation quit. ConversationId: {conversationId}");
                }
                catch (InvalidOperationException ex)
                {
                    // The disconnect-before-result message is matched by its exact text and not
                    // logged, as it occurs when the connection drops during the invoke; any other
                    // InvalidOperationException is logged as an error.
                    if (ex.Message != "Connection was disconnected before invocation result was received.") // This .NET message is hardcoded. We use this exception message trap here 
                    {
                        // Cannot complete the Quit call because the underlying hub connection is no available or we are in the process of reconnecting.
                        _logger.LogError($"Error quitting a conversation. ConversationId: {conversationId}. Exception:{ex}");
                    }
                }
                catch (Exception ex)
                {
                    // Cannot complete the Quit call because the underlying hub connection is no available or we are in the process of reconnecting.
                    _logger.LogError($"Error quitting a conversation. ConversationId: {conversationId}. Exception:{ex}");
                    
                }
            }
        }

        /// <summary>
        /// The same incoming message is published twice under ReceivedNewConversationMessageEvent,
        /// once mapped as a patient message and once as a direct message, leaving subscribers to
        /// pick the type they handle. Receipt is then confirmed using the message's own
        /// conversation and message ids rather than the conversationId argument.
        /// </summary>
        private void HandleNewConversationMessage(Guid conversationId, ConversationItemDto.Message message)
        {
            _logger.LogInfo($"Received a new conversation message. ConversationId: {conversationId}");
            _logger.LogDebug($"Received a new conversation message. ConversationId: {conversationId} Messagse: {message.Content}");
            Publish<ReceivedNewConversationMessageEvent, PatientMessage>(ConversationProfile.MapPatient(message));
            Publish<ReceivedNewConversationMessageEvent, DirectMessage>(ConversationProfile.MapDirect(message));
            _hubProxy.Invoke("confirmReceipt", message.ConversationId, message.MessageId);
        }

        /// <summary>
        /// MessageAnyone messages are mapped and published once, and no receipt confirmation is
        /// sent for them.
        /// </summary>
        private void HandleNewMessageAnyoneConversationMessage(MessageAnyoneConversationItemDto message)
        {
            _logger.LogInfo($"Received a new conversation message. ConversationId: {message.ConversationId}");
            _logger.LogDebug($"Received a new conversation message. ConversationId: {message.ConversationId} Messagse: {message.Content}");
            Publish<ReceivedMessageAnyoneConversationMessageEvent, MessageAnyoneMessage>(ConversationProfile.MapMessageAnyone(message));
        }

        private void HandleNewConversationEvent(Guid conversationId, ConversationItemDto.Event eventMessage)
        {
            _logger.LogInfo($"Received a new conversation message. ConversationId: {conversationId}");
            _logger.LogDebug($"Received a new conversation message. ConversationId: {conversationId} Event: {eventMessage.Content}");
            // Conversation events are mapped once and published without a receipt confirmation.
            Publish<ReceivedNewConversationEventEvent, ConversationEvent>(ConversationProfile.Map(eventMessage));
        }

        private void HandleReceiveSignal(string callingUser, string data)
        {
            // Wraps the calling user and the raw signal payload unchanged into a single event
            // argument.
            Publish<WebRTCReceiveSignalEvent, WebRTCReceiveSignalEventInfo>(new WebRTCReceiveSignalEventInfo(callingUser, data));
        }

        private void HandleCallEnded(string connectionId, string reasonText, CallDeclineReason reason)
        {
            // The static incoming-call flag is cleared before publishing, so subscribers handling
            // the event already see no incoming call in progress.
            WebRTCCallViewModel.IsCallIncomingStillInProgress = false;
            Publish<CallEndedEvent, CallEndedEventInfo>(new CallEndedEventInfo(connectionId, reasonText, reason));
        }

        private void HandleCallAccepted(UserInCall acceptingUser)
        {
            Publish<CallAcceptedEvent, UserInCall>(acceptingUser);
        }

        private void HandleCallDeclined(string decliningConnectionId, string reasonText, CallDeclineReason reason)
        {
            // Clears the same static flag as HandleCallEnded before publishing the decline.
            WebRTCCallViewModel.IsCallIncomingStillInProgress = false;
            Publish<CallDeclinedEvent, CallDeclinedEventInfo>(new CallDeclinedEventInfo(decliningConnectionId, reasonText, reason));
        }

        private void HandleParticipantConfigurationChanged(UserInCall callingUser)
        {
            Publish<ParticipantConfigurationChangedEvent, UserInCall>(callingUser);
        }

        private void HandleIncomingCall(UserInCall callingUser)
        {
            Publish<IncomingCallEvent, UserInCall>(callingUser);
        }
        
        private void HandleDeviceTokenExpirationEvent(UserInCall callingUser)
        {
            // Publishes the user as an IncomingCallEvent, the same event HandleIncomingCall
            // raises.
            Publish<IncomingCallEvent, UserInCall>(callingUser);
        }

        /// <summary>
        /// Sends "join" with no arguments to the call hub. A null proxy only logs a warning and
        /// returns normally, so Start does not treat it as a failure.
        /// </summary>
        private async Task WebRTCJoin()
        {
            if (_webRTCHubProxy != null)
            {
                _logger.LogDebug("WebRTCJoin()");
                await _webRTCHubProxy.Invoke("join");
            }
            else
            {
                _logger.LogWarning("WebRTCJoin() failed because _webRTCHubProxy == null");
            }
        }

        /// <summary>
        /// Exceptions from the invoke propagate to the caller, unlike HangUp, which catches them.
        /// </summary>
        public async Task CallUser(System.Guid userId, bool isVoiceOnly)
        {
            if (_webRTCHubProxy != null)
            {
                _logger.LogDebug($"CallUser() {userId} {isVoiceOnly}");
                await _webRTCHubProxy.Invoke("callUser", userId, isVoiceOnly);
            }
            else
            {
                _logger.LogWarning("CallUser() failed because _webRTCHubProxy == null");
            }
        }

        /// <summary>
        /// Sends the caller's accept or decline together with the other user's id; invoke errors
        /// propagate to the caller.
        /// </summary>
        public async Task AnswerCall(bool accept, Guid userId)
        {
            if (_webRTCHubProxy != null)
            {
                _logger.LogDebug($"AnswerCall() accept:{accept} userId:{userId}");
                await _webRTCHubProxy.Invoke("answerCall", accept, userId);
            }
            else
            {
                _logger.LogWarning("AnswerCall() failed because _webRTCHubProxy == null");
            }
        }

        /// <summary>
        /// Invoke errors are caught and logged, so ending a call never throws to the caller even
        /// when the connection is gone.
        /// </summary>
        public async Task HangUp()
        {
            if (_webRTCHubProxy != null)
            {
                _logger.LogDebug($"HangUp()");
                try
                {
                    await _webRTCHubProxy.Invoke("hangUp");
                }
                catch (Exception ex)
                {
                    _logger.LogError($"Invoke(\"hangup\") failed." + ex.ToString());
                }
            }
            else
            {
                _logger.LogWarning("HangUp() failed because _webRTCHubProxy == null");
            }
        }

        /// <summary>
        /// The flags are inverted before sending, so the server receives enabled states: audioMuted
        /// true and videoMuted false are sent as false and true.
        /// </summary>
        public async Task SetConfiguration(bool audioMuted, bool videoMuted)
        {
            if (_webRTCHubProxy != null)
            {
                _logger.LogDebug($"SetConfiguration()");
                await _webRTCHubProxy.Invoke("setConfiguration", !audioMuted, !videoMuted);
            }
            else
            {
                _logger.LogWarning("SetConfiguration() failed because _webRTCHubProxy == null");
            }
        }

        /// <summary>
        /// The full signal text is written to the debug log before it is sent to the given
        /// connection id.
        /// </summary>
        public async Task SendWebRTCSignal(string signal, string connectionId)
        {
            if (_webRTCHubProxy != null)
            {
                _logger.LogDebug($"SendWebRTCSignal() signal:{signal} connectionId:{connectionId}");
                await _webRTCHubProxy.Invoke("sendSignal", signal, connectionId);
            }
            else
            {
                _logger.LogWarning("SendWebRTCSignal() failed because _webRTCHubProxy == null");
            }
        }

        /// <summary>
        /// Every error, including a failed invoke, is caught and logged as fatal, so typing
        /// notifications never throw to the caller.
        /// </summary>
        public async Task UserTyping(string conversationId)
        {
            try
            {
                if (_hubProxy != null)
                {
                    await _hubProxy.Invoke("startedTyping", conversationId);
                    _logger.LogInfo($"User typing. User Id: {conversationId}");
                }
                else
                {
                    _logger.LogError("User typing. User Id: " + conversationId + " failed. _hubProxy was null");
                }
            }
            catch (Exception ex)
            {
                _logger.LogFatal("User typing. User Id: " + conversationId, ex);
            }
        }

        /// <summary>
        /// Mirrors UserTyping with "stoppedTyping", and errors are likewise logged and swallowed.
        /// </summary>
        public async Task UserStoppedTyping(string conversationId)
        {
            try
            {
                if (_hubProxy != null)
                {
                    await _hubProxy.Invoke("stoppedTyping", conversationId);
                    _logger.LogInfo($"User typing stopped. User Id: {conversationId}");
                }
                else
                {
                    _logger.LogError("User typing stopped. User Id: " + conversationId + " failed. _hubProxy was null");
                }
            }
            catch (Exception ex)
            {
                _logger.LogFatal("User typing stopped. User Id: " + conversationId, ex);
            }
        }

        /// <summary>
        /// Payload shape the "alertReceived" handler deserializes into; only AlertId is read.
        /// </summary>
        class AlertReceived
        {
            public Guid AlertId { get; set; }
        }
    }
}
