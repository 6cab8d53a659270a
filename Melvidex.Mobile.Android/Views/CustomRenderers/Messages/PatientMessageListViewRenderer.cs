/*
 * Shows a PatientMessageListView as a native Android ListView that fills from the bottom and
 * scrolls to the last row on data changes, backed by a PatientMessageListViewAdapter. The
 * ExportRenderer attribute registers this renderer with Xamarin.Forms. Taps and long presses are
 * mapped back to the element's items by position.
 */
using Android.Widget;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Services;
using Melvidex.Mobile.Views.CustomRenderers;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Melvidex.Mobile.Android.Views.CustomRenderers.Messages;

[assembly: ExportRenderer(typeof(PatientMessageListView), typeof(PatientMessageListViewRenderer))]
namespace Melvidex.Mobile.Android.Views.CustomRenderers.Messages
{
	public class PatientMessageListViewRenderer : BaseListViewRenderer<PatientMessageListView, MessageBase>
	{
		protected override void SetupNativeControl ()
		{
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
			// The adapter needs both the native list and the Forms element, so it is attached only
			// once both exist.
			if (Control != null && Element != null) {
				Control.Adapter = new PatientMessageListViewAdapter (Activity, Element);
			}
		}

		/// <summary>
		/// Passes a fresh copy of the element's items so the adapter never holds the live
		/// collection.
		/// </summary>
		protected override void RefillList ()
		{
			((BaseListViewAdapter<MessageBase>)Control.Adapter).RefillList (Element.Items.ToList ());
		}

		void OnItemClicked (object sender, AdapterView.ItemClickEventArgs e)
		{
			// ElementAt throws if the position is past the end of Element.Items, so the adapter
			// and element must hold the same count.
			Element.NotifyItemSelected (Element.Items.ElementAt (e.Position));
		}

		void OnItemLongClicked (object sender, AdapterView.ItemLongClickEventArgs e)
		{
			Element.NotifyItemLongClicked (Element.Items.ElementAt (e.Position));
		}
	}
}
