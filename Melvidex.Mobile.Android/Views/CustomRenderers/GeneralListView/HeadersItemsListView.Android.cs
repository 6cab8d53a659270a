/*
 * Shows an Android ListView for the shared HeadersItemsListView element, using three kinds of row:
 * header, content and indented. The adapter holds its own list copied from the element's Items.
 * The renderer keeps that copy in step in two ways. CollectionChanged events make single-item
 * edits, and ListChanged events or a new Items value make a full reload. All of this work is
 * queued onto the main thread. GetView reuses one inflated cell layout for every row. It hides all
 * widgets, then shows only those that match the row's view-model type. Taps are sent back to the
 * element by position.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.ViewModels;

using Android.Views;
using Android.Runtime;
using Android.App;
using Melvidex.Mobile.Views.CustomRenderers;

namespace Melvidex.Mobile.Android.Views.CustomRenderers.GeneralListView
{
    public class HeadersItemsListViewAdapter : BaseAdapter<HeadersItemsListViewCellViewModel>
    {
        /// <summary>
        /// All three row heights are currently 40 dp. They are converted to pixels once, when the
        /// class is first used.
        /// </summary>
        static readonly int HeaderHeight = AndroidConverters.ConvertDPToPixels (40);
        static readonly int CellHeight = AndroidConverters.ConvertDPToPixels(40);
        static readonly int IndentedCellHeight = AndroidConverters.ConvertDPToPixels(40);

        readonly Activity _context;
        private HeadersItemsListView _view;

		/// <summary>
		/// This list starts empty, so Count is 0 and no rows show when the adapter is built with a
		/// null view.
		/// </summary>
		IList<HeadersItemsListViewCellViewModel> _tableItems = new List<HeadersItemsListViewCellViewModel>();

        public HeadersItemsListViewAdapter (Activity context, HeadersItemsListView view)
        {
            _context = context;

            _view = view;
            if (_view != null)
            {
                // ToList takes a separate copy. InsertItem, RemoveItem and Reset change only this
                // copy, never the element's Items.
                _tableItems = _view.Items.ToList();
            }
		}

        /// <summary>
        /// The index must be between 0 and Count, or List throws. The caller must call
        /// NotifyDataSetChanged afterwards for the ListView to redraw.
        /// </summary>
        public void InsertItem(int index, HeadersItemsListViewCellViewModel item)
		{
            _tableItems.Insert(index, item);
		}

        public void Reload()
        {
            if (_view != null)
            {
                // Don't bounce to the bottom if we are already scrolled up (since they are reverse the last item will be unmodified
                var wasScrolledDownBefore = _tableItems != null && _tableItems.Count > 0 && _tableItems[_tableItems.Count - 1] is HeadersItemsListViewContentCellViewModel;

                _tableItems = _view.Items.ToList();
                NotifyDataSetChanged();

                // Count > 0 is checked before the scroll, so the handler's Count - 1 is never -1
                // on this path.
                if (wasScrolledDownBefore && _tableItems.Count > 0 && !(_tableItems[_tableItems.Count - 1] is HeadersItemsListViewContentCellViewModel))
                {
                    InvokeScrollToBottom();
                }
            }
        }

        public event EventHandler ScrollToBottom;

        private void InvokeScrollToBottom()
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var handler = ScrollToBottom;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void RemoveItem(int index)
		{
            _tableItems.RemoveAt(index);
		}

        /// <summary>
        /// This clears only the local copy. Rows come back only when Reload copies Items again.
        /// </summary>
        public void Reset()
        {
            _tableItems.Clear();
        }

        public override HeadersItemsListViewCellViewModel this[int position]
        {
            get { return _tableItems[position]; }
        }

        /// <summary>
        /// The position is used as the id, so ids shift whenever a row is inserted or removed above
        /// a given row.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override int Count
        {   
            get { return _tableItems.Count; }
        }

        /// <summary>
        /// convertView may be a recycled row that showed a different cell type. For that reason
        /// every call re-applies fonts and colors and hides all widgets before setting up the
        /// current type.
        /// </summary>
        public override global::Android.Views.View GetView(int position, global::Android.Views.View convertView, ViewGroup parent)
        {
            var item = _tableItems[position]; 
            var view = convertView;
            if (view == null)
            {   
                // Inflating requires _context to be a non-null Activity. The renderer passes
                // Forms.Context cast with "as", which gives null for any other context.
                view = _context.LayoutInflater.Inflate(Resource.Layout.HeadersItemsListViewCell, null);
            }

            var root = view.FindViewById<global::Android.Widget.RelativeLayout>(Resource.Id.RootLayout);

            var mainImageView = view.FindViewById<ImageView>(Resource.Id.MainImageView);
            var headerTextView = view.FindViewById<TextView>(Resource.Id.HeaderTextView);

            var contentTextView = view.FindViewById<TextView>(Resource.Id.ContentTextView);
            var contentSecondaryTextView = view.FindViewById<TextView>(Resource.Id.ContentSecondaryTextView);

            var indentedTextView = view.FindViewById<TextView>(Resource.Id.IndentedTextView);
            var indentedSecondaryTextView = view.FindViewById<TextView>(Resource.Id.IndentedSecondaryTextView);


            SetTextSize(headerTextView, FontResources.PreferencesHeaderFont);
            headerTextView.SetTextColor(ColorResources.LighterGreyText.ToAndroid());
  
            SetTextSize(contentTextView, FontResources.PatientCensusNameFont);
            contentTextView.SetTextColor(ColorResources.DarkText.ToAndroid());

            SetTextSize(contentSecondaryTextView, FontResources.PatientCensusNameFont);
            contentSecondaryTextView.SetTextColor(ColorResources.StandardBlueText.ToAndroid());

            SetTextSize(indentedTextView, FontResources.Standard);
            indentedTextView.SetTextColor(ColorResources.DarkText.ToAndroid());

            SetTextSize(indentedSecondaryTextView, FontResources.Standard);
            indentedSecondaryTextView.SetTextColor(ColorResources.DarkText.ToAndroid());

            mainImageView.Visibility = ViewStates.Gone;

            headerTextView.Visibility = ViewStates.Gone;

            contentTextView.Visibility = ViewStates.Gone;
            contentSecondaryTextView.Visibility = ViewStates.Gone;

            indentedTextView.Visibility = ViewStates.Gone;
            indentedSecondaryTextView.Visibility = ViewStates.Gone;

            // An item matching none of the three types comes back with every widget hidden. Its
            // height and background are left as the inflated or recycled view had them.
            if (item is HeadersItemsListViewHeaderCellViewModel)
            {
                var headerViewModel = (HeadersItemsListViewHeaderCellViewModel)item;

                root.LayoutParameters = new AbsListView.LayoutParams(LinearLayout.LayoutParams.MatchParent, HeaderHeight);
                root.SetBackgroundDrawable(new ColorDrawable(ColorResources.LightGreyBackground.ToAndroid()));

                headerTextView.Text = headerViewModel.Text;
                headerTextView.Visibility = ViewStates.Visible;
            }
            else if (item is HeadersItemsListViewContentCellViewModel)
            {
                var contentViewModel = (HeadersItemsListViewContentCellViewModel)item;

                root.LayoutParameters = new AbsListView.LayoutParams(LinearLayout.LayoutParams.MatchParent, CellHeight);
                root.SetBackgroundResource(Resource.Drawable.WhiteOutlineBackgroundCell);

                contentTextView.Text = contentViewModel.Text;
                contentSecondaryTextView.Text = contentViewModel.SecondaryText;

                mainImageView.Visibility = ViewStates.Visible;

                contentTextView.Visibility = ViewStates.Visible;
                contentSecondaryTextView.Visibility = ViewStates.Visible;
            }
            else if (item is HeadersItemsListViewIndentedCellViewModel)
            {
                var indentedViewModel = (HeadersItemsListViewIndentedCellViewModel)item;

                root.LayoutParameters = new AbsListView.LayoutParams(LinearLayout.LayoutParams.MatchParent, IndentedCellHeight);

                // Indented rows without an OnSelected handler get the outlined cell background.
                // Rows that have a handler get plain white instead.
                if (indentedViewModel.OnSelected == null)
                {
                    root.SetBackgroundResource(Resource.Drawable.WhiteOutlineBackgroundCell);
                }
                else
                {
                    root.SetBackgroundDrawable(new ColorDrawable(ColorResources.White.ToAndroid()));
                }

                indentedTextView.Text = indentedViewModel.Text;
                indentedSecondaryTextView.Text = indentedViewModel.SecondaryText;

                indentedTextView.Visibility = ViewStates.Visible;
                indentedSecondaryTextView.Visibility = ViewStates.Visible;
            }

            return view;
        }

        void SetBoldFont(TextView textView)
        {
            textView.SetTypeface (textView.Typeface, TypefaceStyle.Bold);
        }

        void SetNormalFont(TextView textView)
        {
            textView.SetTypeface(textView.Typeface, TypefaceStyle.Normal);
        }

        /// <summary>
        /// This sets both the font's typeface, forcing Normal style, and its size in dip. Calling
        /// it therefore cancels any earlier SetBoldFont on the same TextView.
        /// </summary>
        void SetTextSize(TextView textView, Font font)
        {
            textView.SetTypeface(font.ToTypeface(), TypefaceStyle.Normal);
            textView.SetTextSize(global::Android.Util.ComplexUnitType.Dip, font.ToScaledPixel());
        }
	}

    public class HeadersItemsListViewRenderer : ViewRenderer<HeadersItemsListView, global::Android.Widget.ListView>
    {
        public HeadersItemsListViewRenderer()
            : base()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<HeadersItemsListView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                
                // The ListView, its divider and its adapter are created only when a new element
                // arrives. Without that element there is no adapter for the handlers below to use.
                var listView = new global::Android.Widget.ListView(Xamarin.Forms.Forms.Context);
				listView.Divider = new ColorDrawable(ColorResources.ListDividerColor.ToAndroid());

				listView.DividerHeight = AndroidConverters.ConvertDPToPixels(1);
				listView.SetBackgroundColor(ColorResources.WhiteListBackground.ToAndroid());

                SetNativeControl(listView);

                Control.Adapter = new HeadersItemsListViewAdapter(Xamarin.Forms.Forms.Context as Activity, e.NewElement);
                ((HeadersItemsListViewAdapter)Control.Adapter).ScrollToBottom += HandleScrollToBottom;

                Control.ItemClick += OnItemClicked;

                // Two kinds of change are handled here. CollectionChanged gives single-item edits
                // to the local copy, and ListChanged causes a full copy from Items.
                Element.CollectionChanged += HandleCollectionChanged;
                Element.ListChanged += HandleListChanged;
            }
        }

        void HandleListChanged(object sender, EventArgs e)
        {
            // The reload runs later on the main thread, so Control is checked inside the queued
            // action rather than before queueing it.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (Control != null)
                {
                    ReloadData();
                }
            });
        }

        void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Control == null || Control.Adapter == null)
            {
                return;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                // Each case edits the adapter's copy and then calls NotifyDataSetChanged so the
                // ListView redraws. Skipping that call would leave the ListView showing stale
                // rows.
                switch (e.Action)
                {
                	// Add
                    case NotifyCollectionChangedAction.Add:
                        ((HeadersItemsListViewAdapter)Control.Adapter).InsertItem(e.NewStartingIndex, (HeadersItemsListViewCellViewModel)e.NewItems[0]);
                        ((BaseAdapter)Control.Adapter).NotifyDataSetChanged();
                        break;

                	// Remove
                    case NotifyCollectionChangedAction.Remove:
                        ((HeadersItemsListViewAdapter)Control.Adapter).RemoveItem(e.OldStartingIndex);
                        ((BaseAdapter)Control.Adapter).NotifyDataSetChanged();
                        break;

                	// Reset
                    case NotifyCollectionChangedAction.Reset:
                        ((HeadersItemsListViewAdapter)Control.Adapter).Reset();
                        ((BaseAdapter)Control.Adapter).NotifyDataSetChanged();
                        break;

                	// Replace
					case NotifyCollectionChangedAction.Replace:
                        ((HeadersItemsListViewAdapter)Control.Adapter).RemoveItem(e.OldStartingIndex);
                        ((HeadersItemsListViewAdapter)Control.Adapter).InsertItem(e.NewStartingIndex, (HeadersItemsListViewCellViewModel)e.NewItems[0]);
                        ((BaseAdapter)Control.Adapter).NotifyDataSetChanged();
						break;

                	// Move
                    case NotifyCollectionChangedAction.Move:
                        // The exception is thrown inside the queued main-thread action, not in the
                        // event handler itself.
                        throw new NotSupportedException();
                }
            });
        }

        void OnItemClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The item is read from the element's Items, not from the adapter. The tapped position
            // therefore has to match the same row in Items, and ElementAt throws if the position
            // is past the end.
            var item = Element.Items.ElementAt(e.Position);

            Element.NotifyItemSelected(item);
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Assigning a whole new Items value is handled as a full reload, the same way as
            // ListChanged.
            if (e.PropertyName == HeadersItemsListView.ItemsProperty.PropertyName)
            {
                ReloadData();
            }
        }

        void ReloadData()
        {
            ((HeadersItemsListViewAdapter)Control.Adapter).Reload();
        }

        void HandleScrollToBottom(object sender, EventArgs e)
        {
            // ListView Count reports the adapter's item count, so this scrolls smoothly to the
            // last row.
            Control.SmoothScrollToPosition(Control.Count - 1);
        }
    }
}
