/*
 * Holds the pixel metrics, colours, titles and image names used to draw a patient's clinical
 * summary. It is also a small view that passes expand requests to its profile page. Every size is
 * converted once, when the type is first used, through the platform service taken from
 * DependencyService, so that service must be registered first. The static helpers map each
 * category to colours per header level, a page title, and dot and expand/collapse asset names, and
 * throw on unlisted categories. The column helpers work out how many equal columns fit across the
 * screen and how wide each one is.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Melvidex.Mobile.Pages.PatientCensus;
using Melvidex.Mobile.Contracts;
using WelneRa.Api.Contract.Enums;
using Melvidex.Mobile.ViewModels;

namespace Melvidex.Mobile.Views.CustomRenderers.PatientCensus
{
    public class ClinicalSummaryView : View
    {
        /// <summary>
        /// Static initialisers run in textual order, so this must stay above every field that calls
        /// PlatformizePixels; placed below them, it would still be null while they ran.
        /// </summary>
        static IPlatformService _platformService = DependencyService.Get<IPlatformService>();
		public static readonly Int32 HeaderHeight = _platformService.PlatformizePixels(32);
		public static readonly Int32 ExpandButtonWidth = _platformService.PlatformizePixels(40);
		public static readonly Int32 ScrollBarControlWidth = _platformService.PlatformizePixels(20);
        public static readonly Int32 ScrollBarLeftMargin = _platformService.PlatformizePixels(8);
		/// <summary>
		/// Built from two fields declared above it, so it must stay after them.
		/// </summary>
		public static readonly Int32 ScrollBarButtonWidth = ScrollBarControlWidth + ScrollBarLeftMargin; // extra room so buttons seem to be closer to the right edge than they are
		public static readonly Int32 ScrollBarDotSectionHeight = _platformService.PlatformizePixels(30);
		public static readonly Int32 WiggleRoom = _platformService.PlatformizePixels(45);
		public static readonly Int32 SummaryEmptyCategoryHeight = _platformService.PlatformizePixels(80);
		public static readonly Int32 ExpandedEmptyCategoryHeight = _platformService.PlatformizePixels(120);
        public static readonly Int32 SummaryTopBottomMargin = _platformService.PlatformizePixels(10);
		public static readonly Int32 ExpandedLeftRightMargin = _platformService.PlatformizePixels(0);
        /// <summary>
        /// Summary mode reserves the scroll bar control width on the right side.
        /// </summary>
        public static readonly Int32 SummaryRightMargin = ScrollBarControlWidth;
        public static readonly Int32 SummaryLeftMargin = _platformService.PlatformizePixels(10);
        /// <summary>
        /// Smallest width a column may take when ClinicalSummaryColumnCount divides the available
        /// width.
        /// </summary>
        private static Int32 _minCellWidth = _platformService.PlatformizePixels(90);
		public static readonly Int32 ClinicalSummaryColumnInnerMargin = _platformService.PlatformizePixels(5);
		public static readonly Int32 ClinicalSummarySubCategoryOuterMargin = _platformService.PlatformizePixels(5);
        public static readonly Int32 ClinicalSummaryNoDataInnerMargin = _platformService.PlatformizePixels(8);
        public static readonly Int32 ClinicalSummaryBasicCircleHeight = _platformService.PlatformizePixels(60);
        public static readonly Int32 ClinicalSummaryGraphHeight = _platformService.PlatformizePixels(80);
		public static readonly Int32 ClinicalSummaryGraphWidth = _platformService.PlatformizePixels(70);
        public static readonly Int32 ExpandedDotsViewHeight = _platformService.PlatformizePixels(36);
        public static readonly Int32 ExpandedButtonHeight = ExpandedDotsViewHeight + _platformService.PlatformizePixels(8); // for the button bar and the divider
        public static readonly Int32 ExpandedDotSectionWidth = _platformService.PlatformizePixels(38);

		/// <summary>
		/// The aliases share values with H1, H2 and H3. GetSectionColor therefore treats DarkHeader
		/// and IconBackground as H1, secondary as H2 and Section as H3.
		/// </summary>
		public enum HeaderType
		{
			H1,
			H2,
			H3,
			DarkHeader = H1,
			IconBackground = H1,
			secondary = H2,
			Section = H3
		}

        /// <summary>
        /// NotSelected, JustSelected and CurrentScroller are aliases for Deselected, Selected and
        /// Pill, so GetDotImageName handles them the same way.
        /// </summary>
        public enum PageSelected
        {
            Deselected,
            Selected,
            Pill,
            NotSelected = Deselected,
            JustSelected = Selected,
            CurrentScroller = Pill
        }

        /// <summary>
        /// Categories are paired: Conditions with CodeStatus, Labs with Activity, and Orders with
        /// OrdersSummary, while Notes pairs with PCPConsult. Each pair shares one palette. H1 and
        /// H2 have their own entries, and any other header value, such as H3 or Section, takes the
        /// third.
        /// </summary>
        public static Color GetSectionColor(ClinicalSummaryCategoryTypeDto type, HeaderType headerType)
        {
            string hex;
            switch (type)
            {
                case ClinicalSummaryCategoryTypeDto.Conditions:
                case ClinicalSummaryCategoryTypeDto.CodeStatus:
                    switch (headerType)
                    {
                        case HeaderType.H1:
                            hex = "#5F8B9C";
                            break;
                        case HeaderType.H2:
                            hex = "#82ABBA";
                            break;
                        default:
                            hex = "#B6C9D0";
                            break;
                    }
                    break;
                case ClinicalSummaryCategoryTypeDto.History:
                    switch (headerType)
                    {
                        case HeaderType.H1:
                            hex = "#5F7D9C";
                            break;
                        case HeaderType.H2:
                            hex = "#829EBA";
                            break;
                        default:
                            hex = "#B6C4D1";
                            break;
                    }
                    break;
                case ClinicalSummaryCategoryTypeDto.Precautions:
                    switch (headerType)
                    {
                        case HeaderType.H1:
                            hex = "#9C805F";
                            break;
                        case HeaderType.H2:
                            hex = "#BAA182";
                            break;
                        default:
                            hex = "#D1C5B6";
                            break;
                    }
                    break;                
                case ClinicalSummaryCategoryTypeDto.Vitals:
                    switch (headerType)
                    {
                        case HeaderType.H1:
                            hex = "#5F9C98";
                            break;
                        case HeaderType.H2:
                            hex = "#82BAB6";
                            break;
                        default:
                            hex = "#B6D1Cf";
                            break;
                    }
                    break;
                    
                case ClinicalSummaryCategoryTypeDto.Labs:
                case ClinicalSummaryCategoryTypeDto.Activity:
                    switch (headerType)
                    {
                        case HeaderType.H1:
                            hex = "#9C5F83";
                            break;
                        case HeaderType.H2:
                            hex = "#BA82A4";
                            break;
                        default:
                            hex = "#D1B6C6";
                            break;
                    }
                    break;
                    
                case ClinicalSummaryCategoryTypeDto.Orders:
                case ClinicalSummaryCategoryTypeDto.OrdersSummary:
                    switch (headerType)
                    {
                        case HeaderType.H1:
                            hex = "#815F9C";
                            break;
                        case HeaderType.H2:
                            hex = "#A282BA";
                            break;
                        default:
                            hex = "#C5B6D1";
                            break;
                    }
                    break;
                    
                case ClinicalSummaryCategoryTypeDto.Notes:
                case ClinicalSummaryCategoryTypeDto.PCPConsult:
                    switch (headerType)
                    {
                        case HeaderType.H1:
                            hex = "#9C995F";
                            break;
                        case HeaderType.H2:
                            hex = "#BAB782";
                            break;
                        default:
                            hex = "#D1D0B6";
                            break;
                    }
                    break;
                    
                default:
                    // A category not listed here throws instead of falling back to a default
                    // colour.
                    throw new InvalidOperationException("Bad case");
            }

            return Color.FromHex(hex);
        }

        /// <summary>
        /// Unlike the colour table, every category gets its own title; Conditions is shown in the
        /// singular.
        /// </summary>
        public static string GetPageTitle(ClinicalSummaryCategoryTypeDto type)
        {
            switch (type)
            {
                case ClinicalSummaryCategoryTypeDto.Conditions:
                    return "Condition";
                    
                case ClinicalSummaryCategoryTypeDto.History:
                    return "History";
                    
                case ClinicalSummaryCategoryTypeDto.Precautions:
                    return "Precautions";
                    
                case ClinicalSummaryCategoryTypeDto.Vitals:
                    return "Vitals";
                    
                case ClinicalSummaryCategoryTypeDto.Labs:
                    return "Labs";
                    
                case ClinicalSummaryCategoryTypeDto.Orders:
                    return "Orders";
                    
                case ClinicalSummaryCategoryTypeDto.Notes:
                    return "Notes";
                    
                case ClinicalSummaryCategoryTypeDto.CodeStatus:
                    return "Code Status";
                    
                case ClinicalSummaryCategoryTypeDto.Activity:
                    return "Activity";
                    
                case ClinicalSummaryCategoryTypeDto.OrdersSummary:
                    return "Orders Summary";
                    
                case ClinicalSummaryCategoryTypeDto.PCPConsult:
                    return "PCP Consult";
                    
                default:
                    throw new InvalidOperationException("Bad case");
            }
        }

        /// <summary>
        /// Built in two steps: the page state picks a format, and then the category fills its
        /// placeholder. For example, History with Pill gives scroll_pill_history, and Vitals with
        /// Selected gives scroll_dot_vitals_selected.
        /// </summary>
        public static string GetDotImageName(ClinicalSummaryCategoryTypeDto type, PageSelected pageState)
        {
            string imageFormat;
            switch (pageState)
            {
                case PageSelected.Deselected:
                    imageFormat = "scroll_dot_{0}_deselected";
                    break;
                case PageSelected.Selected:
                    imageFormat = "scroll_dot_{0}_selected";
                    break;
                case PageSelected.Pill:
                    imageFormat = "scroll_pill_{0}";
                    break;
                // Reached only by a cast value outside the three states, since the aliases share
                // their values.
                default:
                    throw new InvalidOperationException("bad enum");
            }
            
            switch (type)
            {
                // Asset keys are lower-case with no separators, and Conditions uses the singular
                // "condition".
                case ClinicalSummaryCategoryTypeDto.Conditions:                
                    return String.Format(imageFormat, "condition");
                    
                case ClinicalSummaryCategoryTypeDto.History:
                    return String.Format(imageFormat, "history");
                    
                case ClinicalSummaryCategoryTypeDto.Precautions:
                    return String.Format(imageFormat, "precautions");
                    
                case ClinicalSummaryCategoryTypeDto.Vitals:
                    return String.Format(imageFormat, "vitals");
                    
                case ClinicalSummaryCategoryTypeDto.Labs:
                    return String.Format(imageFormat, "labs");
                    
                case ClinicalSummaryCategoryTypeDto.Orders:
                    return String.Format(imageFormat, "orders");
                    
                case ClinicalSummaryCategoryTypeDto.Notes:
                    return String.Format(imageFormat, "notes");
                    
                case ClinicalSummaryCategoryTypeDto.CodeStatus:
                    return String.Format(imageFormat, "codestatus");
                    
                case ClinicalSummaryCategoryTypeDto.Activity:
                    return String.Format(imageFormat, "activity");
                    
                case ClinicalSummaryCategoryTypeDto.OrdersSummary:
                    return String.Format(imageFormat, "orderssummary");
                    
                case ClinicalSummaryCategoryTypeDto.PCPConsult:
                    return String.Format(imageFormat, "pcpconsult");
                    
                default:
                    throw new InvalidOperationException("Bad case");
            }
        }

		/// <summary>
		/// Expand and collapse names share the category table in GetExpandCollapseButtonName and
		/// differ only in their prefix.
		/// </summary>
		public static string GetExpandButtonImageName(ClinicalSummaryCategoryTypeDto type, bool pressed)
		{
			return GetExpandCollapseButtonName(type, true, pressed);
		}
		public static string GetCollapseButtonImageName(ClinicalSummaryCategoryTypeDto type, bool pressed)
		{
			return GetExpandCollapseButtonName(type, false, pressed);
		}

		/// <summary>
		/// Uses the same category keys as GetDotImageName.
		/// </summary>
		private static string GetExpandCollapseButtonName(ClinicalSummaryCategoryTypeDto type, bool expand, bool pressed)
		{
			string subTypeName;
			switch (type)
			{
				case ClinicalSummaryCategoryTypeDto.Conditions:
					subTypeName = "condition";
					break;

				case ClinicalSummaryCategoryTypeDto.History:
					subTypeName = "history";
					break;

				case ClinicalSummaryCategoryTypeDto.Precautions:
					subTypeName = "precautions";
					break;

				case ClinicalSummaryCategoryTypeDto.Vitals:
					subTypeName = "vitals";
					break;

				case ClinicalSummaryCategoryTypeDto.Labs:
					subTypeName = "labs";
					break;

				case ClinicalSummaryCategoryTypeDto.Orders:
					subTypeName = "orders";
					break;

				case ClinicalSummaryCategoryTypeDto.Notes:
					subTypeName = "notes";
					break;

				case ClinicalSummaryCategoryTypeDto.CodeStatus:
					subTypeName = "codestatus";
					break;

				case ClinicalSummaryCategoryTypeDto.Activity:
					subTypeName = "activity";
					break;

				case ClinicalSummaryCategoryTypeDto.OrdersSummary:
					subTypeName = "orderssummary";
					break;

				case ClinicalSummaryCategoryTypeDto.PCPConsult:
					subTypeName = "pcpconsult";
					break;

				default:
					throw new InvalidOperationException("Bad case");
			}

			// For example, Labs with expand and pressed gives expand_labs_pressed, and Notes with
			// collapse and not pressed gives collapse_notes.
			return (expand ? "expand_" : "collapse_") + subTypeName + (pressed ? "_pressed" : "");
		}

		/// <summary>
		/// Expanded mode uses ExpandedLeftRightMargin on both sides; summary mode uses the scroll
		/// bar width on the right and SummaryLeftMargin on the left.
		/// </summary>
		public static int ClinicalSummaryRightMargin(bool isSummary)
		{
			if (!isSummary)
			{
				return ClinicalSummaryView.ExpandedLeftRightMargin;
			}

			return ClinicalSummaryView.SummaryRightMargin;
		}
		public static int ClinicalSummaryLeftMargin(bool isSummary)
		{
			if (!isSummary)
			{
				return ClinicalSummaryView.ExpandedLeftRightMargin;
			}

			return ClinicalSummaryView.SummaryLeftMargin;
		}
		/// <summary>
		/// Screen width in platform pixels minus both margins for the chosen mode. If
		/// PlatformizePixels returned its input and the screen were 360 wide, summary mode would
		/// give 360 - (20 + 10) = 330.
		/// </summary>
		public static int ClinicalSummaryWidth(bool isSummary)
		{
			return _platformService.PlatformizePixels(_platformService.ScreenWidthDP) - (ClinicalSummaryRightMargin(isSummary) + ClinicalSummaryLeftMargin(isSummary));
		}
		public static int ClinicalSummaryColumnCount(bool isSummary)
		{
            // Counts whole columns at the minimum width, with a floor of three. With the figures
            // above, 330 / 90 = 3.67 floors to 3. A width of 200 gives 2, which is raised to 3, so
            // columns can then be narrower than the minimum.
            var count = (int) Math.Floor((double)ClinicalSummaryWidth(isSummary) / _minCellWidth);
            return Math.Max(3, count);
		}

		public static int ClinicalSummaryColumnWidth(bool isSummary)
		{
		    // Subtracts the inner gaps between columns and the outer margin on both sides, then
		    // divides and rounds. With the figures above, 330 - 2*5 - 2*5 = 310, and 310 / 3 =
		    // 103.3 gives 103. Rounding can make the columns plus gaps differ from the width by up
		    // to half a pixel per column.
		    return (int) Math.Round(((double)ClinicalSummaryWidth(isSummary) - (ClinicalSummaryColumnCount(isSummary) - 1)*ClinicalSummaryColumnInnerMargin - 2*ClinicalSummarySubCategoryOuterMargin) / ClinicalSummaryColumnCount(isSummary));
		}

		/// <summary>
		/// Keeps the parent page so OnExpandClinicalSection can ask it to show the expanded view.
		/// </summary>
		public ClinicalSummaryView(PatientProfileClinicalSummaryViewModel viewModel, PatientProfilePage parent)
        {
            ViewModel = viewModel;
			_parent = parent;
        }

        public PatientProfileClinicalSummaryViewModel ViewModel { get; set; }
        
		/// <summary>
		/// Passes the category straight to the page; the view keeps no expanded state of its own.
		/// </summary>
		public void OnExpandClinicalSection(ClinicalSummaryCategoryTypeDto type)
		{
			_parent.ShowExpandedClinicalView(type);
		}

		private PatientProfilePage _parent;
    }
}
