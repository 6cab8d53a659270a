/*
 * Represents one row of a team list. The constructor used fixes Type as an empty row, a role
 * title, an add-member row or a member. Each display property reads only the field that
 * constructor filled, and gives an empty string or null for the other kinds.
 */
using System;
using Xamarin.Forms;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Team;
using Melvidex.Mobile.Services;
namespace Melvidex.Mobile.ViewModels
{
    public class TeamMemberCellViewModel
	{
		public ImageSource GravatarUri
		{
			get
			{
				// Only member cells have a UserId, so every other row gets no avatar image.
				if (UserId == null) return null;
                // The avatar size is 40 converted to pixels by the platform service, so it matches
                // the device density.
                var grav_url = UrlService.GetUserAvatar((Guid)UserId, DependencyService.Get<IPlatformService>().ConvertDPToPixels(40));
				// The image is cached, but for only 30 seconds before it is fetched again.
				return new UriImageSource { Uri = new Uri(grav_url), CachingEnabled = true, CacheValidity = new TimeSpan(0, 0, 30) };
			}
		}
		public TeamMemberCellType Type { get; private set; }
		public bool IsNone { get { return Type == TeamMemberCellType.None; } }
		public bool IsTitle { get { return Type == TeamMemberCellType.Title; } }
		public bool IsMember { get { return Type == TeamMemberCellType.Member; } }
		public bool IsAddTeamMember { get { return Type == TeamMemberCellType.AddTeamMember; } }
		public bool IsNotNone { get { return !IsNone; } }
		public string Title { get { return _role == null ? "" : _role.RoleName; } }
		public string UserName { get { return _member == null ? "" : _member.UserFullName; } }
		/// <summary>
		/// A None row also falls through to UserName, which gives an empty string.
		/// </summary>
		public string TeamMemberName { get { return IsTitle ? Title : IsAddTeamMember ? "+ Add Team Member" : UserName; } }

		public Guid? UserId { get { return _member == null ? (Guid?)null : _member.UserId; } }
		/// <summary>
		/// Title and None rows return null here, so callers must handle a missing role.
		/// </summary>
		public Guid? RoleId { get { return Type == TeamMemberCellType.AddTeamMember ? _addTeamMemberRoleId : (_member == null ? (Guid?)null : _member.RoleId); } }

		public SubTeamMemberReadModel Member { get { return _member; } }

		/// <summary>
		/// This is set only by the Guid constructor and is read only for AddTeamMember rows.
		/// </summary>
		private Guid _addTeamMemberRoleId;
		private RoleMember _role;
		private SubTeamMemberReadModel _member;

		public TeamMemberCellViewModel()
		{
			Type = TeamMemberCellType.None;
		}

        public TeamMemberCellViewModel(RoleMember role)
		{
			Type = TeamMemberCellType.Title;
			_role = role;
		}

		public TeamMemberCellViewModel(Guid roleId)
		{
			Type = TeamMemberCellType.AddTeamMember;
			_addTeamMemberRoleId = roleId;
		}

        public TeamMemberCellViewModel(SubTeamMemberReadModel member)
		{
			Type = TeamMemberCellType.Member;
			_member = member;
		}
	}
}
