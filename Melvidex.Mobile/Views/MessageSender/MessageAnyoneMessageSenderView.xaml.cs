/*
 * A message composer bar: an editor and a send button sit in an absolute layout whose height
 * switches between one-line and two-line sizes as the editor reports line-count changes.
 * SetViewModel stamps the conversation id on the view model and binds it. Sending clears the
 * editor and collapses it to one line. Keyboard control differs by platform: Android uses a
 * keyboard service, while iOS keeps the editor focused or releases it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Melvidex.Mobile.Contracts;

namespace Melvidex.Mobile.Views.MessageSender
{
	[XamlFilePath ("Views\\MessageSender\\MessageAnyoneMessageSenderView.xaml")]
	public partial class MessageAnyoneMessageSenderView : MelvidexContentView
	{
		const int TopBottomMargin = 5;
		const int LeftColumnWidth = 7;
		const int PriorityHeight = 43;
		const int RightColumnWidth = 45;
		const int MessageBoxHeightOneLine = 37;
		const int MessageBoxHeightTwoLine = 55;

		MessageAnyoneMessageSenderViewModel ViewModel => BindingContext as MessageAnyoneMessageSenderViewModel;

		void ShowKeyboardForcedOn()
		{
			if (Device.OS == TargetPlatform.Android) {
				var keyboardService = DependencyService.Get<IKeyboardService> ();
				// On Android the keyboard is not forced open on small screens.
				if (keyboardService != null && !App.IsSmallScreen) {
					keyboardService.ShowKeyboardForcedOn ();
				}
			} else if (Device.OS == TargetPlatform.iOS) {
				_sendMessageEditor.DisableUnfocusAndMaintainFocus ();
			}
		}

		void ShowKeyboardForcedOff()
		{
			if (Device.OS == TargetPlatform.Android) {
				var keyboardService = DependencyService.Get<IKeyboardService> ();
				if (keyboardService != null) {
					keyboardService.HideKeyboard ();
				}
			} else if (Device.OS == TargetPlatform.iOS) {
				_sendMessageEditor.EnableUnfocusAndUnfocusView ();
			}
		}

		bool _isOneLine = true;

		public MessageAnyoneMessageSenderView ()
		{
			InitializeComponent ();
			_sendMessageEditor.Focused += HandleFocused;
			_sendMessageEditor.LineCountChanged += HandleLineCountChanged;
		}

		public void SetViewModel (MessageAnyoneMessageSenderViewModel vm, Guid conversationId)
		{
			vm.ConversationId = conversationId;
			BindingContext = vm;
		}

		void HandleLineCountChanged (object sender, MelvidexEditor.LineCountChangedEventArgs e)
		{
			HandleLineCountChange (e.LineCount);
		}

		void HandleLineCountChange(int lineCount)
		{
			var wasOneLine = _isOneLine;
			// A count of 0 or 1 gives one-line mode, and 2 or more gives two-line mode, so the
			// layout only changes when this threshold is crossed.
			_isOneLine = lineCount < 2;

			// Are we transitioning between one and two line mode?
			if (wasOneLine != _isOneLine) {
				// Our height has changed
				InvalidateLayout ();
			}
		}

		protected override void LayoutChildren (double x, double y, double width, double height)
		{
			base.LayoutChildren (x, y, width, height);

			var textHeight = _isOneLine ? MessageBoxHeightOneLine : MessageBoxHeightTwoLine;

			// Column 2
			AbsoluteLayout.SetLayoutFlags (_sendMessageEditor, AbsoluteLayoutFlags.None);
			// With width 320, the editor sits at x=7, y=5, and is 320-7-45=268 wide and 37 or 55
			// tall.
			AbsoluteLayout.SetLayoutBounds (_sendMessageEditor, new Rectangle (LeftColumnWidth, TopBottomMargin, width - LeftColumnWidth - RightColumnWidth, textHeight));
			AbsoluteLayout.SetLayoutFlags (_sendButton, AbsoluteLayoutFlags.None);
			// The button fills the full bar height: 2*5+37=47 in one-line mode, or 65 in two-line
			// mode.
			AbsoluteLayout.SetLayoutBounds (_sendButton, new Rectangle (width - RightColumnWidth, 0, RightColumnWidth, 2 * TopBottomMargin + textHeight));

			_rootLayout.HeightRequest = textHeight + 2 * TopBottomMargin;
		}

		void OnSendMessageButtonClicked (object sender, EventArgs e)
		{
			// Focusing fires HandleFocused, which forces the keyboard on.
			_sendMessageEditor.Focus ();

			if (!string.IsNullOrWhiteSpace (ViewModel.MessageText)) {
				ViewModel.SendMessage ();

				_sendMessageEditor.Text = "";
				// Clearing the text resets to one-line mode directly, which triggers a relayout if
				// the editor was in two-line mode.
				HandleLineCountChange (0);

				if (App.IsSmallScreen) {
					// On small screens, focus is dropped after sending, which hides the keyboard.
					RequestLoseFocus ();
				}
			}
		}

		public void RequestLoseFocus ()
		{
			ShowKeyboardForcedOff ();
			_sendMessageEditor.Unfocus ();
		}

		void HandleFocused (object sender, FocusEventArgs e)
		{
			ShowKeyboardForcedOn ();
		}

		public void OnBackButtonPressed ()
		{
			ShowKeyboardForcedOff ();
		}

		public void OnDisappearing ()
		{
			ShowKeyboardForcedOff ();
		}

		void EditMessageHandleTextChanged (object sender, TextChangedEventArgs e)
		{
			ViewModel.MessageTextChanged ();
		}
	}
}
