/*
 * Runs a multi-page setup wizard: first page, terms acceptance, role choice, tag and team choice,
 * contact details, then a last page. The constructor builds the commands and starts Init. Init
 * loads roles and tag categories in parallel, pre-caches an empty-filter search for each tag
 * section, then pre-selects the user's existing roles, tags and teams as required entries. Page
 * commands map a fixed page through GetNextPage or GetPreviousPage and raise an event for the view
 * to move. Searches are cached by lowercased filter text, filled by the Get...FromWeb methods and
 * read by the Try... methods. The last-page command saves everything and leaves the wizard on
 * success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using System.Windows.Input;
using Xamarin.Forms;
using Melvidex.Mobile.Models;
using System.Net;
using System.Threading.Tasks;
using Melvidex.Mobile.Views.CustomRenderers;
using System.Collections.ObjectModel;
using Melvidex.Mobile.Models.Wizard;
using Melvidex.Mobile.Helpers;
using Melvidex.Mobile.Models.Directory;
using Melvidex.Mobile.Models.User;

namespace Melvidex.Mobile.ViewModels
{
    public class WizardViewModel : MelvidexBaseViewModel
    {
        #region Page Switching
        /// <summary>
        /// Set by both Invoke methods before their event fires, so bindings already see the target
        /// page when handlers run.
        /// </summary>
        private WizardPageType _currentWizardPageType;

        public event EventHandler<WizardPageEventArgs> GoNextPage;
        /// <summary>
        /// Stores the target page, then raises GoNextPage with it; with no subscriber only the
        /// property changes.
        /// </summary>
        void InvokeGoNextPage(WizardPageType wizardPageType)
        {
            CurrentWizardPageType = wizardPageType;
            if (GoNextPage != null)
                GoNextPage(this, new WizardPageEventArgs(wizardPageType));
        }

        public event EventHandler<WizardPageEventArgs> GoPreviousPage;
        /// <summary>
        /// Same order as InvokeGoNextPage: store the page first, then raise GoPreviousPage if
        /// anyone listens.
        /// </summary>
        void InvokeGoPreviousPage(WizardPageType wizardPageType)
        {
            CurrentWizardPageType = wizardPageType;
            if (GoPreviousPage != null)
                GoPreviousPage(this, new WizardPageEventArgs(wizardPageType));
        }

        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged.
        /// </summary>
        public WizardPageType CurrentWizardPageType
        {
            get { return _currentWizardPageType; }
            set
            {
                _currentWizardPageType = value;
                RaisePropertyChanged("CurrentWizardPageType");
            }
        }
        #endregion

        #region TOS Properties
        private bool _tosAccepted;
        /// <summary>
        /// Names passed to RaisePropertyChanged for the computed getters below, which have no
        /// setters to raise their own notifications.
        /// </summary>
        public const string TOSAcceptedOpacityPropertyName = "TOSAcceptedOpacity";
        public const string TOSNotAcceptedOpacityPropertyName = "TOSNotAcceptedOpacity";
        public const string AcceptedCheckImageSourcePropertyName = "AcceptedCheckImageSource";
        public const string IsTOSNextEnabledPropertyName = "IsTOSNextEnabled";
        public const string IsTOSNextNotEnabledPropertyName = "IsTOSNextNotEnabled";

        /// <summary>
        /// Each derived TOS property is computed from _tosAccepted, so the setter raises a
        /// notification for every one of them; a property missing here would keep showing its old
        /// value in the view.
        /// </summary>
        public bool TOSAccepted
        {
            get { return _tosAccepted; }
            set
            {
                _tosAccepted = value;
                RaisePropertyChanged("TOSAccepted");
                RaisePropertyChanged(AcceptedCheckImageSourcePropertyName);
                RaisePropertyChanged(IsTOSNextEnabledPropertyName);
                RaisePropertyChanged(IsTOSNextNotEnabledPropertyName);
                RaisePropertyChanged(TOSAcceptedOpacityPropertyName);
                RaisePropertyChanged(TOSNotAcceptedOpacityPropertyName);
            }
        }

        /// <summary>
        /// The two opacities are always opposite, so the view can show exactly one of two elements:
        /// accepted true gives TOSAcceptedOpacity 1 and TOSNotAcceptedOpacity 0, false gives 0 and
        /// 1.
        /// </summary>
        public int TOSAcceptedOpacity
        {
            get { return _tosAccepted ? 1 : 0; }
        }
        public int TOSNotAcceptedOpacity
        {
            get { return _tosAccepted ? 0 : 1; }
        }
        /// <summary>
        /// Picks the image resource name from the acceptance state.
        /// </summary>
        public string AcceptedCheckImageSource
        {
            get { return _tosAccepted ? "radio_btn_selected" : "radio_btn_deselected"; }
        }

        /// <summary>
        /// Next is enabled exactly when the terms are accepted; IsTOSNextNotEnabled is its
        /// complement for bindings that need the negated value.
        /// </summary>
        public bool IsTOSNextEnabled
        {
            get { return TOSAccepted; }
        }
        public bool IsTOSNextNotEnabled
        {
            get { return !TOSAccepted; }
        }
        #endregion
        #region First Page Properties
        /// <summary>
        /// Read from the URL service on each get; no change notification is ever raised for it.
        /// </summary>
        public string CustomerIcon
        {
            get { return _urlService.CustomerLogoUrl; }
        }
        #endregion
        #region Role Properties
        /// <summary>
        /// _allRoles holds every role from the server, sorted by display name in InitRoles; _roles
        /// holds the chosen ones. _roles is not reassigned anywhere in this class, so the
        /// CollectionChanged handler attached in the constructor stays on the live collection.
        /// </summary>
        private List<RoleItemReadModel> _allRoles;
        private ObservableCollection<Role> _roles = new ObservableCollection<Role>();
        public List<RoleItemReadModel> AllRoles
        {
            get { return _allRoles; }
            set
            {
                _allRoles = value;
                RaisePropertyChanged("AllRoles");
            }
        }
        /// <summary>
        /// Computed from the collection count, which is why every role mutator raises RoleSelected
        /// and RoleNotSelected itself.
        /// </summary>
        public bool RoleSelected
        {
            get { return Roles.Count > 0; }
        }
        public bool RoleNotSelected
        {
            get { return !RoleSelected; }
        }
        const string RoleSelectedPropertyName = "RoleSelected";
        const string RoleNotSelectedPropertyName = "RoleNotSelected";


        public const string RolesViewLabelPropertyName = "RolesViewLabel";
        /// <summary>
        /// Rebuilt on every read. Aggregate needs at least one element, so the empty case only adds
        /// the grey prefix. With roles A and B the label is a light "Role(s) " span followed by a
        /// dark "A, B" span.
        /// </summary>
        public FormattedString RolesViewLabel
        {
            get
            {
                var formattedData = new FormattedString();
                if (_roles == null || !_roles.Any())
                {
                    formattedData.Spans.Add(ComposeMessageViewModel.MakeLightGreySpan("Role(s) "));
                }
                else
                {
                    var roleString = _roles.Select(a => a.DisplayName)
                        .Aggregate((current, next) => current + ", " + next);

                    formattedData.Spans.Add(ComposeMessageViewModel.MakeLightGreySpan("Role(s) "));
                    formattedData.Spans.Add(ComposeMessageViewModel.MakeDarkGreySpan(roleString));
                }
                return formattedData;
            }
        }

        public const string RolesPropertyName = "Roles";
        public ObservableCollection<Role> Roles
        {
            get
            {
                return _roles;
            }
        }

        public const string RoleTokensPropertyName = "RoleTokens";
        /// <summary>
        /// Returns a new collection copied from _roles on each read, so edits to the returned
        /// collection do not change the selected roles.
        /// </summary>
        public ObservableCollection<TokenFieldToken> RoleTokens
        {
            get
            {
                return new ObservableCollection<TokenFieldToken>(_roles);
            }
        }

        /// <summary>
        /// Roles added through this public overload are never marked required.
        /// </summary>
        public void AddRole(RoleItemReadModel roleModel)
        {
            AddRole(roleModel, false);
        }
        /// <summary>
        /// Skips a role whose Id is already selected. Roles and RoleTokens notifications come from
        /// the CollectionChanged handler, so only the computed label and flags are raised here.
        /// </summary>
        public void AddRole(Role role)
        {
            if (_roles.Any(a => a.Id == role.Id)) return;
            _roles.Add(role);
            RaisePropertyChanged(RolesViewLabelPropertyName);
            RaisePropertyChanged(RoleSelectedPropertyName);
            RaisePropertyChanged(RoleNotSelectedPropertyName);
        }
        /// <summary>
        /// Deduplicates on the wrapped RoleItemReadModel Id and wraps the model in a Role carrying
        /// isRequired; InitCurrentTeamsAndGroups passes true so roles the user already has cannot
        /// be removed later.
        /// </summary>
        protected void AddRole(RoleItemReadModel roleModel, bool isRequired)
        {
            if (_roles.Any(a => a.RoleItemReadModel.Id == roleModel.Id)) return;
            _roles.Add(new Role(roleModel, isRequired));
            RaisePropertyChanged(RolesViewLabelPropertyName);
            RaisePropertyChanged(RoleSelectedPropertyName);
            RaisePropertyChanged(RoleNotSelectedPropertyName);
        }

        /// <summary>
        /// Clear removes required roles as well; only the RemoveRole overloads protect them.
        /// </summary>
        public void ClearRoles()
        {
            _roles.Clear();
            RaisePropertyChanged(RolesViewLabelPropertyName);
            RaisePropertyChanged(RoleSelectedPropertyName);
            RaisePropertyChanged(RoleNotSelectedPropertyName);
        }

        /// <summary>
        /// Matches on RoleItemReadModel.Id. With no roles selected it logs an error; with roles
        /// present but no match it returns without doing anything.
        /// </summary>
        public void RemoveRole(Guid id)
        {
            if (_roles.Any())
            {
                var role = _roles.FirstOrDefault(a => a.RoleItemReadModel.Id == id);
                if (role != null)
                {
                    RemoveRole(role, false);
                }
            }
            else
            {
                _logger.LogError("trying to RemoveRole(Guid) for Guid " + id + " but no role found");
            }
        }
        public void RemoveRole(Role role)
        {
            RemoveRole(role, false);
        }
        /// <summary>
        /// The role must be in _roles: IndexOf yields -1 otherwise, and the index overload reads
        /// _roles at that index.
        /// </summary>
        void RemoveRole(Role role, bool canDeleteRequired)
        {
            //If user is making a wizard BACK (second page stuff), don't delete the required roles!
            var index = _roles.IndexOf(role);
            RemoveRole(index, canDeleteRequired);
        }
        public void RemoveRole(int index)
        {
            RemoveRole(index, false);
        }
        /// <summary>
        /// A required role is kept unless canDeleteRequired is set. Roles and RoleTokens are still
        /// raised then, so bound controls re-read the unchanged list and a required token removed
        /// on screen is shown again.
        /// </summary>
        void RemoveRole(int index, bool canDeleteRequired)
        {
            if (_roles[index].IsRequired && !canDeleteRequired)
            {
                RaisePropertyChanged(RolesPropertyName);
                RaisePropertyChanged(RoleTokensPropertyName);
            }
            else
            {
                _roles.RemoveAt(index);
            }
            RaisePropertyChanged(RolesViewLabelPropertyName);
            RaisePropertyChanged(RoleSelectedPropertyName);
            RaisePropertyChanged(RoleNotSelectedPropertyName);
        }
        #endregion
        #region Tags Properties

        /// <summary>
        /// Setting this rebuilds every TagCategorySection at once, so tags chosen in the old
        /// sections are dropped with them; the value must not be null because the rebuild
        /// enumerates it.
        /// </summary>
        List<TagCategoryReadModel> _tagCategories;
        public List<TagCategoryReadModel> TagCategories
        {
            get
            {
                return _tagCategories;
            }
            set
            {
                _tagCategories = value;
                CreateTagCategoriesSections();
                RaisePropertyChanged("TagCategories");
            }
        }

        List<TagCategorySection> _tagCategorySections;
        public const string TagCategorySectionsPropertyName = "TagCategorySections";
        public List<TagCategorySection> TagCategorySections
        {
            get
            {
                return _tagCategorySections;
            }
        }

        /// <summary>
        /// Search caches. Required results are keyed first by category title, then by lowercased
        /// filter; optional and team results only by lowercased filter. Nothing in this class
        /// removes entries, so each filter is fetched at most once per view model, barring
        /// failures.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<TagReadModel>>> _requiredTagsFilterResults = new Dictionary<string, Dictionary<string, List<TagReadModel>>>();
        private Dictionary<string, List<TagReadModel>> _optionalTagsFilterResults = new Dictionary<string, List<TagReadModel>>();
        private Dictionary<string, List<TeamListItemReadModel>> _teamTagsFilterResults = new Dictionary<string, List<TeamListItemReadModel>>();
        /// <summary>
        /// Only required categories get their own section, in SortOrder order; two fixed sections
        /// are appended after them, one for additional groups and one for teams. Example: required
        /// B (order 2), required A (order 1) and optional C give sections A, B, "Additional
        /// Groups", "Are you on a team?".
        /// </summary>
        void CreateTagCategoriesSections()
        {
            var builtCategorySections = _tagCategories
                .OrderBy(a => a.SortOrder)
                .Where(a => a.Required) //only required
                .Select(a => new TagCategorySection(this, a)).ToList();

            builtCategorySections.Add(new TagCategorySection(this, "Additional Groups", false, false));
            builtCategorySections.Add(new TagCategorySection(this, "Are you on a team?", false, true));

            _tagCategorySections = builtCategorySections;

            RaisePropertyChanged(TagCategorySectionsPropertyName);
        }


        /// <summary>
        /// Starts false and changes only when ValidateTagsNextButton runs.
        /// </summary>
        bool _isTagsNextEnabled;
        public bool IsTagsNextEnabled
        {
            get { return _isTagsNextEnabled; }
            private set
            {
                _isTagsNextEnabled = value;
                RaisePropertyChanged("IsTagsNextEnabled");
                RaisePropertyChanged(IsTagsNextNotEnabledPropertyName);
            }
        }
        public bool IsTagsNextNotEnabled
        {
            get { return !_isTagsNextEnabled; }
        }
        /// <summary>
        /// Returns at the first section that blocks progress: a required section with no tags, or a
        /// team section whose HasTeam is set but has no tag. Other sections never block. Example:
        /// team section with HasTeam true and zero tags disables Next even when all required
        /// sections have tags. Needs TagCategories to have been set, since it enumerates the
        /// sections.
        /// </summary>
        public void ValidateTagsNextButton()
        {
            foreach (var tagCategorySection in _tagCategorySections)
            {
                if (tagCategorySection.IsRequired)
                {
                    if (tagCategorySection.Tags.Count == 0)
                    {
                        IsTagsNextEnabled = false;
                        return;
                    }
                }
                else
                {
                    if (tagCategorySection.IsTeam)
                    {
                        if (tagCategorySection.HasTeam)
                        {
                            if (tagCategorySection.Tags.Count == 0)
                            {
                                IsTagsNextEnabled = false;
                                return;
                            }
                        }
                    }
                }
            }
            IsTagsNextEnabled = true;
        }

        public const string IsTagsNextNotEnabledPropertyName = "IsTagsNextNotEnabled";

        /// <summary>
        /// Converts the team tag into a TagReadModel and adds it to each section whose Title equals
        /// the tag's category, taking Required from that section; with no matching title nothing is
        /// added.
        /// </summary>
        public void AddTeamTag(TeamTagReadModel tagModel)
        {
            foreach (var tagCategorySection in _tagCategorySections)
            {
                if (tagCategorySection.Title == tagModel.TagCategory)
                {
                    var tagReadModel = new TagReadModel
                    {
                        Name = tagModel.TagName,
                        Category = tagModel.TagCategory,
                        CategoryAbbreviation = tagModel.TagCategoryAbbreviation,
                        Id = tagModel.TagId,
                        Required = tagCategorySection.IsRequired
                    };

                    tagCategorySection.AddTag(tagReadModel);
                }
            }
        }

        /// <summary>
        /// Null text becomes "" and the key is lowercased, so "ICU" and "icu" share a cache entry.
        /// The service is called only on a cache miss. IsLoading is left true here;
        /// TryGetRequiredTags clears it once it finds the entry.
        /// </summary>
        public async Task GetRequiredTagFromWeb(string enteredText, TagCategorySection tagCategorySection)
        {
            if (enteredText == null) enteredText = "";
            var filterString = enteredText.ToLower();

            if (!_requiredTagsFilterResults.ContainsKey(tagCategorySection.Title))
            {
                _requiredTagsFilterResults.Add(tagCategorySection.Title, new Dictionary<string, List<TagReadModel>>());
            }
            var currentFilterDict = _requiredTagsFilterResults[tagCategorySection.Title];
            var currentCategoryKeyContains = currentFilterDict.ContainsKey(filterString);

            if (!currentCategoryKeyContains)
            {
                IsLoading = true;
                LoadingText = "Finding groups...";
                _logger.LogDebug("SearchRequiredTags() for " + filterString + " for Category " + tagCategorySection.Title);
                var filterResults = await _wizardService.SearchRequiredTags(filterString, tagCategorySection.Title);
                // If another call cached the same key while this one awaited, Add throws on the
                // duplicate key and the empty catch keeps the list already stored.
                try
                {
                    currentFilterDict.Add(filterString, filterResults.ToList());
                }
                catch { }
            }
        }

        /// <summary>
        /// Reads only the cache, never the service. It sets IsLoading true and clears it only on a
        /// hit; a miss returns false with an empty collection and leaves loading shown. A hit
        /// returns a new collection copied from the cached list.
        /// </summary>
        public bool TryGetRequiredTags(string filterText, TagCategorySection tagCategorySection, out ObservableCollection<TagReadModel> filterResult)
        {
            filterText = filterText ?? "";
            IsLoading = true;
            LoadingText = "Finding groups...";
            if (!_requiredTagsFilterResults.ContainsKey(tagCategorySection.Title))
            {
                _requiredTagsFilterResults.Add(tagCategorySection.Title, new Dictionary<string, List<TagReadModel>>());
            }
            var currentDict = _requiredTagsFilterResults[tagCategorySection.Title];
            var gotResult = false;
            if (currentDict.ContainsKey(filterText.ToLower()))
            {
                filterResult = new ObservableCollection<TagReadModel>(currentDict[filterText.ToLower()]);
                gotResult = true;
                IsLoading = false;
            }
            else
            {
                filterResult = new ObservableCollection<TagReadModel>();
                gotResult = false;
            }
            return gotResult;
        }

        /// <summary>
        /// Same fetch-on-miss pattern as the required search, with one dictionary for all optional
        /// tags.
        /// </summary>
        public async Task GetOptionalTagFromWeb(string enteredText)
        {
            if (enteredText == null) enteredText = "";
            var filterString = enteredText.ToLower();

            if (!_optionalTagsFilterResults.ContainsKey(filterString))
            {
                IsLoading = true;
                LoadingText = "Finding groups...";
                _logger.LogDebug("SearchOptionalTags() for " + filterString);
                var filterResults = await _wizardService.SearchOptionalTags(filterString);
                try
                {
                    _optionalTagsFilterResults.Add(filterString, filterResults.ToList());
                }
                catch { }
            }
        }
        /// <summary>
        /// Cache-only lookup for optional tags; IsLoading is cleared only on a hit, as in
        /// TryGetRequiredTags.
        /// </summary>
        public bool TryGetOptionalTags(string filterText, out ObservableCollection<TagReadModel> filterResult)
        {
            filterText = filterText ?? "";

            IsLoading = true;
            LoadingText = "Finding groups...";

            var gotResult = false;

            if (_optionalTagsFilterResults.ContainsKey(filterText.ToLower()))
            {
                filterResult = new ObservableCollection<TagReadModel>(_optionalTagsFilterResults[filterText.ToLower()]);
                gotResult = true;
                IsLoading = false;
            }
            else
            {
                filterResult = new ObservableCollection<TagReadModel>();
                gotResult = false;
            }
            return gotResult;
        }

        /// <summary>
        /// Team searches use the same lowercased-key caching but store TeamListItemReadModel
        /// results and a different loading text.
        /// </summary>
        public async Task GetTeamTagFromWeb(string enteredText)
        {
            if (enteredText == null) enteredText = "";
            var filterString = enteredText.ToLower();

            if (!_teamTagsFilterResults.ContainsKey(filterString))
            {
                IsLoading = true;
                LoadingText = "Finding teams...";
                _logger.LogDebug("GetTeamTagFromWeb() for " + filterString);
                var filterResults = await _wizardService.SearchForTeam(filterString);
                try
                {
                    _teamTagsFilterResults.Add(filterString, filterResults.ToList());
                }
                catch { }
            }
        }

        /// <summary>
        /// Cache-only lookup for teams; a miss returns false, an empty collection and leaves
        /// IsLoading true.
        /// </summary>
        public bool TryGetTeamTags(string filterText, out ObservableCollection<TeamListItemReadModel> filterResult)
        {
            filterText = filterText ?? "";

            IsLoading = true;
            LoadingText = "Finding teams...";

            var gotResult = false;
            if (_teamTagsFilterResults.ContainsKey(filterText.ToLower()))
            {
                filterResult = new ObservableCollection<TeamListItemReadModel>(_teamTagsFilterResults[filterText.ToLower()]);
                gotResult = true;
                IsLoading = false;
            }
            else
            {
                filterResult = new ObservableCollection<TeamListItemReadModel>();
                gotResult = false;
            }
            return gotResult;
        }

        #endregion


        #region Commands

        /// <summary>
        /// Each command is created once in the constructor and bound to one handler below.
        /// </summary>
        private readonly ICommand _firstPageNextCommand;
        public ICommand FirstPageNextCommand
        {
            get { return _firstPageNextCommand; }
        }

        private readonly ICommand _lastPageNextCommand;
        public ICommand LastPageNextCommand
        {
            get { return _lastPageNextCommand; }
        }

        private readonly ICommand _tosPageNextCommand;
        public ICommand TOSPageNextCommand
        {
            get { return _tosPageNextCommand; }
        }

        private readonly ICommand _tagsPagePreviousCommand;
        public ICommand TagsPagePreviousCommand
        {
            get { return _tagsPagePreviousCommand; }
        }

        private readonly ICommand _tagsPageNextCommand;
        public ICommand TagsPageNextCommand
        {
            get { return _tagsPageNextCommand; }
        }

        private readonly ICommand _rolePagePreviousCommand;
        public ICommand RolePagePreviousCommand
        {
            get { return _rolePagePreviousCommand; }
        }

        private readonly ICommand _rolePageNextCommand;
        public ICommand RolePageNextCommand
        {
            get { return _rolePageNextCommand; }
        }

        private readonly ICommand _contactPagePreviousCommand;
        public ICommand ContactPagePreviousCommand
        {
            get { return _contactPagePreviousCommand; }
        }
        private readonly ICommand _contactPageNextCommand;
        public ICommand ContactPageNextCommand
        {
            get { return _contactPageNextCommand; }
        }
        private readonly ICommand _toggledTOSAcceptedCommand;
        public ICommand ToggledTOSAcceptedCommand
        {
            get { return _toggledTOSAcceptedCommand; }
        }
        #endregion

        #region Construction
        private readonly ICurrentUser _currentUser;
        private readonly IUserService _userService;
        private readonly IWizardService _wizardService;
        private readonly ILogService _logger;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly IUrlService _urlService;

        /// <summary>
        /// Stores the services, builds every command, then starts Init. Init's Task is not kept
        /// here, so loading continues after the constructor returns.
        /// </summary>
        public WizardViewModel(ICurrentUser currentUser, IUserService userService, IWizardService wizardService, ILogService logger, INavigationService navigationService, IDialogService dialogService, IUrlService urlService)
        {
            _urlService = urlService;
            _currentUser = currentUser;
            _userService = userService;
            _wizardService = wizardService;
            _logger = logger;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _firstPageNextCommand = new Command(OnFirstPageNextClicked);
            _lastPageNextCommand = new Command(OnLastPageNextClicked);
            _tosPageNextCommand = new Command(OnTOSPageNextClicked);
            _rolePagePreviousCommand = new Command(OnRolePagePreviousClicked);
            _rolePageNextCommand = new Command(OnRolePageNextClicked);
            _tagsPagePreviousCommand = new Command(OnTagsPagePreviousClicked);
            _tagsPageNextCommand = new Command(OnTagsPageNextClicked);
            _contactPagePreviousCommand = new Command(OnContactPagePreviousClicked);
            _contactPageNextCommand = new Command(OnContactPageNextClicked);
            _toggledTOSAcceptedCommand = new Command(OnToggledTOSAcceptedClicked);

            Init();

            // Every add, remove and clear of _roles raises Roles and RoleTokens here, so the role
            // mutators do not raise those two themselves; RoleTokens builds a fresh copy on each
            // notification.
            _roles.CollectionChanged += delegate
            {
                RaisePropertyChanged(RolesPropertyName);
                RaisePropertyChanged(RoleTokensPropertyName);
            };

        }

        /// <summary>
        /// Holds fetched terms HTML for the label that iOS shows in place of the web view.
        /// </summary>
        public string HTMLText
        {
            get { return _htmlText; }
            set
            {
                _htmlText = value;
                RaisePropertyChanged("HTMLText");
            }
        }

        /// <summary>
        /// Reads WebUrl, so it must run after WebUrl is set, as Init does. Platforms that show the
        /// web view get an empty string; iOS gets the HTML fetched from the same URL.
        /// </summary>
        public async void SetHTMLContent()
        {
            HTMLText = IsWebViewVisible ? string.Empty : await HTMLHelper.FetchHTML(WebUrl.Url);
        }

        private string _htmlText;

        /// <summary>
        /// True on every platform but iOS; IsHTMLLabelVisible is its exact complement, so only one
        /// of the two terms views is visible.
        /// </summary>
        public bool IsWebViewVisible
        {
            get
            {
                return Device.RuntimePlatform != Device.iOS;
            }
        }
        public bool IsHTMLLabelVisible
        {
            get
            {
                return Device.RuntimePlatform == Device.iOS;
            }
        }

        private UrlWebViewSource _source;
        public UrlWebViewSource WebUrl
        {
            get { return _source; }
            set
            {
                _source = value;
                RaisePropertyChanged("WebUrl");
            }
        }

        /// <summary>
        /// Roles and tag categories load concurrently. InitCurrentTeamsAndGroups must wait for both
        /// because it looks up AllRoles and TagCategorySections. The 30-unit top padding on the
        /// loading view is reset to zero once loading ends.
        /// </summary>
        private async Task Init()
        {
            LoadingPadding = new Thickness(0, 30, 0, 0);
            LoadingText = "Loading Wizard";
            IsLoading = true;
            var tasks = new List<Task>
            {
                InitRoles(),
                InitTeamsAndGroups()
            };
            await Task.WhenAll(tasks);

            await InitCurrentTeamsAndGroups();
            WebUrl = new UrlWebViewSource { Url = _urlService.TOSUrl };
            // SetHTMLContent is async void, so the loading flag below may clear before the HTML
            // arrives.
            SetHTMLContent();

            IsLoading = false;
            LoadingPadding = new Thickness(0, 0, 0, 0);
        }

        /// <summary>
        /// Pre-fills the wizard from the user's saved info. With null info nothing is set and
        /// ContactMethods stays null, which the last page reports as an error.
        /// </summary>
        async Task InitCurrentTeamsAndGroups()
        {
            var userInfo = await _wizardService.GetUsersWizardInfo();

            if (userInfo != null)
            {
                // Builds one entry per contact type with sort orders 0 to 3; the save step relies
                // on each of the four types being present.
                ContactMethods = new List<ContactMethod>
                {
                    new ContactMethod {Type = ContactMethod.ContactMethodType.Email, SortOrder = 0, Value = userInfo.Email},
                    new ContactMethod {Type = ContactMethod.ContactMethodType.Phone, SortOrder = 1, Value = userInfo.Phone},
                    new ContactMethod {Type = ContactMethod.ContactMethodType.Pager, SortOrder = 2, Value = userInfo.Pager},
                    new ContactMethod {Type = ContactMethod.ContactMethodType.OfficePhone, SortOrder = 3, Value = userInfo.OfficePhone}
                };
                // Saved roles are matched by id against the full role list and added as required;
                // an unknown id is logged and skipped.
                foreach (var role in userInfo.Roles)
                {
                    //get the actual role item from roleid from get roles call
                    var actualRole = AllRoles.FirstOrDefault(a => a.Id == role.RoleId);
                    if (actualRole != null)
                    {
                        AddRole(actualRole, true);
                    }
                    else
                    {
                        _logger.LogError("Role in api/wizard/info api call id was not found in the list of roles. Id: " + role.RoleId);
                    }
                }
                // A tag goes to the section whose title equals its category; otherwise to the
                // first section that is neither required nor a team. It is added with the same
                // true flag used for teams below.
                foreach (var tag in userInfo.Tags)
                {
                    var categorySection = TagCategorySections.FirstOrDefault(a => a.Title == tag.Category);
                    if (categorySection == null)
                    {
                        //find the first optional category section and see if we can figure out where this tag belongs
                        categorySection = TagCategorySections.FirstOrDefault(a => !a.IsRequired && !a.IsTeam);
                    }
                    if (categorySection == null)
                    {
                        _logger.LogError("tag " + tag.Name + " id: " + tag.Id + " could not find tag category " + tag.Category);
                    }
                    else
                    {
                        categorySection.AddTag(tag, true);
                    }
                }

                // Each saved team becomes a required tag in the team section. If that section ends
                // up with any tags, HasTeam and DisableTeamToggle are both set, so the team toggle
                // shows on and locked.
                var teamTagSection = TagCategorySections.FirstOrDefault(a => a.IsTeam);
                foreach (var team in userInfo.Teams)
                {
                    var wizTeamTag = new TagReadModel
                    {
                        Name = team.Name,
                        Id = team.TeamId,
                        Category = teamTagSection.Title,
                        Required = true
                    };
                    teamTagSection.AddTag(wizTeamTag, true);
                }
                if (teamTagSection.Tags.Any())
                {
                    teamTagSection.HasTeam = true;
                    teamTagSection.DisableTeamToggle = true;
                }
            }
        }

        /// <summary>
        /// Roles are sorted by display name. A null or empty result logs an error and shows a
        /// dialog whose Ok button logs the user out.
        /// </summary>
        async Task InitRoles()
        {
            var rolesApiResult = await _wizardService.GetRoles();
            if (rolesApiResult != null && rolesApiResult.Any())
            {
                AllRoles = rolesApiResult.OrderBy(a => a.DisplayName).ToList();
            }
            else
            {
                _logger.LogError("Failed to get Roles from the server roles=" + rolesApiResult);
                _dialogService.ShowError("Error", "Failed to load roles from the server. Please contact support.", "Ok", () => { _navigationService.LogOut(); });
            }
        }

        /// <summary>
        /// Setting TagCategories builds the sections first; then one empty-filter search runs per
        /// section, all concurrently. A team section gets a team search, a required section a
        /// search of its own category, and any other section the optional search.
        /// </summary>
        async Task InitTeamsAndGroups()
        {
            var tagCategoryApiResult = await _wizardService.GetTagCategories();
            if (tagCategoryApiResult != null)
            {
                TagCategories = tagCategoryApiResult.ToList();
                //pre-cache the search results for each tag category so our very first search is populated
                await Task.WhenAll(TagCategorySections.Select(a =>
                {
                    if (a.IsTeam)
                    {
                        return GetInitialTeamTags();
                    }
                    if (a.IsRequired)
                    {
                        return GetInitialRequiredTags(a.Title);
                    }
                    return GetInitialOptionalTags();
                }).ToList());
            }
            else
            {
                _logger.LogError("Failed to get Roles from the server roles=" + tagCategoryApiResult);
                _dialogService.ShowError("Error", "Failed to load roles from the server. Please contact support.", "Ok", () => { _navigationService.LogOut(); });
            }
        }

        /// <summary>
        /// Stores results under the "" key, which is what a null or empty filter becomes, so the
        /// first lookup before any typing finds a cached list. The empty catch drops any failure,
        /// including a duplicate "" key, and leaves the entry for a later fetch-on-miss.
        /// </summary>
        private async Task GetInitialRequiredTags(string categoryName)
        {
            try
            {
                var filterResults = await _wizardService.SearchRequiredTags("", categoryName);
                if (!_requiredTagsFilterResults.ContainsKey(categoryName))
                {
                    _requiredTagsFilterResults.Add(categoryName, new Dictionary<string, List<TagReadModel>>());
                }
                _requiredTagsFilterResults[categoryName].Add("", filterResults.ToList());
            }
            catch { }
        }

        /// <summary>
        /// Caches the optional empty-filter results under ""; any failure leaves the entry absent.
        /// </summary>
        private async Task GetInitialOptionalTags()
        {
            try
            {
                var filterResults = await _wizardService.SearchOptionalTags("");
                _optionalTagsFilterResults.Add("", filterResults.ToList());
            }
            catch { }
        }

        /// <summary>
        /// Caches the team empty-filter results under ""; any failure leaves the entry absent.
        /// </summary>
        private async Task GetInitialTeamTags()
        {
            try
            {
                var filterResults = await _wizardService.SearchForTeam("");
                _teamTagsFilterResults.Add("", filterResults.ToList());
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Each command call flips the current acceptance, and the setter refreshes all derived TOS
        /// bindings.
        /// </summary>
        private void OnToggledTOSAcceptedClicked()
        {
            TOSAccepted = !TOSAccepted;
        }

        /// <summary>
        /// Only the role, tags and contact pages have a previous step; every other page maps to
        /// itself. Example: ContactPage gives TagsPage, and FirstPage gives FirstPage.
        /// </summary>
        public WizardPageType GetPreviousPage(WizardPageType currentPage)
        {
            switch (currentPage)
            {
                case WizardPageType.RolePage:
                    return WizardPageType.TOSPage;
                case WizardPageType.TagsPage:
                    return WizardPageType.RolePage;
                case WizardPageType.ContactPage:
                    return WizardPageType.TagsPage;
            }
            return currentPage;
        }
        /// <summary>
        /// A fixed chain from FirstPage through TOSPage, RolePage, TagsPage and ContactPage to
        /// LastPage; LastPage and any other value map to themselves.
        /// </summary>
        public WizardPageType GetNextPage(WizardPageType currentPage)
        {
            switch (currentPage)
            {
                case WizardPageType.FirstPage:
                    return WizardPageType.TOSPage;
                case WizardPageType.TOSPage:
                    return WizardPageType.RolePage;
                case WizardPageType.RolePage:
                    return WizardPageType.TagsPage;
                case WizardPageType.TagsPage:
                    return WizardPageType.ContactPage;
                case WizardPageType.ContactPage:
                    return WizardPageType.LastPage;
            }
            return currentPage;
        }
        /// <summary>
        /// Each handler passes its own page rather than CurrentWizardPageType, so the target
        /// depends only on which command fired.
        /// </summary>
        void OnFirstPageNextClicked()
        {
            InvokeGoNextPage(GetNextPage(WizardPageType.FirstPage));
        }

        void OnTOSPageNextClicked()
        {
            InvokeGoNextPage(GetNextPage(WizardPageType.TOSPage));
        }

        void OnRolePagePreviousClicked()
        {
            InvokeGoPreviousPage(GetPreviousPage(WizardPageType.RolePage));
        }
        void OnRolePageNextClicked()
        {
            InvokeGoNextPage(GetNextPage(WizardPageType.RolePage));
        }
        void OnTagsPagePreviousClicked()
        {
            InvokeGoPreviousPage(GetPreviousPage(WizardPageType.TagsPage));
        }
        void OnTagsPageNextClicked()
        {
            InvokeGoNextPage(GetNextPage(WizardPageType.TagsPage));
        }
        void OnContactPagePreviousClicked()
        {
            InvokeGoPreviousPage(GetPreviousPage(WizardPageType.ContactPage));
        }
        void OnContactPageNextClicked()
        {
            InvokeGoNextPage(GetNextPage(WizardPageType.ContactPage));
        }

        /// <summary>
        /// Null until InitCurrentTeamsAndGroups receives user info.
        /// </summary>
        public List<ContactMethod> ContactMethods { get; set; }

        /// <summary>
        /// Passes the current contact list to the user service.
        /// </summary>
        public void UpdateContactMethods()
        {
            _userService.UpdateContactInfoPreferences(ContactMethods);
        }

        /// <summary>
        /// Command runs a synchronous action, so the async save is started here and its Task is
        /// kept only in a local.
        /// </summary>
        void OnLastPageNextClicked()
        {
            var tmp = OnLastPageNextClickedAsync();
        }

        /// <summary>
        /// A null ContactMethods means the user info never loaded; the method shows an error whose
        /// Ok logs out, and saves nothing.
        /// </summary>
        async Task OnLastPageNextClickedAsync()
        {
            if (ContactMethods == null)
            {
                _logger.LogError("Failed to save wizard settings. Contact methods were not loaded.");
                _dialogService.ShowError("Error", "Failed to save wizard settings. Please contact support.", "Ok", () => { _navigationService.LogOut(); });
                return;
            }
            var wizardData = new WizardData();

            //copy over the selected contact methods
            wizardData.Email = ContactMethods.First(a => a.Type == ContactMethod.ContactMethodType.Email).Value;
            // First throws if a contact type is missing; the list built in
            // InitCurrentTeamsAndGroups holds one entry of each type.
            wizardData.OfficePhone = ContactMethods.First(a => a.Type == ContactMethod.ContactMethodType.OfficePhone).Value;
            wizardData.Pager = ContactMethods.First(a => a.Type == ContactMethod.ContactMethodType.Pager).Value;
            wizardData.Phone = ContactMethods.First(a => a.Type == ContactMethod.ContactMethodType.Phone).Value;

            //copy over the selected roles
            wizardData.Roles = Roles.Select(a => a.RoleItemReadModel.Id).ToList();

            //copy over selected tag categories
            wizardData.Tags = TagCategorySections
                .Where(a => !a.IsTeam)
                .SelectMany(a => a.Tags)
                .Select(a => a.TagReadModel.Id).ToList();

            //copy over selected teams
            wizardData.Teams = TagCategorySections
                .Where(a => a.IsTeam)
                .SelectMany(a => a.Tags)
                .Select(a => a.TagReadModel.Id).ToList();

            // Only a 202 Accepted counts as success; a null result or any other status shows an
            // error whose Ok logs out.
            var resultCode = await _wizardService.Save(wizardData);
            if (resultCode != null && resultCode.StatusCode == HttpStatusCode.Accepted)
            {
                var permissions = await _userService.GetUserPermissions();
                _currentUser.Permissions = permissions;
                // Empty permissions are only logged when the messaging API version is 2 or higher;
                // the wizard still completes.
                if (_urlService.MessagingApiVersion >= 2 && !permissions.Any())
                {
                    _logger.LogError("_userService.GetUserPermissions() returned empty after wizard.");
                }
                // The flag is cleared before leaving the wizard page.
                _currentUser.NeedsToShowWizard = false;
                _navigationService.NavigateFrom(MelvidexPages.WizardPage);
            }
            else
            {
                _logger.LogError("Failed to save wizard settings. Status code: " + resultCode?.StatusCode + " ex: " + resultCode?.Exception);
                _dialogService.ShowError("Error", "Failed to save wizard settings. Please contact support.", "Ok", () => { _navigationService.LogOut(); });
            }
        }

        /// <summary>
        /// Overridden to do nothing, so the base implementation is not called.
        /// </summary>
        public override void Dispose()
        {
            //empty
        }
    }
}
