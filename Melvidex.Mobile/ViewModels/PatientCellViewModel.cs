using System.Linq;
using Xamarin.Forms;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Team;
using Melvidex.Mobile.Resources;
namespace Melvidex.Mobile.ViewModels
{
    public class PatientCellViewModel : BaseViewModel
	{
		public SubTeamPatientModel Patient { get { return _patient; } }
		public bool IsVIP { get { return _patient.IsVIP; } }
		public bool IsConfidential { get { return _patient.IsConfidential; } }
		/// <summary>
		/// Raises a change even when the value is unchanged.
		/// </summary>
		public bool IsSelected { get { return _isSelected; } set { _isSelected = value; RaisePropertyChanged("IsSelected"); } }
		public string PatientName { get { return _patient.Name; } }
		public string RoutingTemplates 
		{
			get
			{
				// A null list and an empty list both read as none. One template uses the singular
				// label, and several are comma-joined, e.g. "Care Teams: A, B".
				if (_patient.RoutingTemplates == null || _patient.RoutingTemplates.Count == 0)
					return "Care Team: None";
				if (_patient.RoutingTemplates.Count == 1)
					return "Care Team: " + _patient.RoutingTemplates[0].RoutingTemplateName;
				else
                    return "Care Teams: " + string.Join(", ", _patient.RoutingTemplates.Select(a => a.RoutingTemplateName));
			}
		}
		public Xamarin.Forms.FormattedString NameLocation
		{ 
			get
			{
				var detailsFont = FontResources.EditSubTeamTeamMembersListFont;
                var nameFont = FontResources.EditSubTeamTeamMembersNameFont;
				var fs = new FormattedString();

                // The theme is read on every get. On iOS dark theme, the name takes the name
                // font's attributes in lighter grey; otherwise it takes the details attributes in
                // dark text. Size and family always come from the details font.
                if (Device.RuntimePlatform == Device.iOS && DependencyService.Get<IEnvironment>().GetOperatingSystemTheme() == Theme.Dark)
				{					
					fs.Spans.Add(new Span { Text = _patient.LastNameFirstName + " ", ForegroundColor = ColorResources.LighterGreyText, FontAttributes = nameFont.FontAttributes, FontSize = detailsFont.FontSize, FontFamily = detailsFont.FontFamily });
					fs.Spans.Add(new Span { Text = "Room: " + _patient.Location, ForegroundColor = ColorResources.LighterGreyText, FontAttributes = detailsFont.FontAttributes, FontSize = detailsFont.FontSize, FontFamily = detailsFont.FontFamily });
				}
				else
				{
					fs.Spans.Add(new Span { Text = _patient.LastNameFirstName + " ", ForegroundColor = ColorResources.DarkText, FontAttributes = detailsFont.FontAttributes, FontSize = detailsFont.FontSize, FontFamily = detailsFont.FontFamily });
					fs.Spans.Add(new Span { Text = "Room: " + _patient.Location, ForegroundColor = ColorResources.LighterGreyText, FontAttributes = detailsFont.FontAttributes, FontSize = detailsFont.FontSize, FontFamily = detailsFont.FontFamily });
				}

				return fs;
			} 
		}

        private SubTeamPatientModel _patient;
        private bool _isSelected;

        public PatientCellViewModel(SubTeamPatientModel patient)
		{
			_patient = patient;
		}
	}
}
