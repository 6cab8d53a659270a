/*
 * Defines the event data for a clinical category expansion and a pager view for the expanded
 * clinical categories. The pager copies the view model's categories into Pages when it is built,
 * so later changes to that collection do not reach it. It passes navigation bar colour changes to
 * the navigation service and close requests to the parent profile page.
 */
using System;
using Melvidex.Mobile.Views.CustomRenderers.PatientCensus;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using Melvidex.Mobile.ViewModels;
using WelneRa.Api.Contract.Enums;
using Melvidex.Mobile.Pages.PatientCensus;
using Melvidex.Mobile.Contracts;

namespace Melvidex.Mobile.Views.CustomRenderers.PatientCensus
{
	public class ExpandClinicalEventArgs : EventArgs
	{
		public ExpandClinicalEventArgs(ClinicalSummaryCategoryTypeDto category)
		{
			CategoryType = category;
		}

		public ClinicalSummaryCategoryTypeDto CategoryType { get; private set; }
    }

    public class ClinicalViewPager : View
    {
        /// <summary>
        /// Bindable page index, one-way by default, starting at page 0.
        /// </summary>
        public static readonly BindableProperty InitialPageProperty = BindableProperty.Create("InitialPage", typeof(int), typeof(ClinicalViewPager), 0, BindingMode.OneWay);
        public int InitialPage
        {
            get { return (int)GetValue(InitialPageProperty); }
            set { SetValue(InitialPageProperty, value); }
        }

        public ClinicalViewPager(INavigationService navigationService, PatientProfileClinicalSummaryViewModel currentClinicalSummaryViewModel, PatientProfilePage parent)
        {
            _navigationService = navigationService;
            _currentClinicalSummaryViewModel = currentClinicalSummaryViewModel;
            _parent = parent;
            Pages = new List<ClinicalSummaryCategoryTypeDto>();
            // ToList takes a snapshot first, so Pages keeps the categories in their order at
            // construction time.
            foreach (var type in currentClinicalSummaryViewModel.ClinicalSummaryCategories.ToList())
            {
                Pages.Add(type);
            }
        }

        public PatientProfileClinicalSummaryViewModel ViewModel
        {
            get { return _currentClinicalSummaryViewModel; }
        }

        public List<ClinicalSummaryCategoryTypeDto> Pages { get; private set; }
        
        public void ChangeBackgroundBarColor(Color color)
        {
			_navigationService.ChangeNavigationBarBackgroundColor(color);
        }

        public void CloseExpandedView()
        {
			// Closing goes through the parent page, which is also what ClinicalSummaryView asks to
			// show the expanded view.
			_parent.HideExpandedClinicalView();	
        }

		PatientProfileClinicalSummaryViewModel _currentClinicalSummaryViewModel;
		PatientProfilePage _parent;
		readonly INavigationService _navigationService;
    }
}
