/*
 * Displays chat messages in a native Android ListView that backs a Xamarin.Forms list element. The
 * renderer creates the list once, stacks it from the bottom, and keeps it scrolled to the end. It
 * installs an adapter filled from the element's items and sends row clicks and long clicks back to
 * the element by row position. The adapter maps each item to one of four row layouts: load-more,
 * read-state avatars, conversation event or message bubble. Recycled rows keep their view lookups
 * in holder objects stored in the row's Tag. Every row, whatever its type, then reports its
 * position and the item count through NotifyElementLoadMore.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Services;
using Melvidex.Mobile.Views.CustomRenderers;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Melvidex.Mobile.Android.Views.CustomRenderers.Messages;

namespace Melvidex.Mobile.Android.Views.CustomRenderers.Messages
{
	/// <summary>
	/// View lookups for a message bubble row, found once when the row is inflated and kept in the
	/// row's Tag so that recycled rows skip FindViewById.
	/// </summary>
	public class MessageListViewHolder:Java.Lang.Object
	{
		public global::Android.Widget.RelativeLayout RootLayout { get; set; }

		public TextView NameTimeTextView{ get; set; }

		public ImageViewRemote TheirAvatarImageView { get; set; }
		public ImageViewRemote MyAvatarImageView { get; set; }
		public ImageView Icon { get; set; }
		public TextView MessageTextView { get; set; }
		public ImageViewRemote ImageView { get; set; }
		public global::Android.Views.View BubbleBackground { get; set; }
		public ImageView DNDIcon { get; set; }
		public ImageView SelfDNDIcon { get; set; }
	}

	/// <summary>
	/// View lookups for a conversation event row, stored in the row's Tag in the same way as the
	/// message holder.
	/// </summary>
	public class ConversationEventListViewHolder:Java.Lang.Object
	{
		public global::Android.Widget.RelativeLayout RootLayout { get; set; }

		public TextView EventMessageTextView { get; set; }

	}

	public class BaseMessageListViewAdapter : BaseListViewAdapter<MessageBase>
	{
		protected override bool IsTopToBottom { get { return false; } }

		public BaseMessageListViewAdapter (global::Android.App.Activity context, BaseListView view) : base (context)
		{
			ListView = view;
		}

		/// <summary>
		/// Must cover every value GetItemViewType returns (0 to 3), because Android only hands back
		/// a convertView of the same type and rejects type values outside this range.
		/// </summary>
		public override int ViewTypeCount {
			get { return 4; }
		}

		/// <summary>
		/// Checks run in order and the first match wins: a null placeholder gives 0, a
		/// ReadStateMessage 1, a PatientMessage 2 and a ConversationEvent 3; any other item shares
		/// the message layout, type 2.
		/// </summary>
		public override int GetItemViewType (int position)
		{
			if (TableItems [position] == null) {
				return 0;
			} 
			if (TableItems [position] is ReadStateMessage) {
				return 1;
			} 
			if (TableItems [position] is PatientMessage) {
				return 2;
			}
			if (TableItems [position] is ConversationEvent) {
				return 3;
			}
			return 2;
		}

		private int ItemViewTypeToResourceId (int viewType)
		{
			switch (viewType) {
			case 0:
				return Resource.Layout.list_item_message_load_more;
			case 1:
				return Resource.Layout.list_item_message_read_state;
			case 2:
				return Resource.Layout.list_item_message;
			// Type 3 and any unexpected value inflate the event layout.
			default:
				return Resource.Layout.list_item_message_event;
			}
		}

		/// <summary>
		/// Each branch can cast convertView's Tag to the holder type it created, because ListView
		/// only recycles rows of the same view type.
		/// </summary>
		public override global::Android.Views.View GetView (int position, global::Android.Views.View convertView, ViewGroup parent)
		{
			var resourceId = ItemViewTypeToResourceId (GetItemViewType (position));

			// A null item is a load-more placeholder: the layout is inflated or reused as is, with
			// nothing bound.
			if (TableItems [position] == null) {
				var v = convertView;
				if (v == null) {
					v = Context.LayoutInflater.Inflate (resourceId, null);
				}
				// Called on every branch with the row position and the total item count, so the
				// base adapter sees every row that is displayed.
				NotifyElementLoadMore (position, TableItems.Count ());
				return v;
			} 
			if (TableItems [position] is ReadStateMessage) {
				var message = (ReadStateMessage)TableItems [position];
				var v = convertView;
				if (v == null) {
					v = Context.LayoutInflater.Inflate (resourceId, null);
				}
				var layout = v.FindViewById<LinearLayout>(Resource.Id.read_state_layout);
				// A recycled read-state row still holds another message's avatars, so its children
				// are removed from index 0 until none remain, and each one is disposed.
				while ( layout.ChildCount > 0) {
					var curView = layout.GetChildAt(0);
					layout.RemoveViewAt(0);
					curView.Dispose();
				}
				var readers = message.UsersRead;
				var viewSize = AndroidConverters.ConvertDPToPixels(20);
				var viewMarginRight = AndroidConverters.ConvertDPToPixels(5);
				var layoutMarginHorizontal = AndroidConverters.ConvertDPToPixels(8);
				var deviceWidth = AndroidConverters.ConvertDPToPixels((int)DependencyService.Get<IInfoService>().DeviceScreenWidth);
				// Gives the number of 25dp avatar slots (20dp avatar plus 5dp margin) that fit
				// inside 8dp side margins, less one slot for the overflow text; if every
				// conversion returned its input, a width of 360 gives (360 - 16) / 25 = 13, then
				// 13 - 1 = 12.
				var maxViews = (deviceWidth - (2 * layoutMarginHorizontal)) / (viewSize + viewMarginRight) - 1;
				// Once index reaches maxViews, a "+ n" label for the remaining readers ends the
				// row; with 15 readers and maxViews 12, the loop adds 12 avatars and then "+ 3".
				for (var index = 0; index < readers.Count; index++) {
					if (index < maxViews) {
						var reader = readers[index];
						var view = new ImageViewRemote(Context);
						// The placeholder drawable shows until the remote avatar finishes loading.
						view.SetImageResource(Resource.Drawable.arrival_img_missing_chevron_up);
						view.LayoutParameters = new LinearLayout.LayoutParams(viewSize, viewSize) { RightMargin = viewMarginRight };
						var reSize = AndroidConverters.ConvertDPToPixels(20);
						var url = UrlService.GetUserAvatar(reader, reSize);
						ImageLoaderService.LoadAvatarAsync(url, view, true);
						layout.AddView(view);
					}else {
						var textView = new TextView(Context){ Text = string.Format("+ {0}", readers.Count - index)};
						layout.AddView(textView);
						break;
					}	
				}
				NotifyElementLoadMore (position, TableItems.Count ());
				return v;
			} 
			if (TableItems [position] is ConversationEvent) {
				var conversationEv = (ConversationEvent)TableItems [position];
				ConversationEventListViewHolder holder = null;
				var v = convertView;
				if (v == null) {
					v = Context.LayoutInflater.Inflate (resourceId, null);
					holder = new ConversationEventListViewHolder {
						RootLayout = v.FindViewById<global::Android.Widget.RelativeLayout>(Resource.Id.conversation_event_root_layout),
						EventMessageTextView = v.FindViewById<TextView> (Resource.Id.conversation_event_message_text_view)
					};
					v.Tag = holder;
				}
				// A null holder here means convertView was recycled, so its holder comes from the
				// Tag set when it was inflated.
				if (holder == null) {
					holder = (ConversationEventListViewHolder)v.Tag;
				}
				holder.RootLayout.SetPadding (AndroidConverters.ConvertDPToPixels (3),
					AndroidConverters.ConvertDPToPixels (3),
					AndroidConverters.ConvertDPToPixels (3),
					AndroidConverters.ConvertDPToPixels (3));
				SetTextSize (holder.EventMessageTextView, FontResources.MessageEvent);
				SetColor (holder.EventMessageTextView, ColorResources.LighterGreyText.ToAndroid ());
				holder.EventMessageTextView.Text = conversationEv.MessageContent;
				NotifyElementLoadMore (position, TableItems.Count ());
				return v;
			} 
			MessageListViewHolder messageListViewHolder = null;
			var textMessage = TableItems [position] as Message;
			var vTextMessage = convertView;
			if (vTextMessage == null) {
				vTextMessage = Context.LayoutInflater.Inflate (resourceId, null);
				messageListViewHolder = new MessageListViewHolder { 
					RootLayout = vTextMessage.FindViewById<global::Android.Widget.RelativeLayout>(Resource.Id.message_root_layout),
					NameTimeTextView = vTextMessage.FindViewById<TextView> (Resource.Id.name_and_time_text_view),
					TheirAvatarImageView = vTextMessage.FindViewById<ImageViewRemote> (Resource.Id.their_avatar_image_view),
					MyAvatarImageView = vTextMessage.FindViewById<ImageViewRemote> (Resource.Id.my_avatar_image_view),
					Icon = vTextMessage.FindViewById<ImageView> (Resource.Id.message_type_icon),
					MessageTextView = vTextMessage.FindViewById<TextView> (Resource.Id.message_text_view),
					ImageView = vTextMessage.FindViewById<ImageViewRemote> (Resource.Id.photo_image_view),
					BubbleBackground = vTextMessage.FindViewById<global::Android.Views.View> (Resource.Id.message_bubble_background),
				};
				vTextMessage.Tag = messageListViewHolder;
			}
			if (messageListViewHolder == null) {
				messageListViewHolder = (MessageListViewHolder)vTextMessage.Tag;
			}

			// Because rows are recycled, both sides of each branch below set the same properties
			// (visibility, images, colors, margins), so nothing from a row's previous message
			// carries over.
			messageListViewHolder.BubbleBackground.SetPadding (0, 0, 0, 0);

			//padding for the message root layout
			messageListViewHolder.RootLayout.SetPadding (AndroidConverters.ConvertDPToPixels (3),
				AndroidConverters.ConvertDPToPixels (3),
				AndroidConverters.ConvertDPToPixels (3),
				AndroidConverters.ConvertDPToPixels (3));

			// Clears any tag the photo view kept from its previous message before a new load
			// starts.
			messageListViewHolder.ImageView.Tag = null;
			if (textMessage.IsMedia) {
				// A transparent drawable blanks the old thumbnail while the new one loads
				// asynchronously.
				messageListViewHolder.ImageView.SetImageDrawable (new global::Android.Graphics.Drawables.ColorDrawable (global::Android.Graphics.Color.Transparent));
				messageListViewHolder.ImageView.Visibility = ViewStates.Visible;
				ImageLoaderService.LoadImageAsync (textMessage.MediaThumbnail, messageListViewHolder.ImageView, -1);
				messageListViewHolder.MessageTextView.Visibility = ViewStates.Gone;
			} else {
				messageListViewHolder.ImageView.Visibility = ViewStates.Gone;
				messageListViewHolder.MessageTextView.Visibility = ViewStates.Visible;
			}
			SetTextSize (messageListViewHolder.NameTimeTextView, FontResources.MessageTitle);
			// Digest messages show SenderName, while all other messages show SenderNameTitle; both
			// use the format "name - timestamp".
			if (textMessage is DigestMessage) {
				var digestMessage = (DigestMessage)textMessage;
				messageListViewHolder.NameTimeTextView.Text = digestMessage.SenderName + " - " + textMessage.FormattedTimestamp;
			} else {
				messageListViewHolder.NameTimeTextView.Text = textMessage.SenderNameTitle + " - " + textMessage.FormattedTimestamp;
			}
			SetTextSize (messageListViewHolder.MessageTextView, FontResources.MessageStandard);
			messageListViewHolder.MessageTextView.Text = textMessage.MessageContent;
			if (textMessage.IsYou) {
				// The image is cleared as well as hidden, so a recycled row never shows the
				// previous sender's avatar.
				messageListViewHolder.TheirAvatarImageView.SetImageResource (Resource.Color.transparent);
				messageListViewHolder.TheirAvatarImageView.Visibility = ViewStates.Gone;
				messageListViewHolder.MyAvatarImageView.SetImageResource (Resource.Drawable.male_avatar);
				messageListViewHolder.MyAvatarImageView.Visibility = ViewStates.Visible;
				messageListViewHolder.MessageTextView.SetLinkTextColor (ColorResources.White.ToAndroid ());
				SetColor (messageListViewHolder.NameTimeTextView, ColorResources.YourMessageTimestampColor.ToAndroid ());
				SetColor (messageListViewHolder.MessageTextView, ColorResources.White.ToAndroid ());
				messageListViewHolder.BubbleBackground.SetBackgroundResource (Resource.Drawable.speech_bubble_your);
				var reSize = AndroidConverters.ConvertDPToPixels(30);
				var url = UrlService.GetUserAvatar(textMessage.SenderId, reSize);
				ImageLoaderService.LoadAvatarAsync(url, messageListViewHolder.MyAvatarImageView, false);
			} else {
				messageListViewHolder.MessageTextView.SetLinkTextColor (ColorResources.StandardBlueText.ToAndroid ());
				SetColor (messageListViewHolder.NameTimeTextView, ColorResources.LighterGreyText.ToAndroid ());
				SetColor (messageListViewHolder.MessageTextView, ColorResources.DarkText.ToAndroid ());
				messageListViewHolder.BubbleBackground.SetBackgroundResource (Resource.Drawable.speech_bubble_not_you);
				// Group messages use the fixed group avatar and load no remote image; individual
				// senders start from the male placeholder until their avatar arrives.
				if (textMessage is MessageAnyoneMessage) {
					messageListViewHolder.TheirAvatarImageView.SetImageResource (Resource.Drawable.group_avatar);
				} else {
					messageListViewHolder.TheirAvatarImageView.SetImageResource (Resource.Drawable.male_avatar);
					var reSize = AndroidConverters.ConvertDPToPixels(30);
					var url = UrlService.GetUserAvatar(textMessage.SenderId, reSize);
					ImageLoaderService.LoadAvatarAsync(url, messageListViewHolder.TheirAvatarImageView, false);
				}
				messageListViewHolder.TheirAvatarImageView.Visibility = ViewStates.Visible;
				messageListViewHolder.MyAvatarImageView.SetImageResource (Resource.Color.transparent);
				messageListViewHolder.MyAvatarImageView.Visibility = ViewStates.Gone;
			}
			// The existing layout params are changed in place: MessageAnyoneMessage rows hide the
			// type icon and get a 20dp left margin, and all other rows show the icon with a 5dp
			// margin.
			var layoutParams = (global::Android.Widget.RelativeLayout.LayoutParams)messageListViewHolder.MessageTextView.LayoutParameters;
			if (textMessage is MessageAnyoneMessage) {
				messageListViewHolder.Icon.Visibility = ViewStates.Gone;
				layoutParams.LeftMargin = AndroidConverters.ConvertDPToPixels (20);
			} else {
				messageListViewHolder.Icon.Visibility = ViewStates.Visible;
				layoutParams.LeftMargin = AndroidConverters.ConvertDPToPixels (5);
			}
			NotifyElementLoadMore (position, TableItems.Count ());
			return vTextMessage;
		}

		private void SetColor (TextView textView, global::Android.Graphics.Color color)
		{
			textView.SetTextColor (color);
		}

		/// <summary>
		/// Sets the font's typeface and applies its ToScaledPixel value as a size in dip units.
		/// </summary>
		private void SetTextSize (TextView textView, Font font)
		{
			textView.SetTypeface (font.ToTypeface (), global::Android.Graphics.TypefaceStyle.Normal);
			textView.SetTextSize (global::Android.Util.ComplexUnitType.Dip, font.ToScaledPixel ());
		}
	}

	/// <summary>
	/// Message adapter for the MessageAnyone list, with TableItems copied from the element's items
	/// when it is constructed.
	/// </summary>
	public class MessageAnyoneMessageListViewAdapter : BaseMessageListViewAdapter
	{
		protected override bool IsTopToBottom { get { return false; } }

		public MessageAnyoneMessageListViewAdapter (global::Android.App.Activity context, MessageAnyoneMessageListView view) : base (context, view)
		{
			TableItems = view.Items.ToList ();
		}

		public override global::Android.Views.View GetView (int position, global::Android.Views.View convertView, ViewGroup parent)
		{
			// Binding is done by the base adapter; any row that is not a MessageAnyoneMessage,
			// including load-more, read-state and event rows, is returned unchanged before its Tag
			// is cast to a message holder.
			var v = base.GetView (position, convertView, parent);
			var messageAnyone = TableItems [position] as MessageAnyoneMessage;
			if (messageAnyone == null) {
				return v;
			}
			var holder = (MessageListViewHolder)v.Tag;

			holder.Icon.SetImageResource (Resource.Color.transparent);
			return v;
		}
	}

	public class MessageAnyoneMessageListViewRenderer : BaseListViewRenderer<MessageAnyoneMessageListView, MessageBase>
	{
		protected override void SetupNativeControl ()
		{
			// The native list is built only on the first call. StackFromBottom and AlwaysScroll
			// keep the newest rows at the bottom and scroll to the end when the data changes.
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
				// Both the native control and the element must exist, because the adapter reads
				// the element's items and its list view.
				Control.Adapter = new MessageAnyoneMessageListViewAdapter (Activity, Element);
			}
		}

		/// <summary>
		/// Hands the adapter a fresh copy of the element's items to replace its current rows.
		/// </summary>
		protected override void RefillList ()
		{
			((BaseListViewAdapter<MessageBase>)Control.Adapter).RefillList (Element.Items.ToList ());
		}

		void OnItemClicked (object sender, global::Android.Widget.AdapterView.ItemClickEventArgs e)
		{
			// The clicked row position indexes Element.Items directly, so the adapter's rows must
			// keep the same order as Element.Items.
			Element.NotifyItemSelected (Element.Items.ElementAt (e.Position));
		}

		void OnItemLongClicked (object sender, global::Android.Widget.AdapterView.ItemLongClickEventArgs e)
		{
			Element.NotifyItemLongClicked (Element.Items.ElementAt (e.Position));
		}
	}
}
