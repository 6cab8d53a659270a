/*
 * Loads one patient's care team through the census service and flattens it into a single list of
 * header, team and member rows for a grouped list view. The constructor starts GetData, which
 * stores the returned model and calls CreateViewModelList; that method rebuilds the whole list
 * from the model on every call and swaps it in through ListViewItems. Selecting a team row flips
 * that team's Expanded flag on the model and rebuilds the list, so expansion state lives on the
 * model objects, not on the rows. Member rows built by the BaseServiceModel overload open the
 * person page, while those built by the SupportingServicesModel overload have no selection action.
 */
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.PatientCensus;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Melvidex.Mobile.ViewModels
{
    public class PatientProfileCareTeamViewModel : MelvidexBaseViewModel, IViewModelGetData
    {
        private readonly IPatientCensusService _patientCensusService;
        private readonly INavigationService _navigationService;
        private readonly ILogService _logger;
        private readonly Guid _patientId;

        public const string ListViewItemsPropertyName = "ListViewItems";
        /// <summary>
        /// Starts as an empty collection so the view binds to an empty list until loading finishes,
        /// and keeps it if the load returns null.
        /// </summary>
        private ObservableCollection<HeadersItemsListViewCellViewModel> _listViewItems = new ObservableCollection<HeadersItemsListViewCellViewModel>();
        public ObservableCollection<HeadersItemsListViewCellViewModel> ListViewItems
        {
            get { return _listViewItems; }
            set
            {
                _listViewItems = value;
                // Rebuilds replace the whole collection, so the view is told through this single
                // property change rather than through per-item collection events.
                RaisePropertyChanged(ListViewItemsPropertyName);
            }
        }

        /// <summary>
        /// Null until GetData receives a non-null model; CreateViewModelList reads it without a
        /// check, so the list can only be built after a successful load.
        /// </summary>
        private PatientProfileCareTeamModel CareTeamModel { get; set; }

        public PatientProfileCareTeamViewModel(IPatientCensusService patientCensusService, INavigationService navigationService, ILogService logger, Guid patientId)
        {
            _patientCensusService = patientCensusService;
            _navigationService = navigationService;
            _logger = logger;
            _patientId = patientId;

            // The returned task is not awaited, so the constructor returns while loading continues
            // and IsLoading reports progress.
            GetData();
        }

        public async Task GetData()
        {
            _logger.Track("PatientProfileCareTeamViewModel.GetData()", new Dictionary<string, string>()
            {
                { "PatientId", _patientId.ToString() }
            });

            IsLoading = true;
            var careTeam = await _patientCensusService.GetPatientCareTeam(_patientId);

            // On a null result the current list is left unchanged and only the loading flag is
            // cleared.
            if (careTeam == null)
            {
                _logger.LogFatal($"GetPatientCareTeam returns null for patient id {_patientId}", null);
                IsLoading = false;
                return;
            }

            this.CareTeamModel = careTeam;

            CreateViewModelList();
            IsLoading = false;
        }

        void CreateViewModelList()
        {
            var newItems = new ObservableCollection<HeadersItemsListViewCellViewModel>();
            // Only the exact, case-sensitive value "Inpatient" selects the inpatient attending
            // team; any other value, null included, selects the outpatient one. Nursing is shown
            // in either case under a matching label.
            if (CareTeamModel.ServiceType == "Inpatient")
            {
                if (CareTeamModel.InpatientService != null)
                {
                    AddHeaderSection(newItems, CareTeamModel.InpatientService, "Inpatient Attending");
                }

                if (CareTeamModel.NursingService != null)
                {
                    AddHeaderSection(newItems, CareTeamModel.NursingService, "Inpatient Nursing");
                }
            }
            else
            {
                if (CareTeamModel.OutpatientService != null)
                {
                    AddHeaderSection(newItems, CareTeamModel.OutpatientService, "Outpatient Attending");
                }

                if (CareTeamModel.NursingService != null)
                {
                    AddHeaderSection(newItems, CareTeamModel.NursingService, "Outpatient Nursing");
                }
            }

            if (CareTeamModel.AuxiliaryService != null)
            {
                AddHeaderSection(newItems, CareTeamModel.AuxiliaryService, "Auxiliary");
            }

            if (CareTeamModel.SpecialistService != null)
            {
                AddHeaderSection(newItems, CareTeamModel.SpecialistService, "Specialist");
            }

            // Building into a fresh collection and assigning it once means the view never sees a
            // half-built list.
            ListViewItems = newItems;
        }

        void AddHeaderSection(ObservableCollection<HeadersItemsListViewCellViewModel> newItems, BaseServiceModel serviceModel, string header)
        {
            if (serviceModel != null)
            {
                newItems.Add(new HeadersItemsListViewHeaderCellViewModel()
                {
                    Text = header
                });

                // The member count comes straight from UserRoles, so a team with 3 roles reads "3
                // Members".
                newItems.Add(new HeadersItemsListViewContentCellViewModel()
                {
                    Text = serviceModel.TeamName,
                    SecondaryText = serviceModel.UserRoles.Count.ToString() + " Members",
                    OnSelected = () =>
                    {
                        // The lambda captures this model object, so the flag survives the rebuild.
                        // For example, tapping a collapsed team with 3 roles produces a new list
                        // with 3 indented rows beneath it.
                        serviceModel.Expanded = !serviceModel.Expanded;
                        CreateViewModelList();
                    }
                });

                if (serviceModel.Expanded)
                {
                    foreach (var role in serviceModel.UserRoles)
                    {
                        newItems.Add(new HeadersItemsListViewIndentedCellViewModel()
                        {
                            Text = role.RoleName,
                            UserId = role.UserId,
                            SecondaryText = role.UserName,
                            OnSelected = () =>
                            {
                                // Each iteration's role is captured separately, so every row opens
                                // its own user.
                                _navigationService.PushPersonPage(role.UserId);
                            }
                        });
                    }
                }
            }
        }

        void AddHeaderSection(ObservableCollection<HeadersItemsListViewCellViewModel> newItems, SupportingServicesModel serviceModel, string header)
        {
            if (serviceModel != null)
            {
                newItems.Add(new HeadersItemsListViewHeaderCellViewModel()
                {
                    Text = header
                });

                // One header covers the whole supporting group, and each service in it gets its
                // own team row that expands independently.
                foreach (var service in serviceModel.Services)
                {
                    newItems.Add(new HeadersItemsListViewContentCellViewModel()
                    {
                        Text = service.PatientTmpl,
                        SecondaryText = service.UserRoles.Count.ToString() + " Members",
                        OnSelected = () =>
                        {
                            service.Expanded = !service.Expanded;
                            CreateViewModelList();
                        }
                    });

                    if (service.Expanded)
                    {
                        foreach (var role in service.UserRoles)
                        {
                            // These rows carry the UserId but set no OnSelected, so selecting them
                            // does nothing.
                            newItems.Add(new HeadersItemsListViewIndentedCellViewModel()
                            {
                                Text = role.RoleName,
                                UserId = role.UserId,
                                SecondaryText = role.UserName
                            });
                        }
                    }
                }
            }

        }

        /// <summary>
        /// The empty override means no base-class disposal runs for this view model.
        /// </summary>
        public override void Dispose()
        {

        }
    }
}
