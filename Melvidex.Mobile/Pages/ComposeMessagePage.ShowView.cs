/*
 * Switches the compose-message page between its main view and its edit sections (patient, issue,
 * recipients, message), building a new ListView for each list-based section and laying it out
 * below the entry row. ShowView stores the section, sets focus, the bar button and visibility,
 * clears the old edit mode with HideEditMode, then calls ShowEditMode and starts loading
 * suggestions. Loading reads the current filter text, records it in _latestSearch and asks the
 * view model. When results aren't ready, it retries after 200 ms, but only while that filter is
 * still the latest. LayoutChildren places the entry, token field, list and divider and updates the
 * loading padding, and the _disposed flag stops suggestion updates after Dispose.
 */
using System;
using System.Linq;
using FormsPlugin.Iconize;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Patient;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages
{
    public partial class ComposeMessagePage : IOverrideBackBarButton
    {
        /// <summary>
        /// Pads the root layout's bottom by the keyboard height so the content stays above the iOS
        /// keyboard.
        /// </summary>
        public override void OnKeyboardAppeared_iOS(KeyboardEventArgs args)
            => _rootAbsoluteLayout.Padding = new Thickness(0, 0, 0, args.Height);

        /// <summary>
        /// A frame change is handled like a fresh appearance, applying the new height as bottom
        /// padding.
        /// </summary>
        public override void OnKeyboardChangedFrame_iOS(KeyboardEventArgs args)
            => OnKeyboardAppeared_iOS(args);

        /// <summary>
        /// Clears all padding once the keyboard is gone.
        /// </summary>
        public override void OnKeyboardDisappeared_iOS()
            => _rootAbsoluteLayout.Padding = new Thickness();

        /// <summary>
        /// Picks the loading indicator's top offset: zero for None and Message, otherwise the
        /// height of the entry row above the list. That is CommonRowHeight unless the caller passes
        /// the measured token field height.
        /// </summary>
        private void SetLoadingPadding(ComposeSection section, double height = CommonRowHeight)
        {
            var thickness = section == ComposeSection.None || section == ComposeSection.Message
                ? new Thickness()
                : new Thickness(0, height, 0, 0);
            // Only Top ever varies, so an effectively equal value is skipped. Repeated layout
            // passes at the same height then leave the view model property untouched.
            if (Math.Abs(ViewModel.LoadingPadding.Top - thickness.Top) <= double.Epsilon)
            {
                return;
            }

            ViewModel.LoadingPadding = thickness;
        }

        private void ShowView(ComposeSection section)
        {
            // Stored first because UpdateChildrenLayout (via HideEditMode/ShowEditMode) and the
            // suggestion methods all read _currentSection.
            _currentSection = section;
            if (section == ComposeSection.None)
            {
                _recipientEditTokenField.Unfocus();
                _editEntry.Unfocus();

                _sendMessageEditor.EnableUnfocusAndUnfocusView();
                _sendMessageEditor.Unfocus();

                // The main view shows a Close bar button, and every other section shows Back.
                _navigationService.ChangeBarButtonForComposePage(BackButtonType.Close);
            }
            else
            {
                _navigationService.ChangeBarButtonForComposePage(BackButtonType.Back);
            }

            // The main layout and the message editor are each visible only in their own section.
            _mainViewLayout.IsVisible = section == ComposeSection.None;
            _messageEdit.IsVisible = section == ComposeSection.Message;

            // Any previous edit layout and list are torn down first. Only Patient, Issue and
            // RecipientsAdd rebuild them below.
            HideEditMode();
            switch (section)
            {
                case ComposeSection.None:

                    SetToolbarItem(ComposeButtonBarType.Send);
                    ViewModel.IsEditingMessage = false;
                    // The add-patient button shows only while no message type is set, and each
                    // cover view matches its own message type.
                    _patientAddButton.IsVisible = ViewModel.MessageType == MessageType.None;
                    _patientAddButtonBackground.IsVisible = ViewModel.MessageType == MessageType.None;
                    _directMessagePatientCover.IsVisible = ViewModel.MessageType == MessageType.Direct;
                    _messageAnyoneMessagePatientCover.IsVisible = ViewModel.MessageType == MessageType.MessageAnyone;
                    // The issue row collapses to zero height unless the type is Patient or
                    // MessageAnyone.
                    _issueRow.Height =
                        ViewModel.MessageType == MessageType.Patient || ViewModel.MessageType == MessageType.MessageAnyone
                            ? CommonRowHeight
                            : 0;
                    break;
                case ComposeSection.Patient:
                    SetToolbarItem(ComposeButtonBarType.None);
                    // OnPlatform gets the same value for every platform, so patient rows are 60
                    // everywhere.
                    ShowEditMode("Patient ", "patientListDataTemplate", Device.OnPlatform(60, 60, 60));
                    UpdateItemSourceOrStartTimer();
                    break;
                case ComposeSection.Issue:
                    SetToolbarItem(ComposeButtonBarType.Check);
                    ShowEditMode("Issue ", "issueListDataTemplate", Device.OnPlatform(60, 60, 60));
                    // For MessageAnyone, the issue list just created by ShowEditMode is hidden.
                    if (ViewModel.MessageType == MessageType.MessageAnyone)
                    {
                        _listView.IsVisible = false;
                    }

                    UpdatePatientIssuesSource(null);
                    break;
                case ComposeSection.RecipientsAdd:
                    SetToolbarItem(ComposeButtonBarType.Check);
                    // The recipient flag sends input to the token field instead of the plain
                    // entry, and recipient rows are 78 high.
                    ShowEditMode("To ", "recipientAddListDataTemplate", Device.OnPlatform(78, 78, 78), true);
                    UpdateItemSourceOrStartTimer();
                    break;
                case ComposeSection.Message:
                    SetToolbarItem(ComposeButtonBarType.Send);
                    break;
            }
        }

        /// <summary>
        /// Shows either the token field or the label-plus-entry pair, clearing old text and moving
        /// focus. It then swaps in a new list whose template comes from the page resources under
        /// the given key.
        /// </summary>
        private void ShowEditMode(string entryLabel, string listViewDataTemplateKey, int rowHeight, bool recipient = false)
        {
            _mainEditLayout.IsVisible = true;
            if (recipient)
            {
                _editLabel.Text = "";
                _recipientEditTokenField.Label = entryLabel;
                _recipientEditTokenField.IsVisible = true;
                _editEntry.IsVisible = false;
                _editEntry.Text = "";
                _editEntry.Unfocus();
                _recipientEditTokenField.Focus();

                // On Android the keyboard is asked for explicitly after focusing the token field.
                if (Device.OS == TargetPlatform.Android)
                {
                    DependencyService.Get<IKeyboardService>().ShowKeyboard();
                }
            }
            else
            {
                _editLabel.Text = entryLabel;
                _recipientEditTokenField.IsVisible = false;
                _editEntry.IsVisible = true;

                _recipientEditTokenField.Unfocus();
                _editEntry.Text = "";
                _editEntry.Focus();
            }

            // The old list is detached and dropped before a new one is built, so the layout never
            // holds two lists.
            if (_listView != null)
            {
                _mainEditLayout.Children.Remove(_listView);
                _listView = null;
            }

            _listView = new ListView
            {
                ItemTemplate = (DataTemplate)Resources[listViewDataTemplateKey],
                RowHeight = rowHeight
            };

            _listView.ItemSelected += HandleItemSelected;
            // The template key doubles as the list's AutomationId.
            _listView.AutomationId = listViewDataTemplateKey;

            _mainEditLayout.Children.Add(_listView);

            // Triggers LayoutChildren so the new list gets its bounds.
            UpdateChildrenLayout();
        }

        private void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            popupList.IsVisible = false;
        }

        /// <summary>
        /// Gives each cell a StyleId equal to the name of its bound patient, recipient or issue, or
        /// null for any other binding context.
        /// </summary>
        private void CellBindingContextChanged(object sender, EventArgs e)
        {
            // Senders that are not Views are ignored.
            if (!(sender is View cell))
                return;

            if (cell.BindingContext is PatientInfo patient)
            {
                cell.StyleId = patient.Name;
            }
            else if (cell.BindingContext is RecipientForConversation recipient)
            {
                cell.StyleId = recipient.Name;
            }
            else if (cell.BindingContext is Issue issue)
            {
                cell.StyleId = issue.Name;
            }
            else
            {
                cell.StyleId = null;
            }
        }

        private void HideEditMode()
        {
            _mainEditLayout.IsVisible = false;

            if (_listView != null)
            {
                _mainEditLayout.Children.Remove(_listView);
                _listView = null;
            }

            UpdateChildrenLayout();
        }

        /// <summary>
        /// Uses the token field's input text in RecipientsAdd and the plain entry otherwise. Saving
        /// it in _latestSearch makes pending retries for older text do nothing. Returns true when
        /// the list was filled or the page is gone, and false when a retry was scheduled.
        /// </summary>
        private bool UpdateItemSourceOrStartTimer()
        {
            var filter = _currentSection == ComposeSection.RecipientsAdd ? _recipientEditTokenField.InputText : _editEntry.Text;
            _latestSearch = filter;
            return _currentSection == ComposeSection.Patient
                ? UpdatePatientItemSource(filter)
                : UpdateRecipientItemSource(filter);
        }

        private bool UpdatePatientItemSource(string filter)
        {
            // A detached or disposed page, or one with no view model, reports true so no retry is
            // scheduled.
            if (Parent == null || _disposed || ViewModel == null)
            {
                return true;
            }

            // If the view model has no results yet, or no list exists, a retry is scheduled and
            // false is returned.
            if (ViewModel.TryGetPatientInfos(filter, out var results))
            {
                if (_listView != null)
                {
                    _listView.ItemsSource = results;
                    return true;
                }
            }

            TryTimer(filter);
            return false;
        }

        private bool UpdateRecipientItemSource(string filter)
        {
            if (Parent == null || _disposed || ViewModel == null)
            {
                return true;
            }

            if (ViewModel.TryGetRecipientSuggestions(filter, out var results))
            {
                if (_listView != null)
                {
                    if (ViewModel.IsRecipientPatientMessageAnyone)
                    {
                        // For IsRecipientPatientMessageAnyone, recipients with staff type Patient
                        // are filtered out. The Where runs lazily when the list enumerates it.
                        _listView.ItemsSource = results.Where(a => a.StaffType != StaffType.Patient);
                    }
                    else
                    {
                        _listView.ItemsSource = results;
                    }

                    return true;
                }
            }

            TryTimer(filter);
            return false;
        }

        /// <summary>
        /// Starts a one-shot 200 ms timer; the callback returns false, so it does not repeat. For
        /// example, typing "Jo" then "Jon" within 200 ms makes the "Jo" retry see _latestSearch as
        /// "Jon" and do nothing. The update is chosen by the section current when the timer fires,
        /// so leaving both sections ends the chain. A retry that still gets no results schedules
        /// another.
        /// </summary>
        private void TryTimer(string filter)
        {
            Device.StartTimer(TimeSpan.FromMilliseconds(200), () =>
            {
                if (_latestSearch == filter)
                {
                    if (_currentSection == ComposeSection.Patient)
                    {
                        // The update is posted to the main thread because it sets the list's
                        // ItemsSource.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            UpdatePatientItemSource(filter);
                        });
                    }
                    else if (_currentSection == ComposeSection.RecipientsAdd)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            UpdateRecipientItemSource(filter);
                        });
                    }
                }

                return false;
            });
        }

        /// <summary>
        /// After the base layout, the entry and token field get absolute bounds and the list goes
        /// below them.
        /// </summary>
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);

            // The entry starts after the label's measured width plus the margin. If the label
            // measured 50 and the margin were 8, the entry would start at x 58, and its width is
            // the parent width minus that x minus the margin again.
            var editEntryXPos = _editLabel.GetSizeRequest(double.PositiveInfinity,
                double.PositiveInfinity).Request.Width + EntryLeftRightMargin;
            AbsoluteLayout.SetLayoutFlags(_editEntry,AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_editEntry,
                new Rectangle(editEntryXPos, EntryTopBottomMargin, _editEntry.ParentView.Width - editEntryXPos - EntryLeftRightMargin,
                    CommonRowHeight - 2 * EntryTopBottomMargin));

            // The token field's height is measured and never less than one common row.
            double recipientFieldHeight = _recipientEditTokenField.GetSizeRequest(double.PositiveInfinity, double.PositiveInfinity).Request.Height;
            recipientFieldHeight = Math.Max(recipientFieldHeight, CommonRowHeight);
            // The token field spans the full page width at the top-left corner.
            _recipientEditTokenField.WidthRequest = width;
            AbsoluteLayout.SetLayoutFlags(_recipientEditTokenField, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_recipientEditTokenField,
                new Rectangle(0, 0, width, recipientFieldHeight));

            if (_listView != null)
            {
                if (_currentSection == ComposeSection.RecipientsAdd)
                {
                    // SizeProportional keeps x and y absolute, so a width of 1 means the full
                    // parent width; the list starts right under the token field.
                    AbsoluteLayout.SetLayoutFlags(_listView,
                        AbsoluteLayoutFlags.SizeProportional);
                    AbsoluteLayout.SetLayoutBounds(_listView,
                        new Rectangle(0,
                            recipientFieldHeight, 1, _rootGrid.Height - recipientFieldHeight));


                    AbsoluteLayout.SetLayoutFlags(_editEntryDivider,
                        AbsoluteLayoutFlags.SizeProportional);
                    // The divider sits one unit above the token field's bottom edge.
                    AbsoluteLayout.SetLayoutBounds(_editEntryDivider,
                        new Rectangle(0, recipientFieldHeight - 1, 1, 1));
                    // The loading padding follows the measured token field height instead of the
                    // fixed row height.
                    SetLoadingPadding(_currentSection, recipientFieldHeight);
                }
                else
                {
                    AbsoluteLayout.SetLayoutFlags(_listView,AbsoluteLayoutFlags.SizeProportional);
                    // Other sections place the list one common row down, under the label and
                    // entry.
                    AbsoluteLayout.SetLayoutBounds(_listView, new Rectangle(0, CommonRowHeight, 1, _rootGrid.Height - CommonRowHeight));

                    AbsoluteLayout.SetLayoutFlags(_editEntryDivider,
                        AbsoluteLayoutFlags.SizeProportional);
                    AbsoluteLayout.SetLayoutBounds(_editEntryDivider,
                        new Rectangle(0, CommonRowHeight-1, 1, 1));
                    SetLoadingPadding(_currentSection);
                }
            }
            else
            {
                // With no list shown, the padding depends on the section alone.
                SetLoadingPadding(_currentSection);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Back first dismisses the popup list, then uses the default handling.
            popupList.IsVisible = false;
            return base.OnBackButtonPressed();
        }

        public override void Dispose()
        {
            // Set before base disposal so later timer callbacks reaching the update methods return
            // without touching the list.
            _disposed = true;
            base.Dispose();
        }
    }
}
