/*
 * Turns each position into an inbox row. A newly inflated view gets a holder that is kept in
 * _holders, a reused view keeps its own, and every call fills the holder from the adapter's copied
 * list. ForceAllOthersClosed walks all kept holders and calls SlideRight on each one whose
 * MessageSummary is not the one given.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Views.CustomRenderers;

namespace Melvidex.Mobile.Android.Views.CustomRenderers.Messages
{
	/// <summary>
	/// The rows of the inbox. Each row can be slid open to show its delete button; opening one closes the others.
	/// </summary>
	public class MessageSummaryListViewAdapter : BaseListViewAdapter<MessageSummary>
	{
		readonly List<MessageSummaryListViewHolder> _holders = new List<MessageSummaryListViewHolder>();

		public MessageSummaryListViewAdapter(global::Android.App.Activity context, MessageSummaryListView view) : base(context)
		{
			ListView = view;
			TableItems = view.Items.ToList();
		}

		public override global::Android.Views.View GetView(int position, global::Android.Views.View convertView, ViewGroup parent)
		{
			var view = convertView;
			if (view == null)
			{
				view = Context.LayoutInflater.Inflate(Resource.Layout.MessageSummaryCell, null);
				_holders.Add(new MessageSummaryListViewHolder(view, this));
			}

			// The cast expects the holder built above to have stored itself in the view's Tag;
			// otherwise it throws or yields null.
			var holder = (MessageSummaryListViewHolder)view.Tag;
			var messageSummary = TableItems[position];
			holder.SetupViewModelWatcher(messageSummary);
			holder.TitleTextView.Text = messageSummary.Title;
			holder.TimestampTextView.Text = messageSummary.FormattedTimestamp;

			NotifyElementLoadMore(position, Count);
			return view;
		}

		public void ForceAllOthersClosed(MessageSummary openSummary)
		{
			foreach (var holder in _holders.Where(h => h.MessageSummary != openSummary))
			{
				holder.SlideRight();
			}
		}
	}
}
