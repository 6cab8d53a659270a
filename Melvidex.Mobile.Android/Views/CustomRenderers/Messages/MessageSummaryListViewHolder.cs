/*
 * Binds one message-summary row to its MessageSummary and lets the user swipe the row left to
 * reveal a 100 dp delete button. Touches on RootLayout go first to a gesture detector. Its scroll
 * callback adds up the horizontal drag in _totalX and resizes the row's right margin. When the
 * finger lifts or the gesture is cancelled, HandleScrollFinished snaps the row fully open or
 * closed. Opening calls the adapter so that other rows close. Property changes on the bound model
 * switch the edit-mode checkbox and background, and a delete click publishes a
 * ConversationDeleteEvent.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Support.V4.View;
using Android.Transitions;
using Android.Views;
using Android.Widget;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Resources;
using Xamarin.Forms.Platform.Android;

namespace Melvidex.Mobile.Android.Views.CustomRenderers.Messages
{
    public class MessageSummaryListViewHolder : Java.Lang.Object
    {
        private MessageSummaryListViewAdapter _parentAdapter;
        private MessageSummary _mesageSummary;
        /// <summary>
        /// Receives every touch on RootLayout through MyOnTouchListener and calls back into
        /// MyRowGestureListener.
        /// </summary>
        private GestureDetectorCompat _gestureDetector;
        /// <summary>
        /// Drag distance in pixels, positive when the finger moves left, since Android reports
        /// scroll distance as previous minus current position. It is 0 when closed and
        /// _buttonTotalWidth after a snap open.
        /// </summary>
        private float _totalX;
        /// <summary>
        /// Width of the revealed delete area: 100 dp converted to pixels once, at construction.
        /// </summary>
        private float _buttonTotalWidth;
        private bool _open = false;
        private bool _isScrolling = false;

        /// <summary>
        /// Resolved through the DependencyService container on every access rather than cached.
        /// </summary>
        private IEventPublisher EventPublisher => MelvidexContainer.Resolve<IEventPublisher>();
        private Melvidex.Mobile.Contracts.IContainer MelvidexContainer => Xamarin.Forms.DependencyService.Get<Melvidex.Mobile.Contracts.IContainer>();

        public MessageSummary MessageSummary => _mesageSummary;

        public RelativeLayout CellContainer { get; set; }
        public RelativeLayout RootLayout { get; set; }
        public ProgressBar LoadingMoreSpinner { get; set; }
        public ImageView EditSelectionIcon { get; set; }
        public ImageView Icon { get; set; }
        public TextView TitleTextView { get; set; }
        public TextView TimestampTextView { get; set; }
        public TextView SubjectFromTextView { get; set; }
        public TextView SubjectTextView { get; set; }
        public TextView LastSenderTextView { get; set; }
        public TextView LastSenderMessageTextView { get; set; }
        public TextView SummaryTextView { get; set; }
        public RelativeLayout DeleteButton { get; set; }
        public TextView DeleteTextView { get; set; }

        public MessageSummaryListViewHolder(View view, MessageSummaryListViewAdapter parentAdapter)
        {
            _parentAdapter = parentAdapter;

            CellContainer = view.FindViewById<RelativeLayout>(Resource.Id.messageSummaryCellContainer);
            RootLayout = view.FindViewById<RelativeLayout>(Resource.Id.messageSummaryRootLayout);
            LoadingMoreSpinner = view.FindViewById<ProgressBar>(Resource.Id.messageSummaryLoadMoreSpinner);
            Icon = view.FindViewById<ImageView>(Resource.Id.messageSummaryIcon);
            EditSelectionIcon = view.FindViewById<ImageView>(Resource.Id.messageSummaryEditSelectionIcon);
            TitleTextView = view.FindViewById<TextView>(Resource.Id.messageSummaryTitleText);
            TimestampTextView = view.FindViewById<TextView>(Resource.Id.messageSummaryTimestampText);
            SubjectFromTextView = view.FindViewById<TextView>(Resource.Id.messageSummarySubjectFromText);
            SubjectTextView = view.FindViewById<TextView>(Resource.Id.messageSummarySubjectText);
            LastSenderTextView = view.FindViewById<TextView>(Resource.Id.messageSummaryLastSenderText);
            LastSenderMessageTextView = view.FindViewById<TextView>(Resource.Id.messageSummaryLastSenderMessageText);
            SummaryTextView = view.FindViewById<TextView>(Resource.Id.messageSummarySummaryText);
            DeleteButton = view.FindViewById<RelativeLayout>(Resource.Id.messageSummaryDeleteButton);
            DeleteTextView = view.FindViewById<TextView>(Resource.Id.messageSummaryDeleteText);
            // The handler reads _mesageSummary when clicked, so it deletes whichever summary the
            // holder is bound to at that moment.
            DeleteButton.Click += DeleteButton_Click;
            _buttonTotalWidth = AndroidConverters.ConvertDPToPixels(100);

            _gestureDetector = new GestureDetectorCompat(view.Context, new MyRowGestureListener(this));
            MyOnTouchListener touchListener = new MyOnTouchListener(this);
            RootLayout.SetOnTouchListener(touchListener);
            // Stores the holder on the view so it can later be read back from that view.
            view.Tag = this;
        }

        /// <summary>
        /// Rebinds a reused holder. The old model's handler is removed first, so the old model can
        /// no longer restyle this row. Null clears the binding without subscribing.
        /// </summary>
        internal void SetupViewModelWatcher(MessageSummary messageSummary)
        {
            if (_mesageSummary != null)
            {
                _mesageSummary.PropertyChanged -= MessageSummary_PropertyChanged;
            }

            _mesageSummary = messageSummary;

            if (_mesageSummary != null)
            {
                _mesageSummary.PropertyChanged += MessageSummary_PropertyChanged;
            }
        }

        private void MessageSummary_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any other property are ignored here.
            if (e.PropertyName == nameof(_mesageSummary.IsSelectedForEdit))
            {
                if (_mesageSummary.IsSelectedForEdit)
                {
                    EditSelectionIcon.SetImageResource(Resource.Drawable.edit_menu_checked);
                    RootLayout.SetBackgroundColor(ColorResources.EditCellSelectedBlueBackground.ToAndroid());
                }
                else
                {
                    EditSelectionIcon.SetImageResource(Resource.Drawable.edit_menu_unchecked);
                    RootLayout.SetBackgroundColor(ColorResources.White.ToAndroid());
                }

                RootLayout.Invalidate();
                RootLayout.ForceLayout();
            }
            else if (e.PropertyName == nameof(_mesageSummary.IsEditMode))
            {
                // Entering or leaving edit mode also resets the background and closes any open
                // swipe, so no delete button stays visible.
                if (_mesageSummary.IsEditMode)
                {
                    EditSelectionIcon.Visibility = ViewStates.Visible;
                }
                else
                {
                    EditSelectionIcon.Visibility = ViewStates.Gone;
                }

                RootLayout.SetBackgroundColor(ColorResources.White.ToAndroid());
                SlideRight();
                RootLayout.Invalidate();
                RootLayout.ForceLayout();
            }
        }

        /// <summary>
        /// Snaps to an end state with a hysteresis threshold. With a width of 300 px, a closed row
        /// opens only if dragged past 100 px. An open row starts at 300 and stays open only while
        /// _totalX stays above 200, so dragging right by 100 px or more closes it.
        /// </summary>
        private void HandleScrollFinished()
        {
            if (_open)
            {
                if (_totalX > (2f * _buttonTotalWidth) / 3f)
                {
                    SlideLeft();
                    _totalX = _buttonTotalWidth;
                }
                else
                {
                    SlideRight();
                    _totalX = 0;
                }
            }
            else
            {
                if (_totalX > _buttonTotalWidth / 3f)
                {
                    SlideLeft();
                    _totalX = _buttonTotalWidth;
                }
                else
                {
                    SlideRight();
                    _totalX = 0;
                }
            }
        }

        /// <summary>
        /// Closes at once with no transition and resets the drag state, so the next swipe starts
        /// from zero.
        /// </summary>
        public void SlideRight()
        {
            ViewGroup.MarginLayoutParams lp = (ViewGroup.MarginLayoutParams)RootLayout.LayoutParameters;
            lp.SetMargins(0, 0, 0, 0);
            RootLayout.LayoutParameters = lp;
            _open = false;
            _totalX = 0;
        }

        /// <summary>
        /// Does nothing in edit mode, so the row cannot open while items are being selected.
        /// </summary>
        private void SlideLeft()
        {
            if (!_mesageSummary.IsEditMode)
            {
                float targetMargin = _buttonTotalWidth;
                AutoTransition transition = new AutoTransition();
                // Animates only the margin change of RootLayout inside CellContainer, not the
                // layout of its children.
                transition.ExcludeChildren(RootLayout, true);
                TransitionManager.BeginDelayedTransition(CellContainer, transition);
                ViewGroup.MarginLayoutParams lp = (ViewGroup.MarginLayoutParams)RootLayout.LayoutParameters;
                // Shifts the whole row left by the button width. A negative left margin and an
                // equal right margin keep its width unchanged while exposing the delete area.
                lp.SetMargins((int)targetMargin * -1, 0, (int)targetMargin, 0);
                RootLayout.LayoutParameters = lp;
                _open = true;
                // Tells the adapter to close the other rows, so only the row being opened is left
                // open.
                _parentAdapter.ForceAllOthersClosed(_mesageSummary);
            }
        }

        /// <summary>
        /// Follows the finger during a drag. Only values strictly between 0 and the button width
        /// change the right margin. Values outside that range leave the last margin in place until
        /// the snap.
        /// </summary>
        private void FreeScroll(float x)
        {
            if (!_mesageSummary.IsEditMode)
            {
                if (x < _buttonTotalWidth)
                {
                    if (x > 0)
                    {
                        int targetMargin = (int)x;
                        ViewGroup.MarginLayoutParams lp = (ViewGroup.MarginLayoutParams)RootLayout.LayoutParameters;
                        // The left margin is kept, so an open row, which already has a negative
                        // left margin, adjusts only its right margin while being dragged.
                        lp.SetMargins(lp.LeftMargin, 0, targetMargin, 0);
                        RootLayout.LayoutParameters = lp;
                    }
                }
            }
        }

        public class MyOnTouchListener
           : Java.Lang.Object, View.IOnTouchListener
        {
            private MessageSummaryListViewHolder _parent;

            public MyOnTouchListener(MessageSummaryListViewHolder parent)
            {
                _parent = parent;
            }

            /// <summary>
            /// Returning false for unconsumed events lets other handlers still see them.
            /// </summary>
            public bool OnTouch(View v, MotionEvent e)
            {
                // The detector consumes down events because OnDown returns true, and it consumes
                // tap releases through OnSingleTapUp. The Up branch below therefore mainly runs
                // when a drag ends.
                if (_parent._gestureDetector.OnTouchEvent(e))
                {
                    return true;
                }
                else if (e.Action == MotionEventActions.Up)
                {
                    // Snaps only if a scroll happened, so a plain release does not move the row.
                    if (_parent._isScrolling)
                    {
                        _parent._isScrolling = false;
                        _parent.HandleScrollFinished();
                    }

                    _parent.RootLayout.SetBackgroundColor(ColorResources.White.ToAndroid());
                }
                else if (e.Action == MotionEventActions.Cancel)
                {
                    if (_parent._isScrolling)
                    {
                        _parent._isScrolling = false;
                        _parent.HandleScrollFinished();
                    }

                    // A cancel may arrive after the pressed highlight was shown, so the background
                    // is restored to match the current selection state.
                    if (_parent.MessageSummary.IsSelectedForEdit)
                    {
                        _parent.RootLayout.SetBackgroundColor(ColorResources.EditCellSelectedBlueBackground.ToAndroid());
                    }
                    else
                    {
                        _parent.RootLayout.SetBackgroundColor(ColorResources.White.ToAndroid());
                    }
                }

                return false;
            }
        }

        public class MyRowGestureListener
            : GestureDetector.SimpleOnGestureListener
        {
            private MessageSummaryListViewHolder _parent;

            public MyRowGestureListener(MessageSummaryListViewHolder parent)
            {
                _parent = parent;
            }

            public override bool OnSingleTapUp(MotionEvent e)
            {
                // A tap on an open row does not select it.
                if (!_parent._open)
                {
                    _parent?._parentAdapter?.ListView?.NotifyItemSelected(_parent._mesageSummary);
                }

                return true;
            }

            /// <summary>
            /// Shows the pressed colour while a press is held before it turns into a tap or scroll.
            /// </summary>
            public override void OnShowPress(MotionEvent e)
            {
                _parent.RootLayout.SetBackgroundColor(ColorResources.SummaryListPressedBackground.ToAndroid());
                base.OnShowPress(e);
            }

            /// <summary>
            /// Claiming the down event makes Android deliver the rest of the gesture to this row.
            /// </summary>
            public override bool OnDown(MotionEvent e)
            {
                return true;
            }

            /// <summary>
            /// A drag removes the pressed highlight and marks that a snap is needed when the
            /// gesture ends.
            /// </summary>
            public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
            {
                _parent.RootLayout.SetBackgroundColor(ColorResources.White.ToAndroid());
                _parent._isScrolling = true;
                // Horizontal drag is accumulated. Vertical distance is ignored here.
                _parent._totalX += distanceX;
                _parent.FreeScroll(_parent._totalX);
                return true;
            }
        }

        /// <summary>
        /// Publishes the conversation id of the currently bound summary; this handler changes
        /// nothing in the row itself.
        /// </summary>
        private void DeleteButton_Click(object sender, EventArgs e)
        {
            EventPublisher.Publish<ConversationDeleteEvent, Guid>(_mesageSummary.ConversationId);
        }
    }
}
