/*
 * Shows a MessageSummaryListView in a native Android ListView. The renderer creates the control
 * once and attaches an adapter that holds a copy of the element's items. It refills that copy when
 * asked and turns each row click into NotifyItemSelected on the element.
 */
using System.Linq;
using Android.Widget;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Melvidex.Mobile.Android.Views.CustomRenderers.Messages;

[assembly: ExportRenderer(typeof(MessageSummaryListView), typeof(MessageSummaryListViewRenderer))]
namespace Melvidex.Mobile.Android.Views.CustomRenderers.Messages
{
	/// <summary>
	/// The inbox: one row per conversation summary (MessageSummaryListViewAdapter), newest first.
	/// </summary>
	public class MessageSummaryListViewRenderer : BaseListViewRenderer<MessageSummaryListView, MessageSummary>
	{
		protected override void SetupNativeControl ()
		{
			// Guarded so a repeated call keeps the same ListView and doesn't subscribe ItemClick
			// twice.
			if (Control == null) {
				var listView = new global::Android.Widget.ListView (Forms.Context);
				listView.SetBackgroundColor (ColorResources.WhiteListBackground.ToAndroid ());
				listView.ItemClick += OnItemClicked;
				SetNativeControl (listView);
			}
		}

		protected override void SetupAdapter ()
		{
			if (Control != null && Element != null) {
				Control.Adapter = new MessageSummaryListViewAdapter (Activity, Element);
			}
		}

		protected override void RefillList ()
		{
			((BaseListViewAdapter<MessageSummary>)Control.Adapter).RefillList (Element.Items.ToList ());
		}

		void OnItemClicked (object sender, AdapterView.ItemClickEventArgs e)
		{
			// Looks the row up in Element.Items by position, not in the adapter's copy.
			Element.NotifyItemSelected (Element.Items.ElementAt (e.Position));
		}
	}
}
