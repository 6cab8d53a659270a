/*
 * A patient list groups cells into a parent cell for the patient (routing template index 0) and
 * child cells for each extra routing template. Selection is stored only on the parent, and
 * children read it through their parent reference. Activating any cell clears the active flag on
 * the other cells of the same patient group. Selection is then recomputed on the parent from the
 * group's active flags. The parent's ChildrenVMs must be set before activation or selection
 * updates run.
 */
using Xamarin.Forms;
using Melvidex.Mobile.Contracts;
using System.Collections.Generic;
using System.Linq;
using Melvidex.Mobile.Models.Team;
namespace Melvidex.Mobile.ViewModels
{
    public class AddPatientCellViewModel : BaseViewModel
	{
        public SubTeamPatientModel Patient => _patient;

        /// <summary>
        /// Index 0 makes the cell the patient's parent row, and any other index makes it a row for
        /// that extra routing template.
        /// </summary>
        public AddPatientCellType Type => _routingTemplateIndex == 0 ? AddPatientCellType.Patient : AddPatientCellType.ExtraRoutingTemplate;
		public bool IsVIP { get { return _patient.IsVIP; } }
		public bool IsConfidential { get { return _patient.IsConfidential; } }
		public bool IsPatientCell { get { return Type == AddPatientCellType.Patient; } }
		public bool IsParent { get { return IsPatientCell; } }
		public bool IsExtraRoutingTemplate { get { return Type == AddPatientCellType.ExtraRoutingTemplate; } }
		public bool IsChild { get { return IsExtraRoutingTemplate; } }

		public Color TextColor
		{
			get
			{
				if (IsSelected)
				{
                    // Selected text is dark only on iOS in the dark theme; every other selected
                    // case uses white.
                    if (Device.RuntimePlatform == Device.iOS && DependencyService.Get<IEnvironment>().GetOperatingSystemTheme() == Theme.Dark)
						return Color.FromHex("#181818");
					else
						return Color.FromHex("#FFFFFF");
				}
				return Resources.ColorResources.DarkThemeText;
			}
		}

		public string Name { get { return _patient.LastNameFirstName; } }
		public string Location { get { return "Room: " + _patient.Location; } }
		/// <summary>
		/// A parent cell reads RoutingTemplates[0], so a patient with no routing templates throws
		/// here.
		/// </summary>
		public PatientRoutingTemplateSelection RoutingTemplate { get { return _patient.RoutingTemplates[_routingTemplateIndex]; } }
		public string RoutingTemplateName { get { return RoutingTemplate.RoutingTemplateName; } }

        /// <summary>
        /// True only for the last template row of a patient; with 3 templates, only the cell at
        /// index 2 shows the divider.
        /// </summary>
        public bool ShowDivider => _routingTemplateIndex == _patient.RoutingTemplates.Count - 1;

		public const string IsSelectedPropertyName = "IsSelected";
		public bool IsSelected
		{
			get {
                // Children keep no selection of their own and mirror the parent, so a child must
                // be built with a non-null parent.
                return IsParent ? _isSelected : _parentVM.IsSelected;
			}
		}		

		public const string IsActiveRoutingTemplatePropertyName = "IsActiveRoutingTemplate";
		public bool IsActiveRoutingTemplate { get {return _isActiveRoutingTemplate; } }
		public const string IsNotActiveRoutingTemplatePropertyName = "IsNotActiveRoutingTemplate";
		public bool IsNotActiveRoutingTemplate { get { return !_isActiveRoutingTemplate; } }

		public List<AddPatientCellViewModel> ChildrenVMs { get; set; }

        private AddPatientCellViewModel _parentVM;
        private int _routingTemplateIndex;
        private SubTeamPatientModel _patient;
        private bool _isSelected;
        private bool _isActiveRoutingTemplate;

        public AddPatientCellViewModel(SubTeamPatientModel patient, int routingTemplateIndex, AddPatientCellViewModel parentVM)
		{
			_patient = patient;
			_routingTemplateIndex = routingTemplateIndex;
			_parentVM = parentVM;
		}

		/// <summary>
		/// Activation is exclusive within a patient group. A parent clears its children, and a
		/// child clears its parent and siblings. Deactivating clears only this cell. Both paths end
		/// by recomputing the parent's selection.
		/// </summary>
		public void SetIsActiveRoutingTemplate(bool active)
		{
			_isActiveRoutingTemplate = active;
			RaisePropertyChanged(IsActiveRoutingTemplatePropertyName);
			RaisePropertyChanged(IsNotActiveRoutingTemplatePropertyName);

			if (active)
			{
				if (IsParent)
				{
					foreach (var child in ChildrenVMs)
					{
						child._isActiveRoutingTemplate = false;
						child.RaisePropertyChanged(IsActiveRoutingTemplatePropertyName);
						child.RaisePropertyChanged(IsNotActiveRoutingTemplatePropertyName);
					}
				}
				else
				{
					_parentVM._isActiveRoutingTemplate = false;
					_parentVM.RaisePropertyChanged(IsActiveRoutingTemplatePropertyName);
					_parentVM.RaisePropertyChanged(IsNotActiveRoutingTemplatePropertyName);

					foreach (var sibling in _parentVM.ChildrenVMs.Where(a => a != this))
					{
						sibling._isActiveRoutingTemplate = false;
						sibling.RaisePropertyChanged(IsActiveRoutingTemplatePropertyName);
						sibling.RaisePropertyChanged(IsNotActiveRoutingTemplatePropertyName);
					}
				}
			}
			UpdateIsSelected();
		}

		/// <summary>
		/// Sets the starting state without clearing other cells or recomputing selection. Children
		/// ignore isSelected but still raise IsSelected.
		/// </summary>
		public void InitSelected(bool isSelected, bool isActiveRoutingTemplate)
		{
			if (IsParent) _isSelected = isSelected;
			RaisePropertyChanged(IsSelectedPropertyName);

			_isActiveRoutingTemplate = isActiveRoutingTemplate;
			RaisePropertyChanged(IsActiveRoutingTemplatePropertyName);
			RaisePropertyChanged(IsNotActiveRoutingTemplatePropertyName);
		}

		private void UpdateIsSelected()
		{
			if (IsParent)
			{
				// For example, if the parent is inactive and one child is active, the group stays
				// selected.
				var isActiveOrChildIsActive = IsActiveRoutingTemplate || ChildrenVMs.Any(a => a.IsActiveRoutingTemplate);
				_isSelected = isActiveOrChildIsActive;
				RaisePropertyChanged(IsSelectedPropertyName);
				// Children must be notified because their IsSelected getter reads this parent's
				// value.
				foreach (var child in ChildrenVMs)
				{
					child.RaisePropertyChanged(IsSelectedPropertyName);
				}
			}
			else
			{
				// A child has no selection of its own, so it hands the recomputation to its
				// parent, which refreshes the whole group.
				_parentVM.UpdateIsSelected();
			}
		}
	}
}
