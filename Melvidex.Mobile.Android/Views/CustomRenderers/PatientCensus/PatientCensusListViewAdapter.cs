/*
 * Feeds an Android list with two kinds of rows built from one flat list of census items: subteam
 * header rows and patient rows. The items are copied from the Forms list view when the adapter is
 * built, and after that they change only through InsertItem, RemoveItem and Reset. GetView reuses
 * recycled rows by keeping a view holder in each row's Tag, and it restyles and refills every
 * field on each call. The header buttons find their row's holder through their own Tag, then
 * toggle collapse or open an edit page through the parent view model.
 */
namespace Melvidex.Mobile.Android.Views.CustomRenderers.PatientCensus
{
    using global::Android.App;
    using global::Android.Graphics;
    using global::Android.Graphics.Drawables;
    using global::Android.Runtime;
    using global::Android.Support.V4.Widget;
    using global::Android.Util;
    using global::Android.Views;
    using global::Android.Views.Animations;
    using global::Android.Widget;
    using Melvidex.Mobile.Android.Helpers;
    using Melvidex.Mobile.Models;
    using Melvidex.Mobile.Resources;
    using Melvidex.Mobile.ViewModels;
    using Melvidex.Mobile.Views.CustomRenderers;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Xamarin.Forms.Platform.Android;
    
    public class PatientCensusListViewAdapter : BaseAdapter<PatientCensusListItemViewModel>
    {
        /// <summary>
        /// Pixel sizes are converted once, when the class loads. A header row's total height is
        /// HeaderHeight plus HeaderTopMargin, and the margin part is applied as top padding.
        /// </summary>
        private static readonly int HeaderTopMargin = AndroidConverters.ConvertDPToPixels(20);
        private static readonly int HeaderHeight = AndroidConverters.ConvertDPToPixels(36);
        private static readonly int CellHeight = AndroidConverters.ConvertDPToPixels(90);
    
        /// <summary>
        /// Only the LayoutInflater is used from this activity. It stays null when the constructor
        /// gets a null view.
        /// </summary>
        private readonly Activity _context;
        /// <summary>
        /// Receives the collapse and edit requests that come from header buttons, and decides
        /// whether header edit controls are shown.
        /// </summary>
        private PatientCensusViewModel _parentViewModel;
        /// <summary>
        /// Starts as an empty list, so Count is 0 and GetView is never asked for a row when the
        /// constructor skips its setup.
        /// </summary>
        private IList<PatientCensusListItemViewModel> _tableItems = new List<PatientCensusListItemViewModel>();
    
        /// <summary>
        /// With a null view nothing is assigned, and the adapter reports zero rows. ToList takes a
        /// separate copy, so later changes to view.Items don't reach this adapter.
        /// </summary>
        public PatientCensusListViewAdapter(Activity context, PatientCensusListView view)
        {
            if(view != null)
            {
                _context = context;
                // The cast throws if the BindingContext is anything other than a
                // PatientCensusViewModel.
                _parentViewModel = (PatientCensusViewModel)view.BindingContext;
                _tableItems = view.Items.ToList();
            }
        }
    
        public override PatientCensusListItemViewModel this[int position]
        {
            get { return _tableItems[position]; }
        }
    
        /// <summary>
        /// The id is just the position, so a row's id shifts whenever an item is inserted or
        /// removed ahead of it.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
    
        public override int Count
        {
            get { return _tableItems.Count; }
        }
    
        /// <summary>
        /// Must match the values GetItemViewType returns (0 and 1). Android hands back a
        /// convertView of the same type only, which is why GetView can cast the Tag to the holder
        /// for that type.
        /// </summary>
        public override int ViewTypeCount
        {
            get { return 2; }
        }
    
        /// <summary>
        /// Header view models are type 0. Every other item is type 1 and is later treated as a
        /// patient.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if(_tableItems[position] is PatientCensusListItemHeaderViewModel)
            {
                return 0;
            }
    
            return 1;
        }
    
        /// <summary>
        /// Type 0 gets the subteam header layout, and any other value gets the patient layout.
        /// </summary>
        private int ItemViewTypeToResourceId(int viewType)
        {
            if(viewType == 0)
            {
                return Resource.Layout.SubteamTableCell;
            }
    
            return Resource.Layout.UserTableCell;
        }
    
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var resource = ItemViewTypeToResourceId(GetItemViewType(position));
    
            var tableItem = _tableItems[position];
    
            View resultRow = convertView;
            // This branch uses the same test as GetItemViewType, so the layout that was picked and
            // the holder type always agree.
            if(_tableItems[position] is PatientCensusListItemHeaderViewModel)
            {
                var header = (PatientCensusListItemHeaderViewModel)tableItem;
    
                if(resultRow == null)
                {
                    // Inflating with a null root drops the layout params from the XML root, so the
                    // row size is set explicitly further down.
                    resultRow = _context.LayoutInflater.Inflate(resource, null);
                    var holder = new PatientCensusHeaderListViewHolder
                    {
                        RootLayout = resultRow.FindViewById<RelativeLayout>(Resource.Id.SubteamContainerLayout),
                        Background = resultRow.FindViewById<View>(Resource.Id.SubteamBackground),
                        TitleTextView = resultRow.FindViewById<TextView>(Resource.Id.SubteamTextView),
                        CollapseImageView = resultRow.FindViewById<ImageView>(Resource.Id.CollapseImageView),
                        CollapseButton = resultRow.FindViewById<Button>(Resource.Id.CollapseButton)
                    };
                    
                    // Handlers are attached only when a row is first inflated, so a recycled row
                    // never gains a second handler. The handler finds the current item through the
                    // button's Tag, which is refreshed on every bind.
                    holder.CollapseButton.Click += CollapseButton_Click;
    
                    holder.EditTextView = resultRow.FindViewById<TextView>(Resource.Id.EditTextView);
                    holder.EditButton = resultRow.FindViewById<Button>(Resource.Id.EditButton);
                    holder.EditButton.Click += EditSubteamButton_Click;
    
                    holder.ViewModel = header;
                    resultRow.Tag = holder;
                }
    
                // A recycled row may be showing a different header now, so the holder's ViewModel
                // and the button Tags are reassigned every time.
                var viewHolder = (PatientCensusHeaderListViewHolder)resultRow.Tag;
                viewHolder.ViewModel = header;
                viewHolder.CollapseButton.Tag = viewHolder;
                viewHolder.EditButton.Tag = viewHolder;
                // Gone removes both edit controls from the layout when the parent view model
                // doesn't allow subteam editing. The button copies the label's visibility.
                viewHolder.EditTextView.Visibility = _parentViewModel.CanEditSubTeam ? ViewStates.Visible : ViewStates.Gone;
                viewHolder.EditButton.Visibility = viewHolder.EditTextView.Visibility;
    
                // For example, 36 dp of header plus 20 dp of margin gives a row 56 dp tall. The 20
                // dp top padding shows as a white strip above the grey background view.
                var aLayout = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, HeaderHeight + HeaderTopMargin);
                viewHolder.RootLayout.LayoutParameters = aLayout;
                viewHolder.RootLayout.SetPadding(0, HeaderTopMargin, 0, 0);
                viewHolder.RootLayout.Background = new ColorDrawable(ColorResources.White.ToAndroid());
                viewHolder.Background.Background = new ColorDrawable(ColorResources.PatientCensusBackgroundGrey.ToAndroid());
                
                SetTextSize(viewHolder.TitleTextView, FontResources.PatientCensusTitleHeader);
                SetColor(viewHolder.TitleTextView, ColorResources.DarkText.ToAndroid());
    
                SetTextSize(viewHolder.EditTextView, FontResources.PatientCensusEditHeader);
                SetColor(viewHolder.EditTextView, ColorResources.LighterGreyText.ToAndroid());
    
                viewHolder.TitleTextView.Text = header.Header;
                // A collapsed header shows the expand icon, and an open header shows the collapse
                // icon.
                viewHolder.CollapseImageView.SetImageResource(header.IsCollapsed ? Resource.Drawable.expand : Resource.Drawable.collapse);
    
                return resultRow;
            }
            else
            {
                // Every non-header item is assumed to be a patient item. Any other subtype would
                // throw here.
                var patientItem = (PatientCensusListItemPatientViewModel) tableItem;
                if(resultRow == null)
                {
                    resultRow = _context.LayoutInflater.Inflate(resource, null);
                    var holder = new PatientCensusListViewHolder
                    {
                        RootLayout = resultRow.FindViewById<RelativeLayout>(Resource.Id.UserContainerLayout),
                        NameTextView = resultRow.FindViewById<TextView>(Resource.Id.NameTextView),
                        DiagnosisTextView = resultRow.FindViewById<TextView>(Resource.Id.DiagnosisTextView),
                        LocationTextView = resultRow.FindViewById<TextView>(Resource.Id.LocationTextView),
                        VIPImageView = resultRow.FindViewById<ImageView>(Resource.Id.VIPImageView),
                        OSpecialTextView = resultRow.FindViewById<TextView>(Resource.Id.OSpecialTextView),
                        QSpecialTextView = resultRow.FindViewById<TextView>(Resource.Id.QSpecialTextView),
                        CSpecialTextView = resultRow.FindViewById<TextView>(Resource.Id.CSpecialTextView),
                        NoteImageView = resultRow.FindViewById<ImageView>(Resource.Id.NoteImageView),                          
                        NoteBadgeImageView = resultRow.FindViewById<ImageView>(Resource.Id.NoteBadgeImageView),                   
                        NewMessageImageView = resultRow.FindViewById<ImageView>(Resource.Id.NewMessageImageView),               
                        NewMessageBadgeImageView = resultRow.FindViewById<ImageView>(Resource.Id.NewMessageBadgeImageView),
                        ViewModel = patientItem
                    };
                    resultRow.Tag = holder;
                }
    
                var viewHolder = (PatientCensusListViewHolder)resultRow.Tag;
                viewHolder.ViewModel = patientItem;
                // Patient rows get a fixed 90 dp height in pixels, whatever their content.
                viewHolder.RootLayout.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, CellHeight);
                viewHolder.RootLayout.SetBackgroundResource(Resource.Drawable.white_list_item);
    
                SetTextSize(viewHolder.NameTextView, FontResources.PatientCensusNameFont);
                SetColor(viewHolder.NameTextView, ColorResources.DarkText.ToAndroid());
    
                SetTextSize(viewHolder.DiagnosisTextView, FontResources.PatientCensusFontSmall);
                SetColor(viewHolder.DiagnosisTextView, ColorResources.LighterGreyText.ToAndroid());
    
                SetTextSize(viewHolder.LocationTextView, FontResources.PatientCensusFontSmall);
                SetColor(viewHolder.LocationTextView, ColorResources.LighterGreyText.ToAndroid());
    
                SetTextSize(viewHolder.CSpecialTextView, FontResources.PatientCensusNameQOSpecialFont);
                SetColor(viewHolder.CSpecialTextView, ColorResources.StandardBlueText.ToAndroid());
    
                SetTextSize(viewHolder.OSpecialTextView, FontResources.PatientCensusNameQOSpecialFont);
                SetColor(viewHolder.OSpecialTextView, ColorResources.GreenText.ToAndroid());
    
                SetTextSize(viewHolder.QSpecialTextView, FontResources.PatientCensusNameQOSpecialFont);
                SetColor(viewHolder.QSpecialTextView, ColorResources.StandardBlueText.ToAndroid());
    
                // The flags use Gone, so hidden badges give up their space. The note icons are
                // always made Invisible, so they keep their space in the layout.
                viewHolder.VIPImageView.Visibility = patientItem.PatientModel.IsVIP ? ViewStates.Visible : ViewStates.Gone;
                viewHolder.OSpecialTextView.Visibility = patientItem.PatientModel.IsOutpatient ? ViewStates.Visible : ViewStates.Gone;
                viewHolder.QSpecialTextView.Visibility = patientItem.PatientModel.IsMelvidexCreated ? ViewStates.Visible : ViewStates.Gone;
                viewHolder.CSpecialTextView.Visibility = patientItem.PatientModel.IsConfidential ? ViewStates.Visible : ViewStates.Gone;
                viewHolder.NoteImageView.Visibility = ViewStates.Invisible;
                viewHolder.NoteBadgeImageView.Visibility = ViewStates.Invisible;
                
                // The message icon and badge appear only for a positive count. A count of zero or
                // less hides both, and they still hold their space.
                if (patientItem.PatientModel.NumberOfOutstandingMessages > 0)
                {
                    viewHolder.NewMessageImageView.Visibility = ViewStates.Visible;
                    viewHolder.NewMessageBadgeImageView.Visibility = ViewStates.Visible;
                    BadgeHelper.UpdateBadgeCount(patientItem.PatientModel.NumberOfOutstandingMessages, viewHolder.NewMessageBadgeImageView);
                }
                else
                {
                    viewHolder.NewMessageImageView.Visibility = ViewStates.Invisible;
                    viewHolder.NewMessageBadgeImageView.Visibility = ViewStates.Invisible;
                }
                
                viewHolder.NameTextView.Text = patientItem.PatientModel.LastNameFirstName;
                viewHolder.DiagnosisTextView.Text = patientItem.PatientModel.Diagnosis;
                // The room value is added after the fixed "Room: " label as it stands, even when
                // it is empty or null.
                viewHolder.LocationTextView.Text = "Room: " + patientItem.PatientModel.Room;
    
                // The accessibility description uses the patient's name, so screen readers
                // announce each row by name.
                resultRow.ContentDescription = patientItem.PatientModel.LastNameFirstName;
                    
                return resultRow;
            }
        }
    
        /// <summary>
        /// Flips the header's collapsed flag and updates the icon right away, before asking the
        /// parent view model to rebuild the list. A holder with no view model is ignored.
        /// </summary>
        private void CollapseButton_Click(object sender, EventArgs e)
        {
            var holder = (PatientCensusHeaderListViewHolder)((Button)sender).Tag;
            var viewModel = holder.ViewModel;
            if(viewModel != null)
            {
                viewModel.IsCollapsed = !viewModel.IsCollapsed;
                holder.CollapseImageView.SetImageResource(viewModel.IsCollapsed ? Resource.Drawable.expand : Resource.Drawable.collapse);
                _parentViewModel.RefreshListOnCollapse();
            }
        }
    
        private void EditSubteamButton_Click(object sender, EventArgs e)
        {
            // The parent is told about edit mode before the target page is chosen, and this call
            // has no null check on the holder's view model.
            _parentViewModel.OnEditModePushed();
            var holder = (PatientCensusHeaderListViewHolder)((Button)sender).Tag;
            var viewModel = holder.ViewModel;
    
            // Headers with no team are identified by role id, and every other header is identified
            // by its subteam id.
            if(viewModel.IsNoTeam)
            {
                _parentViewModel.ShowEditSubTeamPageNoTeam(viewModel.NoTeamRoleId);
            }
            else
            {
                _parentViewModel.ShowEditSubTeamPage(viewModel.SubTeamId);
            }
        }
    
        private void SetColor(TextView textView, global::Android.Graphics.Color color)
        {
            textView.SetTextColor(color);
        }
    
        /// <summary>
        /// Applies both the typeface and the size taken from a Forms Font, always with the normal
        /// style.
        /// </summary>
        private void SetTextSize(TextView textView, Xamarin.Forms.Font font)
        {
            textView.SetTypeface(font.ToTypeface(), TypefaceStyle.Normal);
            textView.SetTextSize(ComplexUnitType.Dip, font.ToScaledPixel());
        }
    
        /// <summary>
        /// These methods change only the adapter's own copy, not the Forms list view. They follow
        /// IList rules, so Insert past Count throws, and RemoveAt throws for an index at or beyond
        /// Count.
        /// </summary>
        public void InsertItem(int index, PatientCensusListItemViewModel item)
        {
            _tableItems.Insert(index, item);
        }
    
        public void RemoveItem(int index)
        {
            _tableItems.RemoveAt(index);
        }
    
        /// <summary>
        /// After Reset, Count is 0 until items are inserted again.
        /// </summary>
        public void Reset()
        {
            _tableItems.Clear();
        }        
    }
}
