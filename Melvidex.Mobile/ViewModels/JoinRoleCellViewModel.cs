/*
 * Backs one row of a list that mixes three kinds of cell: a header, a patient and a team member.
 * Each constructor fixes the kind, and the flags and display properties read it together with
 * whichever header title, patient or member was supplied. Properties meant for another kind of
 * cell return an empty value. IsCollapsed raises change notifications for itself and for its
 * inverse.
 */
using System;
using System.Linq;
using Melvidex.Mobile.Resources;
using Xamarin.Forms;
using Melvidex.Mobile.Models.Team;

namespace Melvidex.Mobile.ViewModels
{
    public class JoinRoleCellViewModel : BaseViewModel
    {
        /// <summary>
        /// Set only by the constructors, so a cell never changes kind. IsHeader, IsPatientCell and
        /// IsTeamMember each compare against it, so exactly one of them is true.
        /// </summary>
        public JoinRoleCellType Type { get; private set; }

        public bool IsHeader
        {
            get
            {
                return Type == JoinRoleCellType.Header;
            }
        }

        public bool IsPatientCell
        {
            get
            {
                return Type == JoinRoleCellType.Patient;
            }
        }

        public bool IsTeamMember
        {
            get
            {
                return Type == JoinRoleCellType.TeamMember;
            }
        }

        #region Header

        public string HeaderTitle { get; private set; }

        #endregion

        #region Team Member

        /// <summary>
        /// Set only by the team-member constructor; it stays null for header and patient cells,
        /// which is what the null checks below rely on.
        /// </summary>
        private SubTeamMemberReadModel _member;

        public string UserFullName
        {
            get
            {
                if (_member != null)
                {
                    return _member.UserFullName;
                }

                // Header and patient cells have no member, so they get an empty string rather than
                // null.
                return "";
            }
        }

        #endregion

        /// <summary>
        /// Set only by the patient constructor. NameLocation and RoutingTemplates read it only
        /// after checking IsPatientCell.
        /// </summary>
        private SubTeamPatientModel _patient;
        /// <summary>
        /// Reads the member, not the patient, so it matches UserFullName and is empty on patient
        /// and header cells.
        /// </summary>
        public string Title
        {
            get
            {
                if (_member != null)
                {
                    return _member.UserFullName;
                }

                return "";
            }
        }

        public string Role
        {
            get
            {
                if (_member != null)
                {
                    // Prefixes the member's role name, so a role named Nurse shows as "Role:
                    // Nurse".
                    return "Role: " + _member.RoleName;
                }

                return "";
            }
        }

        private bool _isCollapsed;
        public bool IsCollapsed
        {
            get
            {
                return _isCollapsed;
            }
            set
            {
                _isCollapsed = value;
                // IsNotCollapsed is derived from IsCollapsed and has no setter, so it needs its
                // own notification here or views bound to it would not refresh.
                RaisePropertyChanged(() => IsCollapsed);
                RaisePropertyChanged(() => IsNotCollapsed);
            }
        }

        /// <summary>
        /// Property name string for the IsNotCollapsed change notification.
        /// </summary>
        public const string IsNotCollapsedPropertyName = "IsNotCollapsed";
        public bool IsNotCollapsed
        {
            get
            {
                return !IsCollapsed;
            }
        }

        public JoinRoleCellViewModel(string headerTitle)
        {
            Type = JoinRoleCellType.Header;
            HeaderTitle = headerTitle;
        }

        public JoinRoleCellViewModel(SubTeamPatientModel patient)
        {
            Type = JoinRoleCellType.Patient;

            _patient = patient;
        }

        public JoinRoleCellViewModel(SubTeamMemberReadModel member)
        {
            Type = JoinRoleCellType.TeamMember;

            _member = member;
        }
        /// <summary>
        /// Builds two spans for a patient cell: the patient's name, then the room.
        /// </summary>
        public FormattedString NameLocation
        {
            get
            {
                if (!IsPatientCell)
                {
                    // The string converts implicitly to a FormattedString, so cells that are not
                    // patients show no text.
                    return "";
                }

                var smallFont = FontResources.EditSubTeamTeamMembersListFont;
                var largerFont = FontResources.EditSubTeamTeamMembersNameFont;

                var formattedString = new FormattedString();
                // On iOS with the dark theme, both spans use LighterGreyText. The name span takes
                // the larger font's attributes but keeps the smaller font's size and family. In
                // every other case the name uses DarkText and the small font throughout.
                if (Device.RuntimePlatform == Device.iOS && DependencyService.Get<Contracts.IEnvironment>().GetOperatingSystemTheme() == Contracts.Theme.Dark)
                {

                    // The two trailing spaces separate the name from the "Room:" span.
                    formattedString.Spans.Add(new Span { Text = _patient.LastNameFirstName + "  ", ForegroundColor = ColorResources.LighterGreyText, FontAttributes = largerFont.FontAttributes, FontSize = smallFont.FontSize, FontFamily = smallFont.FontFamily });
                    formattedString.Spans.Add(new Span { Text = "Room: " + _patient.Location, ForegroundColor = ColorResources.LighterGreyText, FontAttributes = smallFont.FontAttributes, FontSize = smallFont.FontSize, FontFamily = smallFont.FontFamily });
                }
                else
                {
                    formattedString.Spans.Add(new Span { Text = _patient.LastNameFirstName + "  ", ForegroundColor = ColorResources.DarkText, FontAttributes = smallFont.FontAttributes, FontSize = smallFont.FontSize, FontFamily = smallFont.FontFamily });
                    formattedString.Spans.Add(new Span { Text = "Room: " + _patient.Location, ForegroundColor = ColorResources.LighterGreyText, FontAttributes = smallFont.FontAttributes, FontSize = smallFont.FontSize, FontFamily = smallFont.FontFamily });
                }

                return formattedString;
            }
        }

        public string RoutingTemplates
        {
            get
            {
                if (!IsPatientCell)
                {
                    return "";
                }

                string careTeamTemplates;
                // A null list is treated like an empty one. With templates A and B the result is
                // "Care Teams: A, B". With only A it is "Care Team: A", singular.
                if (_patient.RoutingTemplates == null || _patient.RoutingTemplates.Count == 0)
                {
                    careTeamTemplates = "Care Team: None";
                }
                else if (_patient.RoutingTemplates.Count == 1)
                {
                    careTeamTemplates = "Care Team: " + _patient.RoutingTemplates[0].RoutingTemplateName;
                }
                else
                {
                    careTeamTemplates = "Care Teams: " + string.Join(", ", _patient.RoutingTemplates.Select(a => a.RoutingTemplateName));
                }

                return careTeamTemplates;
            }
        }
    }
}
