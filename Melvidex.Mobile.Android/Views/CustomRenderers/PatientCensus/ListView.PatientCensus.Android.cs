/*
 * Defines two holders that keep an Android list row's child views together with the view model the
 * row shows: one for patient rows and one for section header rows. Deriving from Java.Lang.Object
 * lets a holder be passed where Android expects a Java object, such as a view tag.
 */
using System;

using Android.Widget;

using Melvidex.Mobile.ViewModels;

namespace Melvidex.Mobile.Android.Views.CustomRenderers.PatientCensus
{
    public class PatientCensusListViewHolder : Java.Lang.Object
    {
        /// <summary>
        /// Pairs the row's views with the patient item they display.
        /// </summary>
        public PatientCensusListItemPatientViewModel ViewModel { get; set; }
        public RelativeLayout RootLayout { get; set; }
        public TextView NameTextView { get; set; }
        public TextView DiagnosisTextView { get; set; }
        public TextView LocationTextView { get; set; }
        public ImageView VIPImageView { get; set; }
        public TextView OSpecialTextView { get; set; }
        public TextView QSpecialTextView { get; set; }
        public TextView CSpecialTextView { get; set; }
        public ImageView NoteImageView { get; set; }
        public ImageView NoteBadgeImageView { get; set; }
        public ImageView NewMessageImageView { get; set; }
        public ImageView NewMessageBadgeImageView { get; set; }

    }

    /// <summary>
    /// Holds a header row, which has a title and collapse and edit controls instead of patient
    /// details.
    /// </summary>
    public class PatientCensusHeaderListViewHolder : Java.Lang.Object
    {
        public PatientCensusListItemHeaderViewModel ViewModel { get; set; }
        public RelativeLayout RootLayout { get; set; }
        /// <summary>
        /// The global:: prefix is needed because inside Melvidex.Mobile.Android, a plain Android
        /// would resolve to that namespace and not to the platform's.
        /// </summary>
        public global::Android.Views.View Background { get; set; }
        public TextView TitleTextView { get; set; }
        public ImageView CollapseImageView { get; set; }
        public TextView EditTextView { get; set; }
        public Button CollapseButton { get; set; }
        public Button EditButton { get; set; }
    }
}
