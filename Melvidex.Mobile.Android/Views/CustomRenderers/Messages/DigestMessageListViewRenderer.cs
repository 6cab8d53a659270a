/*
 * Renders DigestMessageListView as a native Android ListView backed by a
 * DigestMessageListViewAdapter. SetupNativeControl builds the list only once. SetupAdapter binds
 * the adapter when both Control and Element exist, and RefillList gives that adapter a new list of
 * Element.Items. Taps and long presses are mapped back to view-model items by position and
 * reported to the Forms element.
 */
using System.Linq;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers;
using Melvidex.Mobile.ViewModels;

namespace Melvidex.Mobile.Android.Views.CustomRenderers.Messages
{
    public class DigestMessageListViewRenderer : BaseListViewRenderer<DigestMessageListView, DigestCellViewModel>
    {
        #region [ IListViewRenderer Overrides ]

        protected override void SetupNativeControl()
        {
            if (Control == null)
            {
                var listView = new global::Android.Widget.ListView(Forms.Context);

                listView.SetBackgroundColor(ColorResources.WhiteListBackground.ToAndroid());
                listView.StackFromBottom = false;
                // Bottom padding is 0 dp, so there is no gap. With clipping off, rows would scroll
                // into any padding that is set later.
                listView.SetPadding(0, 0, 0, AndroidConverters.ConvertDPToPixels(0));
                listView.SetClipToPadding(false);
                listView.TranscriptMode = TranscriptMode.Disabled;

                listView.ItemClick += OnItemClicked;
                listView.ItemLongClick += OnItemLongClicked;

                SetNativeControl(listView);
            }
        }

        protected override void SetupAdapter()
        {
            if (Control != null && Element != null)
                Control.Adapter = new DigestMessageListViewAdapter(Activity, Element);
        }

        /// <summary>
        /// Expects SetupAdapter to have run already, since the cast needs a
        /// DigestMessageListViewAdapter. ToList hands the adapter its own list rather than the live
        /// sequence.
        /// </summary>
        protected override void RefillList()
        {
            ((DigestMessageListViewAdapter)Control.Adapter).RefillList(Element.Items.ToList());
        }

        #endregion

        #region [ Events ]

        private void OnItemClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
			// e.Position indexes Element.Items directly, so rows must keep the item order:
			// position 2 selects the third item.
			Element.NotifyItemSelected(Element.Items.ElementAt(e.Position));
		}

        private void OnItemLongClicked(object sender, AdapterView.ItemLongClickEventArgs e)
        {
			Element.NotifyItemLongClicked(Element.Items.ElementAt(e.Position));
		}

        #endregion
    }
}
