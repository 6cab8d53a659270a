/*
 * Lets the user choose where their messages go: to themselves only, or copied to a team member.
 * The constructor builds the option rows from the current user's MessagePreference, loads team
 * members, marks the stored delegate as selected and sets the caption and visibility.
 * SetSelectedDeliveryPreference and SetSelectedDelegatedUser change selection flags. Each changed
 * item is written back at its own index, so the ObservableCollection raises a replace notification
 * for the bound row. Save builds a MessagePreference from the selected row, sends it on a
 * background task and publishes MessagePreferencesChangedEvent. _currentSelection carries the
 * chosen option between calls, so a team-member pick applies to the option chosen last.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Models.User;

namespace Melvidex.Mobile.ViewModels
{
    public class ManageMessageDeliveryPreferenceViewModel : MelvidexBaseViewModel
    {
        private readonly ICurrentUser _currentUser;
        private readonly IUserService _userService;

        /// <summary>
        /// A team-member row: a User plus a selection flag and a do-not-disturb flag for the list.
        /// </summary>
        public class DelegatedUser : User
        {
            public bool IsSelected { get; set; }

            public bool DND { get; set; }
        }

        /// <summary>
        /// One delivery option row. DelegatedUser and DND are only given values on rows other than
        /// ToMeOnly.
        /// </summary>
        public class DeliveryPreference
        {
            public bool IsSelected { get; set; }
            public MessagePreference.ReceivingOptions Option { get; set; }
            public string Display { get; set; }
            public User DelegatedUser { get; set; }

            private bool dndEnabled;
            public bool DND
            {
                get
                {
                    return dndEnabled;
                }
                set
                {
                    dndEnabled = value;
                }
            }
        }

        /// <summary>
        /// The option chosen last. It is set by the constructor and by
        /// SetSelectedDeliveryPreference, and read when a team member is picked.
        /// </summary>
        private MessagePreference.ReceivingOptions _currentSelection;
        private readonly IEventPublisher _eventPublisher;
        
        public ManageMessageDeliveryPreferenceViewModel(ICurrentUser currentUser, IUserService userService, IEventPublisher eventPublisher)
        {
            _currentUser = currentUser;
            _userService = userService;
            _eventPublisher = eventPublisher;            

            var pref = currentUser.Preferences;            
            // Only two rows are built, ToMeOnly and Copy. If the stored option is Delegate,
            // neither row starts selected. The Copy row gets DelegatedUser only when Copy is the
            // stored option, but it takes DND from any stored delegate.
            var deliveryPrefs = new List<DeliveryPreference>
            {
                new DeliveryPreference
                {
                    Option = MessagePreference.ReceivingOptions.ToMeOnly,
                    Display = "Send all messages to me",
                    IsSelected = pref.MessagePreference.ReceivingOption == MessagePreference.ReceivingOptions.ToMeOnly,
                    DND = false
                },
                new DeliveryPreference
                {
                    Option = MessagePreference.ReceivingOptions.Copy,
                    Display = "Copy my messages",
                    IsSelected = pref.MessagePreference.ReceivingOption == MessagePreference.ReceivingOptions.Copy,
                    DelegatedUser = pref.MessagePreference.ReceivingOption == MessagePreference.ReceivingOptions.Copy ? pref.MessagePreference.DelegatedUser : null,
                    DND = pref.MessagePreference.DelegatedUser != null ? pref.MessagePreference.DelegatedUser.DND : false
                }
            };

            var copy = deliveryPrefs.Where(x => x.Option.Equals(MessagePreference.ReceivingOptions.Copy)).FirstOrDefault();            
            // If the stored delegate also appears in the team list (matched by StaffId), the team
            // member's DND replaces the value taken from the stored delegate.
            if (copy != null && copy.DelegatedUser != null && pref.TeamMembers.Where(x => x.StaffId.Equals(copy.DelegatedUser.StaffId)).FirstOrDefault() != null)
            {
                copy.DND = pref.TeamMembers.Where(x => x.StaffId.Equals(copy.DelegatedUser.StaffId)).FirstOrDefault().DND;
            }

            DeliveryPreferences = new ObservableCollection<DeliveryPreference>(deliveryPrefs);

            // Team members are mapped to DelegatedUser rows. The stored delegate is matched by
            // StaffId; if nothing matches, no member is selected.
            var users = pref.TeamMembers.Select(a => Bootstraper.ObjectMappers.Profiles.UserProfile.Map(a));
            TeamMembers = new ObservableCollection<DelegatedUser>(users);
            if (pref.MessagePreference.DelegatedUser != null)
            {
                var selected = TeamMembers.FirstOrDefault(m => m.StaffId == pref.MessagePreference.DelegatedUser.StaffId);
                if (selected != null)
                {
                    selected.IsSelected = true;
                }
            }

            // The team list is shown for every option except ToMeOnly.
            ShowTeamMembers = pref.MessagePreference.ReceivingOption != MessagePreference.ReceivingOptions.ToMeOnly;

            SetSelectTeammemberText(pref.MessagePreference.ReceivingOption);

            _currentSelection = pref.MessagePreference.ReceivingOption;
        }

        public override void Dispose()
        {
            
        }

        /// <summary>
        /// Sets the caption from the option and from whether any team members exist. ToMeOnly falls
        /// to the default branch and clears the caption.
        /// </summary>
        private void SetSelectTeammemberText(MessagePreference.ReceivingOptions option)
        {
            switch(option)
            {
                case MessagePreference.ReceivingOptions.Copy:
                    SelectTeamMemberText = TeamMembers.Any() ? "Copy Recipient" : "No team member to copy messagess to.";
                    break;
                case MessagePreference.ReceivingOptions.Delegate:
                    SelectTeamMemberText = TeamMembers.Any() ? "Delegate Recipient" : "No team member to delegate messagess to.";
                    break;
                default:
                    SelectTeamMemberText = "";
                    break;
            }            
        }

        private string _selectTeamMemberText;
        public string SelectTeamMemberText
        {
            get
            {
                return _selectTeamMemberText;
            }
            set
            {
                _selectTeamMemberText = value;
                RaisePropertyChanged("SelectTeamMemberText");
            }
        }

        private ObservableCollection<DelegatedUser> _teamMembers;
        public ObservableCollection<DelegatedUser> TeamMembers
        {
            get
            {
                return _teamMembers;
            }
            set
            {
                _teamMembers = value;
                RaisePropertyChanged("TeamMembers");
            }
        }

        /// <summary>
        /// Reads and writes straight through to the current user's preferences; no local copy is
        /// kept.
        /// </summary>
        public bool IsDelegateStaffDisabled
        {
            get
            {
                return _currentUser.Preferences.IsDelegateStaffDisabled;
            }
            set
            {
                _currentUser.Preferences.IsDelegateStaffDisabled = value;
                RaisePropertyChanged("IsDelegateStaffDisabled");
            }
        }

        private bool _showTeamMembers;
        public bool ShowTeamMembers
        {
            get
            {
                return _showTeamMembers;
            }
            set
            {
                _showTeamMembers = value;
                RaisePropertyChanged("ShowTeamMembers");
            }
        }

        /// <summary>
        /// The order matters. First the row for _currentSelection is marked selected and the others
        /// cleared. Then the team member is selected and attached to that row. Save reads both the
        /// selected row and the selected member, so both must be in place before it runs.
        /// </summary>
        public void SetSelectedDelegatedUser(DelegatedUser item)
        {
            ManageDeliveryPreferenceSelection(_currentSelection);
            ManageTeamMemberSelection(item);
            Save();
        }

        /// <summary>
        /// For ToMeOnly, this writes a bare preference locally, selects the row, clears the
        /// delegate and DND on the other rows and saves at once. For any other option it only
        /// updates visibility, the caption and _currentSelection. That row's IsSelected is left
        /// unchanged and nothing is saved until a team member is picked.
        /// </summary>
        public void SetSelectedDeliveryPreference(DeliveryPreference delivery)
        {
            ShowTeamMembers = delivery.Option != MessagePreference.ReceivingOptions.ToMeOnly;
            SetSelectTeammemberText(delivery.Option);

            if (delivery.Option == MessagePreference.ReceivingOptions.ToMeOnly)
            {                
                _currentUser.Preferences.MessagePreference = new MessagePreference
                {
                    ReceivingOption = delivery.Option
                };

                ManageDeliveryPreferenceSelection(delivery.Option);

                // ToList takes a snapshot because the loop writes into DeliveryPreferences, and an
                // ObservableCollection throws if it is changed while being enumerated. Writing the
                // same object back at its index raises a replace notification; DeliveryPreference
                // raises no property changes of its own.
                foreach (var d in DeliveryPreferences.Where(d => d.Option != MessagePreference.ReceivingOptions.ToMeOnly).ToList())
                {
                    d.DND = false;
                    d.DelegatedUser = null;
                    var index = FindDeliveryPreferencePosition(d.Option);
                    DeliveryPreferences[index] = d;
                }

                Save();
            }

            // Switching to a different option drops the previous team-member selection, so the new
            // option starts with nobody chosen.
            if (_currentSelection != delivery.Option)
            {                
                var previouslySelectedTeamMember = TeamMembers.FirstOrDefault(a => a.IsSelected);
                if(previouslySelectedTeamMember != null)
                {
                    previouslySelectedTeamMember.IsSelected = false;
                    var index = FindTeamMemberPosition(previouslySelectedTeamMember);
                    TeamMembers[index] = previouslySelectedTeamMember;
                }
            }

            _currentSelection = delivery.Option;            
            // Raised even though the collection reference itself has not changed.
            RaisePropertyChanged("DeliveryPreferences");
        }

        /// <summary>
        /// Does nothing if no row is selected. For non-ToMeOnly options it stores the preference
        /// locally with the selected team member, which is null if none is selected. The event is
        /// published right after the task starts, not after the update finishes.
        /// </summary>
        private void Save()
        {
            var selected = DeliveryPreferences.FirstOrDefault(d => d.IsSelected);
            if (selected != null)
            {
                var messagePreference = new MessagePreference
                {
                    ReceivingOption = selected.Option
                };

                if (selected.Option != MessagePreference.ReceivingOptions.ToMeOnly)
                {
                    var t = TeamMembers.FirstOrDefault(t2 => t2.IsSelected);
                    messagePreference.DelegatedUser = t;
                    _currentUser.Preferences.MessagePreference = messagePreference;
                }

                Task.Factory.StartNew(() => _userService.UpdateMessagePreference(messagePreference));
                _eventPublisher.Publish<MessagePreferencesChangedEvent, bool>(true);
            }
        }

        /// <summary>
        /// Clears every selected row, then selects the row with the given option. If no row has
        /// that option (for example Delegate), no row ends up selected.
        /// </summary>
        private void ManageDeliveryPreferenceSelection(MessagePreference.ReceivingOptions option)
        {
            var current = DeliveryPreferences.Where(a => a.IsSelected).ToList();

            foreach (var c in current)
            {
                c.IsSelected = false;
                var index = FindDeliveryPreferencePosition(c.Option);
                DeliveryPreferences[index] = c;
            }

            var o = DeliveryPreferences.FirstOrDefault(a => a.Option == option);
            if (o != null)
            {
                o.IsSelected = true;
                var index = FindDeliveryPreferencePosition(o.Option);
                DeliveryPreferences[index] = o;
            }
        }

        /// <summary>
        /// Single selection by StaffId. The previous selection is cleared even if selectedUser is
        /// not found in the list. When the user is found, the row for _currentSelection gets that
        /// user and their DND, and every other row loses its DelegatedUser, so at most one row
        /// carries a delegate.
        /// </summary>
        private void ManageTeamMemberSelection(DelegatedUser selectedUser)
        {
            var previouslySelectedTeamMember = TeamMembers.FirstOrDefault(a => a.IsSelected);
            if (previouslySelectedTeamMember != null)
            {
                previouslySelectedTeamMember.IsSelected = false;
                var index = FindTeamMemberPosition(previouslySelectedTeamMember);
                TeamMembers[index] = previouslySelectedTeamMember;
            }

            var teamMember = TeamMembers.FirstOrDefault(a => a.StaffId == selectedUser.StaffId);

            if (teamMember != null)
            {
                teamMember.IsSelected = true;
                var posTeam = FindTeamMemberPosition(teamMember);
                TeamMembers[posTeam] = teamMember;

                var o = DeliveryPreferences.FirstOrDefault(d => d.Option == _currentSelection);
                var posDelivery = 0;
                if (o != null)
                {
                    o.DelegatedUser = selectedUser;
                    o.DND = selectedUser.DND;
                    posDelivery = FindDeliveryPreferencePosition(o.Option);
                    DeliveryPreferences[posDelivery] = o;
                }

                foreach (var d in DeliveryPreferences.Where(d => d.Option != _currentSelection).ToList())
                {
                    d.DelegatedUser = null;
                    posDelivery = FindDeliveryPreferencePosition(d.Option);
                    DeliveryPreferences[posDelivery] = d;
                }
            }            
        }

        /// <summary>
        /// Linear scan for the row's index; with [ToMeOnly, Copy], Copy gives 1. A missing option
        /// returns Count, which is not a valid index, so callers only pass options taken from
        /// existing rows.
        /// </summary>
        private int FindDeliveryPreferencePosition(MessagePreference.ReceivingOptions option)
        {
            var index = 0;
            foreach (var a in DeliveryPreferences)
            {
                if (a.Option == option)
                {
                    break;
                }
                index++;
            }

            return index;
        }

        /// <summary>
        /// Same scan as above, matching by StaffId; a missing member returns Count.
        /// </summary>
        private int FindTeamMemberPosition(DelegatedUser user)
        {
            var index = 0;
            foreach (var a in TeamMembers)
            {
                if (a.StaffId == user.StaffId)
                {
                    break;
                }
                index++;
            }

            return index;
        }

        /// <summary>
        /// Replaced only in the constructor. After that, rows are swapped in place by index.
        /// </summary>
        private ObservableCollection<DeliveryPreference> _deliveryPreference;
        public ObservableCollection<DeliveryPreference> DeliveryPreferences
        {
            get
            {
                return _deliveryPreference;
            }
            set
            {
                _deliveryPreference = value;
                RaisePropertyChanged("DeliveryPreferences");
            }
        }        
    }
}
