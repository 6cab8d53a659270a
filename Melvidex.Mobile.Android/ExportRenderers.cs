using Xamarin.Forms;
using Melvidex.Mobile.Android.Views.CustomRenderers;
using Melvidex.Mobile.Android.Views.CustomRenderers.GeneralListView;
using Melvidex.Mobile.Android.Views.CustomRenderers.Messages;
using Melvidex.Mobile.Android.Views.CustomRenderers.PatientCensus;
using Forms = Melvidex.Mobile.Views.CustomRenderers;

// The renderers of the app's own controls and pages, which the pages show (ImageButton and the patient and direct
// message lists are exported beside their renderers).
[assembly: ExportRenderer(typeof(Forms.MelvidexContentPage), typeof(MelvidexContentPageRenderer))]
[assembly: ExportRenderer(typeof(Forms.CameraPage), typeof(CameraPageRenderer))]
[assembly: ExportRenderer(typeof(Forms.BaseEntry), typeof(BaseEntryRenderer))]
[assembly: ExportRenderer(typeof(Forms.LoginEntry), typeof(LoginEntryRenderer))]
[assembly: ExportRenderer(typeof(Forms.MelvidexEditor), typeof(MelvidexEditorRenderer))]
[assembly: ExportRenderer(typeof(Forms.ImageCentered), typeof(ImageCenteredRenderer))]
[assembly: ExportRenderer(typeof(Forms.MelvidexActivityIndicator), typeof(MelvidexActivityIndicatorRenderer))]
[assembly: ExportRenderer(typeof(Forms.MelvidexWebView), typeof(MelvidexWebViewRenderer))]
[assembly: ExportRenderer(typeof(Forms.ListViewWithDivider), typeof(ListViewWithDividerRenderer))]
[assembly: ExportRenderer(typeof(Forms.HeadersItemsListView), typeof(HeadersItemsListViewRenderer))]
[assembly: ExportRenderer(typeof(Forms.FilledPolygon), typeof(FilledPolygonRenderer))]
[assembly: ExportRenderer(typeof(Forms.TokenField), typeof(TokenFieldRenderer))]
[assembly: ExportRenderer(typeof(Forms.WebRTCView), typeof(WebRTCViewRenderer))]
[assembly: ExportRenderer(typeof(Forms.PatientCensusListView), typeof(PatientCensusListViewRenderer))]
[assembly: ExportRenderer(typeof(Forms.DigestMessageListView), typeof(DigestMessageListViewRenderer))]
[assembly: ExportRenderer(typeof(Forms.MessageAnyoneMessageListView), typeof(MessageAnyoneMessageListViewRenderer))]
[assembly: ExportRenderer(typeof(Forms.PatientCensus.ClinicalViewPager), typeof(ClinicalViewPagerRenderer))]
[assembly: ExportRenderer(typeof(Forms.PatientCensus.ClinicalSummaryView), typeof(ClinicalSummaryRenderer))]
[assembly: ExportRenderer(typeof(Forms.MelvidexNavigationPage), typeof(MelvidexNavigationPageRenderer))]
