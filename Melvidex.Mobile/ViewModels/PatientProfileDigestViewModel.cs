/*
 * Builds a patient's message digest and filters it for display. GetData fetches the patient's
 * conversations and messages together and flattens them into one cell list, with a header, that
 * conversation's messages and then a spacer for each conversation. That list is stored as the full
 * set of items. RefreshDigestMessages derives FilteredDigestItems from the full list using the
 * current filter, which UpdateFilter replaces. A section stays only when its header title or at
 * least one of its messages matches the filter. Dispose removes any event subscriptions held under
 * this instance.
 */
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.PatientCensus;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts.Api;

namespace Melvidex.Mobile.ViewModels
{
    public class PatientProfileDigestViewModel : MelvidexBaseViewModel, IViewModelGetData
    {
        public static string FilteredDigestItemsPropertyName = "FilteredDigestItems";

        /// <summary>
        /// Complete, unfiltered cell list rebuilt by GetData; each filter pass reads from it and
        /// never changes it.
        /// </summary>
        private ObservableCollection<DigestCellViewModel> _allDigestItems = new ObservableCollection<DigestCellViewModel>();
        private ObservableCollection<DigestCellViewModel> _filteredDigestItems = new ObservableCollection<DigestCellViewModel>();
        /// <summary>
        /// Starts empty, so a refresh before any UpdateFilter matches every header with a non-empty
        /// title and shows each such section's non-collapsed cells.
        /// </summary>
        private string _currentDigestFilter = "";

        private readonly IPatientCensusService _patientCensusService;
        private readonly Contracts.ICurrentUser _currentUser;
        private readonly Contracts.ILogService _logger;
        private readonly Contracts.IEventSubscriber _eventSubscriber;
        private readonly Contracts.INavigationService _navigationService;
        private readonly Contracts.IDialogService _dialogService;
        private readonly Guid _patientId;

        public ObservableCollection<DigestCellViewModel> FilteredDigestItems
        {
            get
            {
                return _filteredDigestItems;
            }

            set
            {
                // Replacing the collection raises the change notification so bound views pick up
                // the new instance.
                _filteredDigestItems = value;
                RaisePropertyChanged(FilteredDigestItemsPropertyName);
            }
        }

        public bool HasPatientMessagingLicense
        {
            // False when no current user was supplied.
            get { return _currentUser != null && _currentUser.HasLicense(Models.Enum.LicenseType.PatientMessaging);  }
        }

        public PatientProfileDigestViewModel(IPatientCensusService patientCensusService,
            Contracts.ICurrentUser currentUser,
            Contracts.ILogService logger,
            Contracts.IEventSubscriber eventSubscriber,
            Contracts.INavigationService navigationService,
            Contracts.IDialogService dialogService,
            Guid patientId)
        {
            _patientCensusService = patientCensusService;
            _currentUser = currentUser;
            _logger = logger;
            _eventSubscriber = eventSubscriber;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _patientId = patientId;

            // GetData is started without being awaited, so construction returns while loading
            // continues and IsLoading reports progress.
            Subscribe();
            GetData();
        }

        public async Task GetData()
        {
            IsLoading = true;

            // Both requests run concurrently; Task.WhenAll waits for both, so reading Result
            // afterwards does not block.
            var digestInfoTask = _patientCensusService.GetPatientDigestInfo(_patientId);
            var messageTask = _patientCensusService.GetPatientDigest(_patientId);
            await Task.WhenAll(digestInfoTask, messageTask);

            var digestInfo = digestInfoTask.Result;
            var messages = messageTask.Result;

            // If either response is null, nothing is built; the user is shown a message and the
            // page is popped when they dismiss it.
            if (digestInfo == null || messages == null)
            {
                _dialogService.ShowMessage(null, "Failed to load patients digest. Contact support.", "Ok", () =>
                {
                    _navigationService.PopPageAsync(true);
                });

                IsLoading = false;
                return;
            }

            var allDigestItems = new ObservableCollection<DigestCellViewModel>();

            //Match the messages with the right conversation
            var messagesByConversation = messages.GroupBy(msg => msg.ConversationId, msg => msg);
            // Sections follow the order of digestInfo.Conversations; a conversation with no
            // messages in the grouped set gets no cells at all, not even a header.
            foreach (var digestConvo in digestInfo.Conversations)
            {
                var digestHeaderCell = new HeaderDigestCellViewModel()
                {
                   Conversation = digestConvo
                };

                var matchingMessageGroup = messagesByConversation.FirstOrDefault(a => a.Key == digestConvo.ConversationId);

                if (matchingMessageGroup != null)
                {
                    allDigestItems.Add(digestHeaderCell);

                    // Messages in each group are added in reverse of the order the service
                    // returned them.
                    foreach (var message in matchingMessageGroup.Reverse())
                    {
                        var digestMessageCell = new MessageDigestCellViewModel(digestHeaderCell)
                        {
                            Message = message
                        };

                        // Copies the conversation's type onto each fetched message model.
                        digestMessageCell.Message.ConversationType = digestConvo.ConversationType;

                        allDigestItems.Add(digestMessageCell);
                    }

                    allDigestItems.Add(new SpacerDigestCellViewModel(digestHeaderCell));
                }
            }

            // The list is swapped in whole, only once it is complete, and then filtered.
            _allDigestItems = allDigestItems;

            RefreshDigestMessages();

            IsLoading = false;
        }

        public void UpdateFilter(string digestFilter)
        {
            // digestFilter must not be null; it is lower-cased here and compared against
            // lower-cased cell text in FilterCell, so matching ignores case.
            _currentDigestFilter = digestFilter.ToLowerInvariant();
            RefreshDigestMessages();
        }

        public void RefreshDigestMessages()
        {
            string lowerCaseFilter = _currentDigestFilter.ToLower();

            if (_allDigestItems != null)
            {
                ObservableCollection<DigestCellViewModel> newFiltered = new ObservableCollection<DigestCellViewModel>();

                // Per-section state: isHeaderGood means the header title matched, so the rest of
                // the section is kept; hadMessagesOrCollapse records whether anything in the
                // section counted; assignedHeader and assignedSpacer are what to take out if it
                // stays false.
                bool isHeaderGood = false;

                HeaderDigestCellViewModel assignedHeader = null;
                SpacerDigestCellViewModel assignedSpacer = null;

                bool hadMessagesOrCollapse = false;

                //Filter in place
                foreach (var item in _allDigestItems)
                {
                    // Branch order matters: with an empty filter a collapsed cell is caught by the
                    // second test before isHeaderGood, so it keeps its section alive but is never
                    // shown; with a non-empty filter collapsed cells can still count as hits but
                    // are skipped at each add.
                    if (item.IsHeader)
                    {
                        // A new header closes the previous section, so that section is settled
                        // before the state is reset; this header is added tentatively and removed
                        // later if its section yields nothing.
                        RemoveHeaderIfNoMessages(newFiltered, assignedHeader, assignedSpacer, hadMessagesOrCollapse);

                        //Clear some variables for the next section
                        isHeaderGood = false;
                        hadMessagesOrCollapse = false;
                        assignedHeader = null;
                        assignedSpacer = null;

                        assignedHeader = item as HeaderDigestCellViewModel;
                        newFiltered.Add(item);

                        // Example with filter "bp": header "Cardiology" fails, a message reading
                        // "BP stable" passes and is added, "Lab ok" is dropped, and the spacer is
                        // added. The result is header, one message, spacer; had neither message
                        // matched, header and spacer would be removed at the next header or after
                        // the loop.
                        if (FilterCell(item, lowerCaseFilter))
                        {
                            isHeaderGood = true;
                            hadMessagesOrCollapse = true;
                        }
                    }
                    else if (item.IsCollapsed && string.IsNullOrEmpty(lowerCaseFilter))
                    {
                        //by default hide these.
                        hadMessagesOrCollapse = true;
                    }
                    else if (isHeaderGood)
                    {
                        // The header matched, so every later cell in the section counts, including
                        // the spacer, which is why the spacer is not recorded for removal here.
                        hadMessagesOrCollapse = true;

                        //ok, nothing to worry about.
                        if (!item.IsCollapsed)
                        {
                            //spacer or message
                            newFiltered.Add(item);
                        }
                    }
                    else if (item is MessageDigestCellViewModel)
                    {
                        //We definitely have a message here, but maybe the header is not good?
                        if (FilterCell(item, lowerCaseFilter))
                        {
                            //Good, the message
                            hadMessagesOrCollapse = true;
                            if (!item.IsCollapsed)
                            {
                                newFiltered.Add(item);
                            }
                        }
                    }
                    else if (item is SpacerDigestCellViewModel)
                    {
                        // A spacer in a section whose header did not match is added and remembered
                        // so it can be removed with the header if no message matched.
                        if (!item.IsCollapsed)
                        {
                            assignedSpacer = item as SpacerDigestCellViewModel;
                            newFiltered.Add(item);
                        }
                    }
                }

                //Clean up the very last one
                RemoveHeaderIfNoMessages(newFiltered, assignedHeader, assignedSpacer, hadMessagesOrCollapse);

                //Clean up vars
                assignedHeader = null;
                assignedSpacer = null;
                
                // The field is set directly and the notification raised by hand, to the same
                // effect as the property setter.
                _filteredDigestItems = newFiltered;
                RaisePropertyChanged(FilteredDigestItemsPropertyName);
            }
        }

        /// <summary>
        /// Removes the first instance equal to the section's header, then its spacer; a null
        /// header, as before the first section, leaves the list unchanged.
        /// </summary>
        private static void RemoveHeaderIfNoMessages(ObservableCollection<DigestCellViewModel> list, HeaderDigestCellViewModel currentHeader,
            SpacerDigestCellViewModel currentSpacer, bool hadMessagesOrCollapsed)
        {
            if (currentHeader != null && !hadMessagesOrCollapsed)
            {
                //We didn't hit any added item, remove the header and spacer that were added previously
                list.Remove(currentHeader);

                if (currentSpacer != null)
                {
                    list.Remove(currentSpacer);
                }
            }
        }

        /// <summary>
        /// Header cells match on Title, message cells on SenderName or MessageContent, each by
        /// substring of the lower-cased text; null or empty text never matches, and any other cell
        /// type returns false.
        /// </summary>
        private bool FilterCell(DigestCellViewModel cellVM, string lowerCaseFilter)
        {
            if (cellVM is HeaderDigestCellViewModel)
            {
                var currentHeader = (HeaderDigestCellViewModel)cellVM;

                return !string.IsNullOrEmpty(currentHeader.Title) && currentHeader.Title.ToLowerInvariant().Contains(lowerCaseFilter);
            }
            else if (cellVM is MessageDigestCellViewModel)
            {
                var currentMessage = (MessageDigestCellViewModel)cellVM;

                return (!string.IsNullOrEmpty(currentMessage.Message.SenderName) && currentMessage.Message.SenderName.ToLowerInvariant().Contains(lowerCaseFilter)) ||
                       (!string.IsNullOrEmpty(currentMessage.Message.MessageContent) && currentMessage.Message.MessageContent.ToLowerInvariant().Contains(lowerCaseFilter));
            }

            return false;
        }

        private void Subscribe()
        {
        }

        private void SubscribesTo<TEvent, TResult>(System.Action<TResult> action) where TEvent : Models.Events.MelvidexInternalEvent, new()
        {
            // Registers the handler with this instance as the subscriber, the same key Dispose
            // later passes to Unsubscribe.
            _eventSubscriber.SubscribesTo<TEvent, TResult>(this, action);
        }

        public override void Dispose()
        {
            if (_eventSubscriber != null)
            {
                // Unsubscribing with this instance removes handlers added through SubscribesTo.
                _eventSubscriber.Unsubscribe(this);
            }
        }
    }
}
