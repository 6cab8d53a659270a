/*
 * Cell kinds in the join-role list: section header, patient, or team member.
 */
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.PatientCensus;
using Melvidex.Mobile.Models.Team;

namespace Melvidex.Mobile.ViewModels
{
    public enum JoinRoleCellType
    {
        Header,
        Patient,
        TeamMember
    }
}
