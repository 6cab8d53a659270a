using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views;
using Melvidex.Mobile.Views.CustomRenderers.PatientCensus;
using Melvidex.Mobile.Views.CustomRenderers;

namespace Melvidex.Mobile.Pages.PatientCensus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatientProfilePage : Views.CustomRenderers.MelvidexContentPage, IOverrideBackBarButton
    {
        // START MENU STUFF
        private class MenuItem
        {
            private PatientProfilePage _parent;

            public MenuSection MenuSection { get; set; }
            public string Title { get; set; }
            public Views.CustomRenderers.MelvidexButton Button { get; set; }
            public bool IsSelected { get; private set; }

            public MenuItem(PatientProfilePage parent, MenuSection menuSection, string title)
            {
                _parent = parent;
                this.MenuSection = menuSection;
                this.Title = title;
                this.Button = new MelvidexButton
                {
                    Text = title,
                    Font = FontResources.ClinicalMenuFont,
                    BackgroundColorEnabled = ColorResources.BottomMenuBackgroundColor,
                    BackgroundColorPressed = ColorResources.ImageButtonBackgroundPressed
                };

                Button.Clicked += Button_Clicked;
                this.Deselect();
            }

            private void Button_Clicked(object sender, EventArgs e)
            {
                _parent.SetCurrentContent(this.MenuSection);
            }

            public void Select()
            {
                this.IsSelected = true;
                Button.FontColorEnabled = ColorResources.BottomMenuButtonTextColorSelected;
                Button.FontColorPressed = ColorResources.BottomMenuButtonTextColorSelected;
                Button.BackgroundColorEnabled = ColorResources.BackgroundGrey;
            }

            public void Deselect()
            {
                this.IsSelected = false;
                Button.FontColorEnabled = ColorResources.BottomMenuButtonTextColor;
                Button.FontColorPressed = ColorResources.BottomMenuButtonTextColor;
                Button.BackgroundColorEnabled = ColorResources.BottomMenuBackgroundColor;
            }
        }

        private enum MenuSection
        {
            None,
            Summary,
            CareTeam,
            Messages,
            Digest
        };

        private readonly INavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly ICurrentUser _currentUser;
        private readonly IUrlService _urlService;
        private ClinicalViewPager _expandedViewPager;

        private bool _disappeared;
        private List<MenuItem> _menuItems;
        private BoxView _menuBackground;
        private BoxView _menuDivider;
        private BoxView _selectedMenuBox;
        private const int MenuHeight = 50;
        private const int MenuSelectedBoxHeight = 5;
        private bool changingSection = false;
        private bool animatingOut = false;
        private bool animatingIn = false;
        private bool animatingMenuBox = false;
        private MenuSection _currentMenuSection = MenuSection.None;
        private Layout _currentContent;
        // END MENU STUFF

        private bool _isAnimatingDemographics;
        private bool _goingToMedia;
        private bool _openingMessage;

        private Rectangle _headerRect;
        private Rectangle _fullRect;

        private PatientProfileClinicalSummaryViewModel _currentClinicalSummaryViewModel;
        private bool _expandedClinicalViewShown;

        protected override AbsoluteLayout RootLayout => _rootAbsoluteLayout;

        public PatientProfileViewModel ViewModel
        {
            get
            {
                return BindingContext as PatientProfileViewModel;
            }
        }

        private bool _closing;

        public bool HasClinicalSummaryLicense
        {
            get
            {
                return _currentUser.HasLicense(LicenseType.PatientHandoff);
            }
        }

        private Contracts.IContainer MelvidexContainer => DependencyService.Get<Contracts.IContainer>();

        public PatientProfilePage(PatientProfileViewModel patientProfileViewModel,
                        Guid patientId,
                        INavigationService navigationService,
                        IDialogService dialogService,
                        ICurrentUser currentUser,
                        IUrlService urlService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _currentUser = currentUser;
            _urlService = urlService;

            BindingContext = patientProfileViewModel;
            ViewModel.PatientId = patientId;
            this.SetBinding(TitleProperty, "Name");

            InitializeComponent();

            AddLoadingView();

            SetupMenu();

            ViewModel.GetData(async (success) =>
            {
                if (success == false)
                {
                    _dialogService.ShowMessage("Error", "Cannot get patient encounter data. Contact support.", "Ok", () =>
                    {
                        _navigationService.PopPageAsync(true);
                    });

                    return;
                }

                SetCurrentContent(_menuItems[0].MenuSection);
            });
        }

        protected override void OnDisappearing()
        {
            _disappeared = true;
            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            if (_disappeared == false)
            {
                return;
            }

            _disappeared = false;
            _goingToMedia = false;

            base.OnAppearing();
            var vm = CurrentViewModel as IViewModelGetData;
            if (vm != null && _currentMenuSection != MenuSection.CareTeam)
            {
                // refresh the data if we navigated away since last time
                vm.GetData();
            }
        }

        private void SetupMenu()
        {
            _menuBackground = new BoxView { BackgroundColor = ColorResources.BottomMenuBackgroundColor };

            _innerMenuLayout.Children.Add(_menuBackground);

            _menuItems = new List<MenuItem>();

            if (HasClinicalSummaryLicense)
            {
                bool hasClinicalSummaryPermissions = _currentUser.Permissions.Any(a => a.Category == PermissionCategory.MobilePatientProfile
                                                                 && a.Name == "Clinical Summary"
                                                                 && a.Levels.Any(b => b == PermissionLevel.Yes));
                if (hasClinicalSummaryPermissions)
                {
                    _menuItems.Add(new MenuItem(this, MenuSection.Summary, "Summary"));
                }
            }

            _menuItems.Add(new MenuItem(this, MenuSection.CareTeam, "Care Team"));
            _menuItems.Add(new MenuItem(this, MenuSection.Messages, "Messages"));

            //In prior APIs where permissions were not set, default to true
            if (_urlService.HandoffApiVersion < 2 ||
                _currentUser.Permissions.Any(a => a.Category == PermissionCategory.MobilePatientProfile
                                             && a.Name == "Digest"
                                             && a.Levels.Any(b => b == PermissionLevel.Yes)))
            {
                _menuItems.Add(new MenuItem(this, MenuSection.Digest, "Digest"));
            }

            foreach (var menuItem in _menuItems)
            {
                _innerMenuLayout.Children.Add(menuItem.Button);
            }

            _selectedMenuBox = new BoxView { BackgroundColor = ColorResources.BottomMenuButtonTextColorSelected };
            AbsoluteLayout.SetLayoutFlags(_selectedMenuBox, AbsoluteLayoutFlags.None);
            _innerMenuLayout.Children.Add(_selectedMenuBox);

            _menuDivider = new BoxView { BackgroundColor = ColorResources.ListDividerColor };
            _innerMenuLayout.Children.Add(_menuDivider);
        }

        private MelvidexBaseViewModel CurrentViewModel
        {
            get
            {
                if (_currentContent != null)
                {
                    return _currentContent.BindingContext as MelvidexBaseViewModel;
                }

                return null;
            }
        }

        private void SetCurrentContent(MenuSection menuSection)
        {
            if (menuSection == MenuSection.None || _currentMenuSection == menuSection || changingSection)
            {
                // Do nothing
                return;
            }

            changingSection = true;

            MenuSection previousMenuSection = _currentMenuSection;
            _currentMenuSection = menuSection;

            int previousIndex = _menuItems.FindIndex(a => a.MenuSection == previousMenuSection);
            int currentIndex = _menuItems.FindIndex(a => a.MenuSection == _currentMenuSection);
            bool movingLeft = previousIndex < currentIndex;

            foreach (var item in _menuItems)
            {
                if (item.MenuSection == menuSection)
                {
                    item.Select();
                }
                else
                {
                    item.Deselect();
                }
            }

            if (_innerContentLayout.Width < 0)
            {
                ForceLayout(); // To make sure widths and heights are set
            }

            double contentWidth = _innerContentLayout.Width;
            double contentHeight = _innerContentLayout.Height;
            Layout newContent = GetNewContent();

            if (contentWidth < 0 || contentHeight < 0)
            {
                AbsoluteLayout.SetLayoutBounds(newContent, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(newContent, AbsoluteLayoutFlags.All);
                _innerContentLayout.Children.Add(newContent);
                _currentContent = newContent;
                changingSection = false;
                return;
            }

            animatingIn = true;
            animatingMenuBox = true;

            Rectangle layoutRect = new Rectangle(0, 0, contentWidth, contentHeight);
            Rectangle curRect = layoutRect.Offset(new Point((movingLeft ? -1 : 1) * contentWidth, 0));
            Rectangle newRect = layoutRect.Offset(new Point((movingLeft ? 1 : -1) * contentWidth, 0));

            AbsoluteLayout.SetLayoutBounds(newContent, new Rectangle(0, 0, contentWidth, contentHeight));
            AbsoluteLayout.SetLayoutFlags(newContent, AbsoluteLayoutFlags.None);
            _innerContentLayout.Children.Add(newContent);
            newContent.Layout(newRect);

            if (_currentContent != null)
            {
                var oldContent = _currentContent;
                animatingOut = true;
                oldContent.LayoutTo(curRect, 150, Easing.Linear).ContinueWith(a =>
                {
                    if (IsDisposed == false)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _innerContentLayout.Children.Remove(oldContent);
                            var vm = oldContent.BindingContext as MelvidexBaseViewModel;
                            if (vm != null)
                            {
                                vm.Dispose();
                            }
                        });
                    }

                    animatingOut = false;
                    FinishedAnimating();
                });
            }

            _currentContent = newContent;
            newContent.LayoutTo(layoutRect, 150, Easing.Linear).ContinueWith(a =>
            {
                animatingIn = false;
                FinishedAnimating();
            });
            double buttonWidth = contentWidth / _menuItems.Count;
            var currentSelectedMenuBoxBounds = AbsoluteLayout.GetLayoutBounds(_selectedMenuBox);
            var newSelectedMenuBoxBounds = new Rectangle(currentIndex * buttonWidth, currentSelectedMenuBoxBounds.Y, currentSelectedMenuBoxBounds.Width, currentSelectedMenuBoxBounds.Height);
            _selectedMenuBox.LayoutTo(newSelectedMenuBoxBounds, 150, Easing.Linear).ContinueWith(a =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        var bounds = AbsoluteLayout.GetLayoutBounds(_selectedMenuBox);
                        AbsoluteLayout.SetLayoutBounds(_selectedMenuBox, new Rectangle(currentIndex * buttonWidth, _headerRect.Height + MenuHeight - MenuSelectedBoxHeight, bounds.Width, bounds.Height));
                        AbsoluteLayout.SetLayoutFlags(_selectedMenuBox, AbsoluteLayoutFlags.None);
                    }
                    finally
                    {
                        animatingMenuBox = false;
                        FinishedAnimating();
                    }
                });
            });
        }

        void _headerButton_Clicked(object sender, EventArgs e)
        {
            ShowExpandedDemographicData();
        }

        void _collapseButton_Clicked(object sender, EventArgs e)
        {
            HideExpandedDemographicData();
        }

        private async Task ShowExpandedDemographicData()
        {
            if (_isAnimatingDemographics)
            {
                return;
            }

            _isAnimatingDemographics = true;

            AbsoluteLayout.SetLayoutBounds(_innerBackground, _headerRect);
            AbsoluteLayout.SetLayoutFlags(_innerBackground, AbsoluteLayoutFlags.None);

            _expandedDemographics.IsVisible = true;
            _innerBackground.Layout(_headerRect);

            await _innerBackground.LayoutTo(_fullRect, 100, Easing.Linear);

            AbsoluteLayout.SetLayoutBounds(_innerBackground, _fullRect);
            AbsoluteLayout.SetLayoutFlags(_innerBackground, AbsoluteLayoutFlags.None);

            _isAnimatingDemographics = false;
        }

        private async Task HideExpandedDemographicData()
        {
            if (_isAnimatingDemographics)
            {
                return;
            }

            _isAnimatingDemographics = true;

            await _innerBackground.LayoutTo(_headerRect, 100, Easing.Linear);

            AbsoluteLayout.SetLayoutBounds(_innerBackground, _headerRect);
            AbsoluteLayout.SetLayoutFlags(_innerBackground, AbsoluteLayoutFlags.None);

            _innerBackground.Layout(_headerRect);

            _expandedDemographics.IsVisible = false;

            _isAnimatingDemographics = false;
        }

        private Layout GetNewContent()
        {
            CurrentClinicalSummaryViewModel = null;
            AbsoluteLayout newContent = new AbsoluteLayout();

            if (_currentMenuSection == MenuSection.Summary)
            {
                var vm = MelvidexContainer.Resolve<PatientProfileClinicalSummaryViewModel>(new List<Tuple<string, object>>()
                {
                    new Tuple<string, object>("encounterModel", ViewModel.EncounterModel),
                });

                CurrentClinicalSummaryViewModel = vm;
                newContent.BindingContext = vm;
                var view = new Views.CustomRenderers.PatientCensus.ClinicalSummaryView(vm, this);

                newContent.Children.Add(view);
                AbsoluteLayout.SetLayoutBounds(view, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.All);
            }
            else if (_currentMenuSection == MenuSection.CareTeam)
            {
                var vm = MelvidexContainer.Resolve<PatientProfileCareTeamViewModel>(new List<Tuple<string, object>>()
                {
                    new Tuple<string, object>("patientId", ViewModel.PatientId),
                });

                newContent.BindingContext = vm;
                var listView = new HeadersItemsListView();
                listView.SetBinding(HeadersItemsListView.ItemsProperty, new Binding("ListViewItems"));
                #if !DEBUG
                    listView.HeightRequest = 0;
                    listView.WidthRequest = 0; //used for go away flicker on Android
                #endif
                listView.VerticalOptions = LayoutOptions.FillAndExpand;
                newContent.Children.Add(listView);
                AbsoluteLayout.SetLayoutBounds(listView, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(listView, AbsoluteLayoutFlags.All);
            }
            else if (_currentMenuSection == MenuSection.Messages)
            {
                var vm = MelvidexContainer.Resolve<PatientProfileMessagesViewModel>(new List<Tuple<string, object>>()
                {
                    new Tuple<string, object>("patientId", ViewModel.PatientId),
                });

                newContent.BindingContext = vm;
                var listView = new MessageSummaryListView(_urlService);
                listView.SetBinding(MessageSummaryListView.ItemsProperty, new Binding("MessageOverviews"));
                #if !DEBUG
                    listView.HeightRequest = 0;
                    listView.WidthRequest = 0; //used for go away flicker on Android
                #endif
                listView.VerticalOptions = LayoutOptions.FillAndExpand;
                listView.ItemSelected += MessageList_ItemSelected;
                listView.Refreshing += MessageList_Refreshing;
                newContent.Children.Add(listView);
                AbsoluteLayout.SetLayoutBounds(listView, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(listView, AbsoluteLayoutFlags.All);
            }
            else if (_currentMenuSection == MenuSection.Digest)
            {
                var vm = MelvidexContainer.Resolve<PatientProfileDigestViewModel>(new List<Tuple<string, object>>()
                {
                    new Tuple<string, object>("patientId", ViewModel.PatientId),
                });

                newContent.BindingContext = vm;
                var digestView = new DigestView();
                digestView.ItemSelected += ListView_ItemSelected;
                newContent.Children.Add(digestView);
                AbsoluteLayout.SetLayoutBounds(digestView, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(digestView, AbsoluteLayoutFlags.All);
            }
            else
            {
                throw new InvalidOperationException("Bad...");
            }

            var swirly = new LoadingSwirlyView();
            AbsoluteLayout.SetLayoutBounds(swirly, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(swirly, AbsoluteLayoutFlags.All);
            swirly.IsClippedToBounds = true;
            newContent.Children.Add(swirly);

            return newContent;
        }

        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;
            }

            var view = (Melvidex.Mobile.Views.CustomRenderers.DigestMessageListView)sender;
            var headerItem = e.SelectedItem as HeaderDigestCellViewModel;
            if (headerItem != null)
            {
                var vm = (PatientProfileDigestViewModel)view.BindingContext;
                headerItem.CollapseConvo(!headerItem.IsCollapsed);
                vm.RefreshDigestMessages();
            }

            var messageItem = e.SelectedItem as MessageDigestCellViewModel;
            if (messageItem != null && messageItem.Message.IsMedia && _goingToMedia == false)
            {
                _goingToMedia = true;
                _navigationService.PushMediaPage(messageItem.Message.MediaUrl, messageItem.Message.FileName);
            }

            view.UnselectAllItems();
        }

        void MessageList_Refreshing(object sender, EventArgs e)
        {
            var view = (MessageSummaryListView)sender;
            var vm = (PatientProfileMessagesViewModel)view.BindingContext;
            RefreshMessageList(view, vm);
        }

        private async Task RefreshMessageList(MessageSummaryListView view, PatientProfileMessagesViewModel vm)
        {
            await vm.GetData();
            if (view != null && view.Parent != null && view.ParentView != null)
            {
                view.IsRefreshing = false;
            }
        }

        void MessageList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var messageSummary = (PatientProfileMessageSummary)e.SelectedItem;
            OpenMessage(messageSummary);
        }

        private async Task OpenMessage(PatientProfileMessageSummary messageSummary)
        {
            if (_openingMessage)
            {
                return;
            }

            _openingMessage = true;

            await _navigationService.PushPatientConversationPage(messageSummary.ConversationId);

            _openingMessage = false;
        }

        private void FinishedAnimating()
        {
            if (!animatingIn &&
                !animatingOut &&
                !animatingMenuBox)
            {
                changingSection = false;
            }
        }

        private PatientProfileClinicalSummaryViewModel CurrentClinicalSummaryViewModel
        {
            get { return _currentClinicalSummaryViewModel; }
            set
            {
                _currentClinicalSummaryViewModel = value;
                if (_currentClinicalSummaryViewModel != null && _expandedViewPager == null)
                {
                    _expandedViewPager = MelvidexContainer.Resolve<ClinicalViewPager>(new List<Tuple<string, object>>()
                    {
                        new Tuple<string, object>("currentClinicalSummaryViewModel", _currentClinicalSummaryViewModel),
                        new Tuple<string, object>("parent", this),
                    });
                }
            }
        }

        public void ShowExpandedClinicalView(WelneRa.Api.Contract.Enums.ClinicalSummaryCategoryTypeDto category)
        {
            if (changingSection)
            {
                return;
            }

            if (CurrentClinicalSummaryViewModel == null)
            {
                return;
            }

            _expandedClinicalViewShown = true;

            _mainLayout.IsVisible = false; //hide the scrollview behind it

            _expandedClinicalLayout.BindingContext = CurrentClinicalSummaryViewModel;
            if (_expandedClinicalLayout.Children.Count == 0)
            {
                _expandedClinicalLayout.Children.Add(_expandedViewPager);
            }

            int initialPage = CurrentClinicalSummaryViewModel.ClinicalSummaryCategories.IndexOf(category);

            _expandedViewPager.InitialPage = -1;
            _expandedViewPager.InitialPage = initialPage;

            _expandedClinicalLayout.IsVisible = true;
        }

        public void HideExpandedClinicalView()
        {
            _expandedClinicalViewShown = false;
            _mainLayout.IsVisible = true;
            _expandedClinicalLayout.BindingContext = null;
            _expandedClinicalLayout.IsVisible = false;
            _navigationService.ClearNavigationBarBackgroundColor();
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);

            int currentY = 0;
            _fullRect = new Rectangle(0, 0, width, height);
            AbsoluteLayout.SetLayoutBounds(_mainLayout, _fullRect);
            AbsoluteLayout.SetLayoutFlags(_mainLayout, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_expandedClinicalLayout, _fullRect);
            AbsoluteLayout.SetLayoutFlags(_expandedClinicalLayout, AbsoluteLayoutFlags.None);
            if (_expandedViewPager != null)
            {
                AbsoluteLayout.SetLayoutBounds(_expandedViewPager, _fullRect);
                AbsoluteLayout.SetLayoutFlags(_expandedViewPager, AbsoluteLayoutFlags.None);
            }

            _headerButton.HeightRequest = _headerLabel.Height + 10; //always use the label height (to meet the UI guidelines)
            _headerLayout.WidthRequest = width;
            double headerHeight = Math.Ceiling(_headerLayout.Measure(width, height).Request.Height);
            _headerRect = new Rectangle(0, currentY, width, headerHeight);
            AbsoluteLayout.SetLayoutBounds(_headerLayout, _headerRect);
            AbsoluteLayout.SetLayoutFlags(_headerLayout, AbsoluteLayoutFlags.None);
            currentY += (int)headerHeight;

            _chevronUp.HeightRequest = _headerRect.Height; //make sure the chevron is the same height as the header, so that it is vertically centered

            _menuBackground.WidthRequest = width;
            _menuBackground.HeightRequest = MenuHeight;
            AbsoluteLayout.SetLayoutBounds(_menuBackground, new Rectangle(0, currentY, width, MenuHeight));
            AbsoluteLayout.SetLayoutFlags(_menuBackground, AbsoluteLayoutFlags.None);

            double buttonWidth = Math.Ceiling(width / _menuItems.Count);
            for (int i = 0; i < _menuItems.Count; i++)
            {
                double buttonX = i * buttonWidth;
                var menuItem = _menuItems[i];
                AbsoluteLayout.SetLayoutBounds(menuItem.Button, new Rectangle(buttonX, currentY, buttonWidth, MenuHeight));
                AbsoluteLayout.SetLayoutFlags(menuItem.Button, AbsoluteLayoutFlags.None);
                if (animatingMenuBox == false)
                {
                    if (_menuItems[i].MenuSection == _currentMenuSection)
                    {
                        AbsoluteLayout.SetLayoutBounds(_selectedMenuBox, new Rectangle(buttonX, currentY + MenuHeight - MenuSelectedBoxHeight, buttonWidth, MenuSelectedBoxHeight));
                    }
                    else if (_currentMenuSection == MenuSection.None)
                    {
                        // Do this the first time so we look normal rather than in the middle of an animation
                        AbsoluteLayout.SetLayoutBounds(_selectedMenuBox, new Rectangle(0, currentY + MenuHeight - MenuSelectedBoxHeight, buttonWidth, MenuSelectedBoxHeight));
                    }
                }
            }

            currentY += MenuHeight;

            _menuDivider.WidthRequest = width;
            _menuDivider.HeightRequest = 1;
            AbsoluteLayout.SetLayoutBounds(_menuDivider, new Rectangle(0, currentY - 1, width, 1));
            AbsoluteLayout.SetLayoutFlags(_menuDivider, AbsoluteLayoutFlags.None);

            AbsoluteLayout.SetLayoutBounds(_innerContentLayout, new Rectangle(0, currentY, width, height - currentY));
            AbsoluteLayout.SetLayoutFlags(_innerContentLayout, AbsoluteLayoutFlags.None);

            if (_currentContent != null)
            {
                AbsoluteLayout.SetLayoutBounds(_currentContent, new Rectangle(0, 0, width, height - currentY));
                AbsoluteLayout.SetLayoutFlags(_currentContent, AbsoluteLayoutFlags.None);
            }
        }

        #region IOverrideBackBarButton implementation
        public void OnCloseButtonPressed()
        {
            OnCloseButtonPressedAsync();
        }

        private async Task OnCloseButtonPressedAsync()
        {
            if (_closing)
            {
                return;
            }

            if (_expandedClinicalViewShown)
            {
                HideExpandedClinicalView();
            }
            else
            {
                _closing = true;
                await _navigationService.PopPageAsync(true);
            }
        }
        #endregion

        public override void Dispose()
        {
            _navigationService.ClearNavigationBarBackgroundColor();
            base.Dispose();

            if (_currentContent != null)
            {
                _expandedViewPager = null;
                CurrentClinicalSummaryViewModel = null;

                var vm = _currentContent.BindingContext as Melvidex.Mobile.ViewModels.MelvidexBaseViewModel;
                if (vm != null)
                {
                    vm.Dispose();
                }
            }
        }
    }
}
