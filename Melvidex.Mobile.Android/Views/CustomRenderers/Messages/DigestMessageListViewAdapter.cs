/*
 * Binds a flat list of digest cell view models to Android row layouts for a DigestMessageListView.
 * GetItemViewType classifies each position as header, message or spacer, ItemViewTypeToResourceId
 * maps that class to a layout, and GetView inflates or reuses a row and fills it. Header rows show
 * a patient title, a collapse arrow and, for care team conversations, a chat prompt. Message rows
 * use a cached view holder and style the bubble, avatars, text colors, margin and priority icon by
 * sender and conversation type. SetColor and SetTextSize apply shared color and font resources.
 */
using System;
using Android.App;
using System.Linq;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Melvidex.Mobile.ViewModels;
using Xamarin.Forms.Platform.Android;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.PatientCensus;
using Melvidex.Mobile.Services;

namespace Melvidex.Mobile.Android.Views.CustomRenderers.Messages
{
    public class DigestMessageListViewAdapter : BaseListViewAdapter<DigestCellViewModel>
    {
        #region [ Constructor ]

        public DigestMessageListViewAdapter(Activity context, DigestMessageListView view)
            : base(context)
        {
            // ToList copies the items when the adapter is built, so positions index into this
            // snapshot rather than into view.Items on each call.
            TableItems = view.Items.ToList();
            ListView = view;
        }

        #endregion

        #region [ BaseAdapter Overrides ]

        // Constants for determining layouts
        public override int ViewTypeCount
        {
            get { return 4; }
        }

        /// <summary>
        /// Any item that is neither a header nor a message maps to 2, spacers included. The value
        /// drives both the layout choice and which recycled views Android passes back as
        /// convertView.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if (TableItems[position] is HeaderDigestCellViewModel)
                return 0;
            if (TableItems[position] is MessageDigestCellViewModel)
                return 1;
            return 2;
        }
        protected override bool IsTopToBottom => true;

        private int ItemViewTypeToResourceId(int viewType)
        {
            // This is based off of the values provided by GetItemViewType(). 0 is a header row, 1 is a message row, anything else is a spacer.
            switch (viewType)
            {
                case 0:
                    return Resource.Layout.DigestHeaderRow;
                case 1:
					return Resource.Layout.DigestMessageRow;
                default:
					return Resource.Layout.DigestSpacer;
            }
        }
        
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Get the id of the current layout that we should be using for this position.
            int resourceId = ItemViewTypeToResourceId(GetItemViewType(position));

            View view = convertView; // re-use an existing view, if one is available

            if (view == null) // otherwise create a new one
                view = Context.LayoutInflater.Inflate(resourceId, null);

			// A null entry would otherwise pass every type check and reach the final throw with a
			// less specific message, so it is rejected here first.
			DigestCellViewModel viewModel = TableItems[position];
            if (viewModel == null)
                throw new Exception("Shouldn't be null in here");

            if (viewModel is HeaderDigestCellViewModel)
            {
                var headerModel = (HeaderDigestCellViewModel)viewModel;
                var txtPatientName = view.FindViewById<TextView>(Resource.Id.txtPatientName);
                SetTextSize(txtPatientName, FontResources.DigestTitle);
                SetColor(txtPatientName, ColorResources.DarkText.ToAndroid());
				txtPatientName.Text = headerModel.Title;

                var ivCollapse = view.FindViewById<ImageView>(Resource.Id.ivCollapse);
                // The arrow points right when the group is collapsed and down when it is expanded.
                if (headerModel.IsCollapsed)
                {
                    ivCollapse.SetImageResource(Resource.Drawable.ic_keyboard_arrow_right_black_24dp);
                }
                else
                {
                    ivCollapse.SetImageResource(Resource.Drawable.ic_keyboard_arrow_down_black_24dp);
                }

                var vwDivider = view.FindViewById<View>(Resource.Id.vwDivider);
                var txtChatWithPatient = view.FindViewById<TextView>(Resource.Id.txtChatWithPatient);
                SetTextSize(txtChatWithPatient, FontResources.DigestSubtitle);
                SetColor(txtChatWithPatient, ColorResources.LighterGreyText.ToAndroid());
                txtChatWithPatient.Text = "Chat with Patient";
                // Only care team conversations show the divider and the chat prompt; Gone rather
                // than Invisible removes them from the layout, so other headers take no space for
                // them.
                if (headerModel.Conversation.ConversationType == ConversationType.CareTeam)
                {
                    vwDivider.Visibility = ViewStates.Visible;
                    txtChatWithPatient.Visibility = ViewStates.Visible;
                }
                else
                {
                    vwDivider.Visibility = ViewStates.Gone;
                    txtChatWithPatient.Visibility = ViewStates.Gone;
                }

                return view;
			}
			else if (viewModel is MessageDigestCellViewModel)
			{
				// The holder caches the FindViewById lookups so that recycled message rows skip
				// the view searches.
				MessageListViewHolder holder = null;
				var model = (MessageDigestCellViewModel)viewModel;
				DigestMessage message = model.Message;

				view = convertView; // re-use an existing view, if one is available
				if (view == null) // otherwise create a new one
				{
                    view = Context.LayoutInflater.Inflate(resourceId, null);

					holder = new MessageListViewHolder()
					{
                        RootLayout = view.FindViewById<RelativeLayout>(Resource.Id.rootLayout),
                        NameTimeTextView = view.FindViewById<TextView>(Resource.Id.txtNameTime),
                        TheirAvatarImageView = view.FindViewById<ImageViewRemote>(Resource.Id.ivTheirImage),
                        MyAvatarImageView = view.FindViewById<ImageViewRemote>(Resource.Id.ivImage),
                        Icon = view.FindViewById<ImageView>(Resource.Id.ivIcon),
                        MessageTextView = view.FindViewById<TextView>(Resource.Id.txtThoughtMessage),
                        ImageView = view.FindViewById<ImageViewRemote>(Resource.Id.ivThought),
                        BubbleBackground = view.FindViewById<View>(Resource.Id.bubble_background)
                    };
					view.Tag = holder;
				}
				// When convertView was reused, the holder comes from its Tag. This relies on
				// Android returning only views of the same item view type, which were tagged when
				// first inflated.
				if (holder == null)
					holder = (MessageListViewHolder)view.Tag;
				
				holder.BubbleBackground.SetPadding(AndroidConverters.ConvertDPToPixels(0), 0, 0, 0);
				holder.RootLayout.SetPadding(AndroidConverters.ConvertDPToPixels(3), AndroidConverters.ConvertDPToPixels(3), AndroidConverters.ConvertDPToPixels(3), AndroidConverters.ConvertDPToPixels(3));

                holder.ImageView.Tag = null;  // Tag is used by ImageLoaderService to discard any previous calls to "SetImageAsync()" for the same view held by 'holder'

                // A media message shows a transparent placeholder while the thumbnail loads, and
                // hides the text view; a text message does the reverse.
                if (message.IsMedia)
                {
                    holder.ImageView.SetImageDrawable(new ColorDrawable(Color.Transparent));
                    holder.ImageView.Visibility = ViewStates.Visible;

					ImageLoaderService.LoadImageAsync(message.MediaThumbnail, holder.ImageView, -1);
                    holder.MessageTextView.Visibility = ViewStates.Gone;
                }
                else
                {
                    holder.ImageView.Visibility = ViewStates.Gone;
                    holder.MessageTextView.Visibility = ViewStates.Visible;
                }

                SetTextSize(holder.NameTimeTextView, FontResources.MessageTitle);
				if (message != null)
				{
					holder.NameTimeTextView.Text = "" + message.SenderName + " - " + message.FormattedTimestamp;
				}
				else
				{
                    holder.NameTimeTextView.Text = "" + message.SenderNameTitle + " - " + message.FormattedTimestamp;
				}
                SetTextSize(holder.MessageTextView, FontResources.MessageStandard);
				holder.MessageTextView.Text = message.MessageContent;

                // For your own messages, their avatar is cleared and hidden, your avatar is shown,
                // and white text and link colors suit the my-message bubble background.
                if (message.IsYou)
                {
                    holder.TheirAvatarImageView.SetImageResource(Resource.Color.transparent);
                    holder.TheirAvatarImageView.Visibility = ViewStates.Gone;

                    holder.MyAvatarImageView.SetImageResource(Resource.Drawable.headshot_grey);
                    holder.MyAvatarImageView.Visibility = ViewStates.Visible;

					holder.MessageTextView.SetLinkTextColor(ColorResources.White.ToAndroid());
					SetColor(holder.NameTimeTextView, ColorResources.YourMessageTimestampColor.ToAndroid());
					SetColor(holder.MessageTextView, ColorResources.White.ToAndroid());

					holder.BubbleBackground.SetBackgroundResource(Resource.Drawable.digest_my_message_cell);

					// The avatar URL is requested at 30 dp converted to device pixels, so the
					// image fetched matches the on-screen size.
					string urlUserAvatar = UrlService.GetUserAvatar(message.SenderId, AndroidConverters.ConvertDPToPixels(30));
                    ImageLoaderService.LoadAvatarAsync(urlUserAvatar, holder.MyAvatarImageView, smallAvatar: false);
                }
                else
                {
                    holder.MessageTextView.SetLinkTextColor(ColorResources.StandardBlueText.ToAndroid());
                    SetColor(holder.NameTimeTextView, ColorResources.LighterGreyText.ToAndroid());
                    SetColor(holder.MessageTextView, ColorResources.DarkText.ToAndroid());

                    holder.BubbleBackground.SetBackgroundResource(Resource.Drawable.digest_message_cell);

                    // Care team senders get a fixed asterisk image and no remote avatar load;
                    // other senders get a grey headshot until their avatar loads.
                    if (message.ConversationType == ConversationType.CareTeam)
                    {
                        holder.TheirAvatarImageView.SetImageResource(Resource.Drawable.dashboard_asterisk);
                    }
                    else
                    {
                        holder.TheirAvatarImageView.SetImageResource(Resource.Drawable.headshot_grey);
						string urlUserAvatar = UrlService.GetUserAvatar(message.SenderId, AndroidConverters.ConvertDPToPixels(30));
					    ImageLoaderService.LoadAvatarAsync(urlUserAvatar, holder.TheirAvatarImageView, smallAvatar: false);
                    }
                    holder.TheirAvatarImageView.Visibility = ViewStates.Visible;

					// Every visual property is set in both branches because recycled rows can
					// carry state from a message of the other sender.
					holder.MyAvatarImageView.SetImageResource(Resource.Color.transparent);
					holder.MyAvatarImageView.Visibility = ViewStates.Gone;
                }

				// Care team rows hide the priority icon and indent the text 20 dp to clear the
				// separator bars; other rows show the icon and use a 5 dp margin beside it.
				if (message.ConversationType == ConversationType.CareTeam)
                {
                    holder.Icon.Visibility = ViewStates.Gone;

					// Used for Careteam (admin) conversations
					// margin is 20 (to the left for seperator bars)
					RelativeLayout.LayoutParams rlParamsMessageText = (RelativeLayout.LayoutParams)holder.MessageTextView.LayoutParameters;
					// The cast assumes the message text view sits inside a RelativeLayout in the
					// row layout; changing its parent would make this cast throw.
					rlParamsMessageText.LeftMargin = AndroidConverters.ConvertDPToPixels(20);
				}
				else
				{
                    holder.Icon.Visibility = ViewStates.Visible;

					// used for escalated message
					// icon is right next to the bubble
					// margin: 5dp (to the left)
					RelativeLayout.LayoutParams rlParamsMessageText = (RelativeLayout.LayoutParams)holder.MessageTextView.LayoutParameters;
					rlParamsMessageText.LeftMargin = AndroidConverters.ConvertDPToPixels(5);
				}

                // Each priority, resolved or not, has its own icon; any other priority clears the
                // icon to transparent, so a recycled row never keeps an icon from a previous
                // message.
                switch (message.MessagePriority)
                {
                    case MessagePriority.Escalated:
                        holder.Icon.SetImageResource(Resource.Drawable.ic_message_escalated);
                        break;
                    case MessagePriority.EscalatedResolved:
						holder.Icon.SetImageResource(Resource.Drawable.ic_message_escalate_resolved);
						break;
                    case MessagePriority.Question:
						holder.Icon.SetImageResource(Resource.Drawable.ic_message_question);
						break;
                    case MessagePriority.RealTime:
						holder.Icon.SetImageResource(Resource.Drawable.ic_message_realtime);
						break;
                    case MessagePriority.RealtimeResolved:
						holder.Icon.SetImageResource(Resource.Drawable.ic_message_realtime_resolved);
						break;
                    case MessagePriority.QuestionResolved:
						holder.Icon.SetImageResource(Resource.Drawable.ic_message_question_resolved);
						break;
                    default:
						holder.Icon.SetImageResource(Resource.Color.transparent);
                        break;
                }

				return view;
			}
			else if (viewModel is SpacerDigestCellViewModel)
			{
				// Spacer rows need no binding; the inflated or recycled spacer layout is returned
				// as is.
				return view;
			}
			// Reached only by a DigestCellViewModel subtype that none of the branches above
			// handle.
			throw new Exception("Bad DigestCellViewModel");
		}

        private void SetColor(TextView textView, global::Android.Graphics.Color color)
        {
            textView.SetTextColor(color);
        }

		/// <summary>
		/// Applies the font's typeface and sets the size in scaled pixels, so the text follows the
		/// user's system font scale.
		/// </summary>
		private void SetTextSize(TextView textView, Xamarin.Forms.Font font)
		{
			textView.SetTypeface(font.ToTypeface(), TypefaceStyle.Normal);
			textView.SetTextSize(global::Android.Util.ComplexUnitType.Sp, font.ToScaledPixel());
		}

        #endregion
    }


}
