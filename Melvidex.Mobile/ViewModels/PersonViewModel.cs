/*
 * Shows one staff member's profile and lets the viewer start a message or a call to them. Setup
 * stores the user id and starts GetData. GetData fetches the profile through the user directory
 * service and copies it into change-notifying properties, formatting last activity, the
 * do-not-disturb line and the tag, team and role lists for display. The avatar image source is
 * rebuilt from the user id whenever that id changes. The tap commands route to the navigation
 * service; the call commands show a notice instead when the profile marks the user as web-only.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Directory;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Services;
using Xamarin.Forms;
using Melvidex.Mobile.Constants;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;
using Melvidex.Mobile.Models.Commands;

namespace Melvidex.Mobile.ViewModels
{
    public class PersonViewModel : MelvidexBaseViewModel
    {
        /// <summary>
        /// Resolved from the Xamarin.Forms dependency service on every access rather than stored.
        /// CurrentUser goes through it to read the viewer's time zone for the DND text.
        /// </summary>
        IContainer MelvidexContainer => DependencyService.Get<IContainer>();
        ICurrentUser CurrentUser => MelvidexContainer.Resolve<ICurrentUser>();

        private IUserDirectoryService _userDirectoryService;
        private INavigationService _navigationService;
        private IConversationService _conversationService;
        private ILogService _logger;
        private IUrlService _urlService;

        /// <summary>
        /// Guards OpenComposeMessage against opening the compose page twice.
        /// </summary>
        bool _composeClicked = false;

        private string _name;
        public string Name
        {
            get => _name; set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        private bool _canCommunicate;
        public bool CanCommunicate
        {
            get => _canCommunicate; set
            {
                _canCommunicate = value;
                RaisePropertyChanged(nameof(CanCommunicate));
            }
        }


        private Guid _userId;
        public Guid UserId
        {
            get => _userId; set
            {
                _userId = value;
                RaisePropertyChanged(nameof(UserId));
                // GravatarUri is computed from UserId, so a new id must also announce that
                // property for the image binding to refresh.
                RaisePropertyChanged(GravatarUriPropertyName);
            }
        }


        const string GravatarUriPropertyName = "GravatarUri";
        public UriImageSource GravatarUri
        {
            get
            {
                // Guid.Empty means no user has been set yet, so no image source is built for it.
                if (UserId == Guid.Empty)
                {
                    return null;
                }

                // The avatar is requested at 60 device-independent units converted to pixels, so a
                // denser screen asks for a larger image.
                var uri = UrlService.GetUserAvatar(UserId, DependencyService.Get<IPlatformService>().ConvertDPToPixels(60));
                // Cached images are reused for 30 seconds before a fresh copy is fetched.
                var previewUri = new UriImageSource()
                {
                    Uri = new Uri(uri),
                    CachingEnabled = true,
                    CacheValidity = TimeSpan.FromSeconds(30),
                };

                return previewUri;
            }
        }

        private string _title;
        public string Title
        {
            get => _title; set
            {
                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        private string _email;
        public string Email
        {
            get => _email; set
            {
                _email = value;
                RaisePropertyChanged(nameof(Email));
            }
        }

        private string _phone;
        public string Phone
        {
            get => _phone; set
            {
                _phone = value;
                RaisePropertyChanged(nameof(Phone));
            }
        }

        private string _officePhone;
        public string OfficePhone
        {
            get => _officePhone; set
            {
                _officePhone = value;
                RaisePropertyChanged(nameof(OfficePhone));
            }
        }

        private string _lastSeen;
        public string LastSeen
        {
            get => _lastSeen; set
            {
                _lastSeen = value;
                RaisePropertyChanged(nameof(LastSeen));
            }
        }

        private string _securityGroups;
        public string SecurityGroups
        {
            get => _securityGroups; set
            {
                _securityGroups = value;
                RaisePropertyChanged(nameof(SecurityGroups));
            }
        }

        private string _tags;
        public string Tags
        {
            get => _tags; set
            {
                _tags = value;
                RaisePropertyChanged(nameof(Tags));
            }
        }

        private string _teams;
        public string Teams
        {
            get => _teams; set
            {
                _teams = value;
                RaisePropertyChanged(nameof(Teams));
            }
        }

        private string _roles;
        public string Roles
        {
            get => _roles; set
            {
                _roles = value;
                RaisePropertyChanged(nameof(Roles));
            }
        }

        bool dnd;
        public bool DND
        {
            get => dnd;
            set
            {
                dnd = value;
                RaisePropertyChanged(nameof(DND));
            }
        }

        /// <summary>
        /// Plain property with no change notification. Its value reaches the screen only through
        /// DNDText, which GetData rebuilds after setting it.
        /// </summary>
        public DateTime? DNDEndDate { get; set; }

        /// <summary>
        /// Copied from the profile in GetData and checked by both call commands before a call
        /// starts.
        /// </summary>
        private bool isUserWebOnly;
        FormattedString dndText;
        public FormattedString DNDText
        {
            get => dndText;
            set
            {
                dndText = value;
                RaisePropertyChanged(nameof(DNDText));
            }
        }

        private readonly ICommand _tapDMCommand;
        /// <summary>
        /// Tapping opens the compose message page addressed to UserId.
        /// </summary>
        public ICommand TapDMCommand => _tapDMCommand;
        private readonly ICommand _tapVoiceCallCommand;
        public ICommand TapVoiceCallCommand => _tapVoiceCallCommand;
        private readonly ICommand _tapVideoCallCommand;

        public ICommand TapVideoCallCommand => _tapVideoCallCommand;

        public PersonViewModel(
            IUserDirectoryService userDirectoryService,
            INavigationService navigationService,
            IConversationService conversationService,
            ILogService logger,
            IUrlService urlService
            )
        {
            _urlService = urlService;
            _userDirectoryService = userDirectoryService;
            _navigationService = navigationService;
            _conversationService = conversationService;
            _logger = logger;

            _tapDMCommand = new Command(OnDMTapped);
            _tapVoiceCallCommand = new Command(OnVoiceCallTapped);
            _tapVideoCallCommand = new Command(OnVideoCallTapped);

        }

        /// <summary>
        /// UserId is assigned before GetData runs because GetData requests the profile by that id.
        /// </summary>
        public void Setup(Guid userId)
        {
            UserId = userId;
            GetData();
        }

        public async Task GetData()
        {
            IsLoading = true;
            var data = await _userDirectoryService.GetUserProfile(UserId);
            // When the service returns null, every field keeps its earlier value and only the
            // loading flag is reset.
            if (data != null)
            {
                Name = data.Name;
                // On a messaging API version below 2, communication is always allowed. From
                // version 2 on, the profile's own flag decides. For example, version 1 gives true
                // even if the profile says false.
                CanCommunicate = _urlService.MessagingApiVersion < 2 ||  data.CanCommunicate;
                Title = data.Title;
                Email = data.Email;
                Phone = data.Phone;
                DND = data.DND;
                DNDEndDate = data.DNDEndDate;
                this.isUserWebOnly = data.IsUserWebOnly;
                // Built from the DND and DNDEndDate values assigned just above, so those
                // assignments must come first.
                DNDText = GenerateDNDText(DND, DNDEndDate);
                OfficePhone = data.OfficePhone;
                // Without a timestamp, LastSeen is not cleared and keeps any text from an earlier
                // load.
                if (data.UserLastSeenTimestamp.HasValue)
                {
                    // The format gives the full month name, a two-digit day, a four-digit year and
                    // a 12-hour clock with seconds and an AM/PM marker.
                    LastSeen = "Last activity on: " + data.UserLastSeenTimestamp.Value.ToString("MMMMM dd, yyyy hh:mm:ss tt");
                }

                // Joins tag names with a comma and a line break, so tags A and B become "A,\nB" on
                // two lines. An empty list yields an empty string.
                var tagsStringBuilder = new StringBuilder();
                for (int i = 0; i < data.Tags.Count; i++)
                {
                    var tag = data.Tags[i];
                    if (i > 0)
                    {
                        tagsStringBuilder.Append(",\n");
                    }

                    tagsStringBuilder.Append(tag.TagName);
                }

                Tags = tagsStringBuilder.ToString();

                // Teams and roles below follow the same joining rule, using each team's Name and
                // each role's RoleName.
                var teamsStringBuilder = new StringBuilder();
                for (int i = 0; i < data.UserTeams.Count; i++)
                {
                    var tag = data.UserTeams[i];
                    if (i > 0)
                    {
                        teamsStringBuilder.Append(",\n");
                    }

                    teamsStringBuilder.Append(tag.Name);
                }

                this.Teams = teamsStringBuilder.ToString();

                StringBuilder rolesStringBuilder = new StringBuilder();
                for (int i = 0; i < data.UserRoles.Count; i++)
                {
                    var tag = data.UserRoles[i];
                    if (i > 0)
                    {
                        rolesStringBuilder.Append(",\n");
                    }

                    rolesStringBuilder.Append(tag.RoleName);
                }
                Roles = rolesStringBuilder.ToString();
            }

            IsLoading = false;
        }

        /// <summary>
        /// Builds two spans: a bold "Do Not Disturb:" label and a regular-weight status, both in
        /// the dark text color. With DND off the text reads "Do Not Disturb: Off", and with DND on
        /// and no end date it reads "Do Not Disturb: On". With an end date it reads " On until "
        /// plus the date in MM/dd/yyyy h:mm tt form, followed by the viewer's time zone when one is
        /// set.
        /// </summary>
        FormattedString GenerateDNDText(bool dndValue, DateTime? dateTime)
        {
            string dndDateTime = string.Empty;

            if (dndValue)
            {
                if (dateTime.HasValue && dateTime != null)
                {
                    if (string.IsNullOrEmpty(CurrentUser.CurrentTimeZone))
                        dndDateTime = " On until " + dateTime.Value.ToString("MM/dd/yyyy h:mm tt");
                    else
                        dndDateTime = " On until " + dateTime.Value.ToString("MM/dd/yyyy h:mm tt") + " " + CurrentUser.CurrentTimeZone;
                }
                else
                {
                    dndDateTime = " On";
                }
            }
            else
            {
                dndDateTime = " Off";
            }

            var dndText = new FormattedString
            {
                Spans = {
                            new Span { Text = "Do Not Disturb:", FontSize = FontResources.PersonViewBoldFont.FontSize, FontAttributes = FontResources.PersonViewBoldFont.FontAttributes, FontFamily = FontResources.PersonViewBoldFont.FontFamily, ForegroundColor = ColorResources.DarkText},
                            new Span { Text = dndDateTime, FontSize = FontResources.PersonViewFont.FontSize, FontAttributes = FontResources.PersonViewFont.FontAttributes, FontFamily = FontResources.PersonViewFont.FontFamily, ForegroundColor = ColorResources.DarkText}
                        }
            };

            return dndText;
        }

        private void OnDMTapped(object s)
        {
            OpenComposeMessage();
        }

        private async void OpenComposeMessage()
        {
            // A second tap while the first push is still awaited returns here. The flag is cleared
            // once navigation completes.
            if (_composeClicked)
            {
                return;
            }

            _composeClicked = true;
            await _navigationService.PushComposeMessagePage(UserId);
            _composeClicked = false;
        }

        private async Task OpenDMConvo()
        {
            IsLoading = true;
            LoadingText = "Opening Conversation...";
            var command = new CreateDirectMessageConversationCommand()
            {
                Recipients = new System.Collections.Generic.List<Guid>() { UserId },
                Priority = DirectMessagePriority.Normal,
                Content = string.Empty
            };

            var creationResult = await _conversationService.CreateDirectMessageConversation(command);
            if (creationResult != null && creationResult.Data != Guid.Empty)
            {
                await _navigationService.PushDirectMessageConversationPage(creationResult.Data);
            }
            else
            {
                _logger.LogError("_conversationService.CreateDirectMessageConversation(command) returned " + (creationResult == null ? "null" : "Guid.Empty for convo id"));
            }

            IsLoading = false;
            LoadingText = "";
        }
        /// <summary>
        /// Video and voice share the same web-only check. The last argument to
        /// ShowWebRTCCallOutgoing is false here and true in the voice handler, which is the only
        /// difference between them.
        /// </summary>
        private void OnVideoCallTapped(object s)
        {
            if (this.isUserWebOnly)
            {
                // The toast shows the user's name with an unavailability notice and passes empty
                // strings for its other two arguments.
                _navigationService.ShowToast(Name + " is currently not available on a device that accepts calls.", "", "");
                return;
            }
            _navigationService.ShowWebRTCCallOutgoing(UserId, Name,false);
            
        }
        private void OnVoiceCallTapped(object s)
        {
            if (this.isUserWebOnly)
            {
                _navigationService.ShowToast(Name + " is currently not available on a device that accepts calls.", "", "");
                return;
            }
            _navigationService.ShowWebRTCCallOutgoing(UserId, Name,true);
        }

        public override void Dispose()
        {
        }
    }
}
