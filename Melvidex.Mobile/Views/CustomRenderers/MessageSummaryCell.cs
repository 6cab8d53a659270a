/*
 * Defines a message-list cell whose look depends on three bindable flags. Each change to Unread,
 * IsEditMode or IsSelectedForEdit runs UpdateState, which sets the title's weight and the
 * selection mark. Title and time are bound by path to the cell's BindingContext, and the Delete
 * action parses ConversationIdString only when it is tapped.
 */
using System;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.EventArguments;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    /// <summary>
    /// A row of the message list: title and time of a conversation summary, bold while unread,
    /// a selection mark in edit mode and a Delete context action that raises ItemDeleted with the conversation id.
    /// </summary>
    public class MessageSummaryCell : ViewCell
    {
        /// <summary>
        /// Has no change callback; it is read only when Delete is tapped.
        /// </summary>
        public static readonly BindableProperty ConversationIdStringProperty =
            BindableProperty.Create(nameof(ConversationIdString), typeof(string), typeof(MessageSummaryCell), null);

        /// <summary>
        /// The three flags share OnStateChanged, which fires only when a value actually changes, so
        /// at the false defaults UpdateState hasn't run yet.
        /// </summary>
        public static readonly BindableProperty UnreadProperty =
            BindableProperty.Create(nameof(Unread), typeof(bool), typeof(MessageSummaryCell), false, propertyChanged: OnStateChanged);

        public static readonly BindableProperty IsEditModeProperty =
            BindableProperty.Create(nameof(IsEditMode), typeof(bool), typeof(MessageSummaryCell), false, propertyChanged: OnStateChanged);

        public static readonly BindableProperty IsSelectedForEditProperty =
            BindableProperty.Create(nameof(IsSelectedForEdit), typeof(bool), typeof(MessageSummaryCell), false, propertyChanged: OnStateChanged);

        public event EventHandler<ItemDeletedEventArgs> ItemDeleted;

        private readonly Label _titleLabel;
        private readonly Label _selectedLabel;

        public string ConversationIdString
        {
            get { return (string)GetValue(ConversationIdStringProperty); }
            set { SetValue(ConversationIdStringProperty, value); }
        }

        public bool Unread
        {
            get { return (bool)GetValue(UnreadProperty); }
            set { SetValue(UnreadProperty, value); }
        }

        public bool IsEditMode
        {
            get { return (bool)GetValue(IsEditModeProperty); }
            set { SetValue(IsEditModeProperty, value); }
        }

        public bool IsSelectedForEdit
        {
            get { return (bool)GetValue(IsSelectedForEditProperty); }
            set { SetValue(IsSelectedForEditProperty, value); }
        }

        public MessageSummaryCell()
        {
            // Starts hidden, and the title starts unbolded, matching the all-false defaults, since
            // nothing calls UpdateState until a flag changes.
            _selectedLabel = new Label { Text = "Selected", TextColor = ColorResources.BackgroundBlue, IsVisible = false };
            _titleLabel = new Label { TextColor = ColorResources.DarkText };
            // Paths are strings looked up on the BindingContext; a wrong name leaves the label
            // empty without an error.
            _titleLabel.SetBinding(Label.TextProperty, "Title");
            var timeLabel = new Label { TextColor = ColorResources.GreyText };
            timeLabel.SetBinding(Label.TextProperty, "FormattedTimestamp");

            View = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 5),
                Children = { _selectedLabel, _titleLabel, timeLabel }
            };

            var deleteAction = new MenuItem { Text = "Delete", IsDestructive = true };
            // With no subscriber, the whole call is skipped, the parse included; otherwise
            // Guid.Parse throws if ConversationIdString is null or not a valid Guid.
            deleteAction.Clicked += (sender, e) => ItemDeleted?.Invoke(this, new ItemDeletedEventArgs(Guid.Parse(ConversationIdString)));
            ContextActions.Add(deleteAction);
        }

        private static void OnStateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((MessageSummaryCell)bindable).UpdateState();
        }

        private void UpdateState()
        {
            _titleLabel.FontAttributes = Unread ? FontAttributes.Bold : FontAttributes.None;
            // Shown only while both flags hold; for example, IsSelectedForEdit true with
            // IsEditMode false leaves it hidden.
            _selectedLabel.IsVisible = IsEditMode && IsSelectedForEdit;
        }
    }
}
