/*
 * Extends the base message adapter for patient conversations. The base builds each row, then a row
 * whose item is a PatientMessage gets an image that PriorityIcon chooses from its priority.
 */
using System.Linq;
using Android.Views;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Views.CustomRenderers;

namespace Melvidex.Mobile.Android.Views.CustomRenderers.Messages
{
	/// <summary>
	/// The rows of a patient conversation: the message rows of BaseMessageListViewAdapter, each with its priority's icon.
	/// </summary>
	public class PatientMessageListViewAdapter : BaseMessageListViewAdapter
	{
		protected override bool IsTopToBottom { get { return false; } }

		public PatientMessageListViewAdapter (global::Android.App.Activity context, PatientMessageListView view) : base (context, view)
		{
			// Takes its own copy of the items after the base constructor has run.
			TableItems = view.Items.ToList ();
		}

		public override global::Android.Views.View GetView (int position, global::Android.Views.View convertView, ViewGroup parent)
		{
			var view = base.GetView (position, convertView, parent);
			var patientMessage = TableItems [position] as PatientMessage;
			// Items that aren't a PatientMessage keep the row exactly as the base built it.
			if (patientMessage == null) {
				return view;
			}

			var holder = (MessageListViewHolder)view.Tag;
			holder.Icon.SetImageResource (PriorityIcon (patientMessage.MessagePriority));
			return view;
		}

		static int PriorityIcon (MessagePriority priority)
		{
			switch (priority) {
			case MessagePriority.STAT:
				return Resource.Drawable.stat;
			case MessagePriority.ASAP:
				return Resource.Drawable.asap;
			case MessagePriority.AYC:
				return Resource.Drawable.ayc;
			case MessagePriority.FYI:
				return Resource.Drawable.fyi;
			case MessagePriority.OnIt:
				return Resource.Drawable.onit;
			case MessagePriority.Decline:
				return Resource.Drawable.denied_priority;
			default:
				// Any other priority gets the transparent colour resource id, so a reused row's
				// icon is replaced rather than kept.
				return Resource.Color.transparent;
			}
		}
	}
}
