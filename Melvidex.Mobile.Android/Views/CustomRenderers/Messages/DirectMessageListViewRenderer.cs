/*
 * Shows a DirectMessageListView as a native Android ListView that fills from the bottom and jumps
 * to the last row when data changes, like a chat transcript. The renderer creates the ListView
 * once and attaches a DirectMessageListViewAdapter built from a copy of the element's items.
 * RefillList later hands the adapter a fresh copy. Taps and long presses are mapped back to items
 * by position and reported to the element.
 */
using Android.Views;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Melvidex.Mobile.Android.Views.CustomRenderers.Messages;

[assembly: ExportRenderer(typeof(DirectMessageListView), typeof(DirectMessageListViewRenderer))]
namespace Melvidex.Mobile.Android.Views.CustomRenderers.Messages
{
	public class DirectMessageListViewAdapter : BaseMessageListViewAdapter
	{
		protected override bool IsTopToBottom { get { return false; } }

		public DirectMessageListViewAdapter (global::Android.App.Activity context, DirectMessageListView view) : base (context, view)
		{
			// Takes a snapshot of the items, so later changes to view.Items reach the adapter only
			// through RefillList.
			TableItems = view.Items.ToList ();
		}

		public override global::Android.Views.View GetView (int position, global::Android.Views.View convertView, ViewGroup parent)
		{
			var view = base.GetView (position, convertView, parent);
			var directMessage = TableItems [position] as DirectMessage;
			if (directMessage == null) {
				return view;
			}

			// The cast relies on the base adapter having stored a MessageListViewHolder in the
			// view's Tag.
			var holder = (MessageListViewHolder)view.Tag;
			// Both branches set the icon, so a recycled convertView never keeps the icon of the
			// message it showed before.
			if (directMessage.Priority == DirectMessagePriority.High) {
				holder.Icon.SetImageResource (Resource.Drawable.icon_action_priority);
			} else {
				holder.Icon.SetImageResource (Resource.Drawable.icon_action_info);
			}
			return view;
		}
	}

	public class DirectMessageListViewRenderer : BaseListViewRenderer<DirectMessageListView, MessageBase>
	{
		protected override void SetupNativeControl ()
		{
			// Creating the ListView only when Control is null keeps a repeated setup call from
			// adding the click handlers a second time.
			if (Control == null) {
				var listView = new global::Android.Widget.ListView (Forms.Context);
				listView.SetBackgroundColor (ColorResources.WhiteListBackground.ToAndroid ());
				listView.StackFromBottom = true;
				listView.SetPadding (0, 0, 0, AndroidConverters.ConvertDPToPixels (0));
				listView.SetClipToPadding (false);
				listView.TranscriptMode = global::Android.Widget.TranscriptMode.AlwaysScroll;
				listView.ItemClick += OnItemClicked;
				listView.ItemLongClick += OnItemLongClicked;
				SetNativeControl (listView);
			}
		}

		protected override void SetupAdapter ()
		{
			if (Control != null && Element != null) {
				Control.Adapter = new DirectMessageListViewAdapter (Activity, Element);
			}
		}

		protected override void RefillList ()
		{
			((BaseListViewAdapter<MessageBase>)Control.Adapter).RefillList (Element.Items.ToList ());
		}

		void OnItemClicked (object sender, global::Android.Widget.AdapterView.ItemClickEventArgs e)
		{
			// The native position is used directly as an index into Element.Items, so the adapter
			// rows must stay in the element's order.
			Element.NotifyItemSelected (Element.Items.ElementAt (e.Position));
		}

		void OnItemLongClicked (object sender, global::Android.Widget.AdapterView.ItemLongClickEventArgs e)
		{
			Element.NotifyItemLongClicked (Element.Items.ElementAt (e.Position));
		}
	}
}
