/*
 * Cell kinds in a team member list. None is 0.
 */
using Melvidex.Mobile.Models.Directory;

namespace Melvidex.Mobile.ViewModels
{
    public enum TeamMemberCellType
    {
        None,
        Title,
        Member,
        AddTeamMember
    }
}
