/*
 * Shows the compose area and its row of priority buttons according to the bound
 * ComposeMessageViewModel. When the binding context changes, or the view model reports a change to
 * MessageType, ShowPrioritySelection or IsPatientMessage, RefreshPriorityView sets which parts are
 * visible and forces a new layout pass. LayoutChildren then places the message area and four equal
 * priority buttons at absolute bounds, and drops the left column when the message type is
 * MessageAnyone. RequestFocus and RequestLoseFocus let callers move focus to or from the editor.
 */
namespace Melvidex.Mobile.Views.MessageSender
{
  using System;
  using System.ComponentModel;

  using Xamarin.Forms;
  using Xamarin.Forms.Xaml;

  using Melvidex.Mobile.Models.Enum;
  using Melvidex.Mobile.ViewModels;

  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ComposeMessageSenderView : ContentView
  {
    /// <summary>
    /// Fixed sizes LayoutChildren uses to split the view into a left column, the message area and a
    /// right column, and to set the height of the priority row.
    /// </summary>
    private const int TopBottomMargin    = 5;
    private const int LeftColumnWidth    = 44;
    private const int PriorityHeight     = 43;
    private const int RightColumnWidth   = 45;

    #region Fields

    #endregion

    #region Properties

    /// <summary>
    /// Gets the ViewModel object that is bound to this view.
    /// </summary>
    /// <value>The ViewModel object</value>
    public ComposeMessageViewModel ViewModel
    {
      // Yields null when the binding context is unset or is not a ComposeMessageViewModel, so
      // RefreshPriorityView and LayoutChildren test for null first.
      get { return this.BindingContext as ComposeMessageViewModel; }
    }

    #endregion

    #region Construction

    // -------------------------------------------------------------------
    // Constructor
    // -------------------------------------------------------------------
    public ComposeMessageSenderView()
    {
      this.InitializeComponent();

      this.BindingContextChanged += this.ComposeMessageSenderView_BindingContextChanged;

      // Runs before any view model is bound, so it takes the null branch and hides the priority
      // selection.
      this.RefreshPriorityView();
    }

    private void ComposeMessageSenderView_BindingContextChanged(object sender, EventArgs e)
    {
      if (this.ViewModel != null)
      {
        // The subscription lets later property changes refresh the view, and the immediate refresh
        // applies the new model's current state.
        this.ViewModel.PropertyChanged += this.ViewModel_PropertyChanged;
        this.RefreshPriorityView();
      }
    }

    #endregion

    #region Public Methods

    private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Names are compared as literal strings, and only these three affect visibility.
      if (e.PropertyName == "MessageType"
        || e.PropertyName == "ShowPrioritySelection"
        || e.PropertyName == "IsPatientMessage")
      {
        this.RefreshPriorityView();
      }
    }

    #endregion

    #region Methods

    private void OnPriorityButtonClicked(object sender, EventArgs e)
    {
      if (this.ViewModel.MessageType != MessageType.MessageAnyone)
      {
      }
    }

    private void RefreshPriorityView()
    {
      if (this.ViewModel == null)
      {
        this._prioritySelectionLayout.IsVisible = false;
      }
      else
      {
        // For MessageAnyone the selection layout is left untouched and keeps whatever visibility
        // it already had.
        if (this.ViewModel.MessageType == MessageType.MessageAnyone)
        {
          this._closeImageButton.IsVisible = false;
          this._selectedPriorityImageButton.IsVisible = false;
        }
        else
        {
          this._closeImageButton.IsVisible = true;
          this._selectedPriorityImageButton.IsVisible = true;

          // The priority choices show only when both flags are true.
          this._prioritySelectionLayout.IsVisible = this.ViewModel.ShowPrioritySelection
            && this.ViewModel.IsPatientMessage;
        }
      }


      // Makes LayoutChildren run again so the left column width follows the current message type.
      this.ForceLayout();
    }

    protected override void LayoutChildren(double x, double y, double width, double height)
    {
      base.LayoutChildren(x, y, width, height);

      // The left column collapses to 0 only for MessageAnyone; with no view model it stays 44.
      int leftPriorityColumnWidth = this.ViewModel != null && this.ViewModel.MessageType == MessageType.MessageAnyone
         ? 0
         : LeftColumnWidth;


      AbsoluteLayout.SetLayoutFlags(this._messageLayout, AbsoluteLayoutFlags.None);
      // Example: width 400, height 100 and a left column of 44 put the message area at (44,5),
      // 400-44-45 = 311 wide and 100-10 = 90 high.
      AbsoluteLayout.SetLayoutBounds(
        this._messageLayout,
        new Rectangle(leftPriorityColumnWidth, TopBottomMargin, width - leftPriorityColumnWidth - RightColumnWidth, height - (TopBottomMargin * 2)));

      double prioritySelectionWidth = width - leftPriorityColumnWidth;
      // In the same example the row is 356 wide and each button (int)(356/4) = 89, so truncation
      // can leave up to 3 units unused on the right.
      var priorityButtonWidth = (int)(prioritySelectionWidth / 4);

      AbsoluteLayout.SetLayoutFlags(this._prioritySelectionLayout, AbsoluteLayoutFlags.None);
      AbsoluteLayout.SetLayoutBounds(
        this._prioritySelectionLayout,
        new Rectangle(leftPriorityColumnWidth, 0, prioritySelectionWidth, PriorityHeight));


      // The four buttons sit left to right as stat, asap, ayc and fyi, at multiples of the button
      // width.
      AbsoluteLayout.SetLayoutFlags(this._priorityStat, AbsoluteLayoutFlags.None);
      AbsoluteLayout.SetLayoutBounds(
        this._priorityStat,
        new Rectangle(0, 0, priorityButtonWidth, PriorityHeight));

      AbsoluteLayout.SetLayoutFlags(this._priorityAsap, AbsoluteLayoutFlags.None);
      AbsoluteLayout.SetLayoutBounds(
        this._priorityAsap,
        new Rectangle(priorityButtonWidth, 0, priorityButtonWidth, PriorityHeight));

      AbsoluteLayout.SetLayoutFlags(this._priorityAyc, AbsoluteLayoutFlags.None);
      AbsoluteLayout.SetLayoutBounds(
        this._priorityAyc,
        new Rectangle(priorityButtonWidth * 2, 0, priorityButtonWidth, PriorityHeight));

      AbsoluteLayout.SetLayoutFlags(this._priorityFyi, AbsoluteLayoutFlags.None);
      AbsoluteLayout.SetLayoutBounds(
        this._priorityFyi,
        new Rectangle(priorityButtonWidth * 3, 0, priorityButtonWidth, PriorityHeight));
    }

    private void OnSendAttachmentButtonClicked(object sender, EventArgs e)
    {
    }

    public void RequestFocus()
    {
      // Focus is set before the editor call that keeps it, and RequestLoseFocus runs the opposite
      // pair in the same order.
      this._sendMessageEditor.Focus();
      this._sendMessageEditor.DisableUnfocusAndMaintainFocus();
    }

    public void RequestLoseFocus()
    {
      this._sendMessageEditor.Unfocus();
      this._sendMessageEditor.EnableUnfocusAndUnfocusView();
    }

    #endregion
  }
}
