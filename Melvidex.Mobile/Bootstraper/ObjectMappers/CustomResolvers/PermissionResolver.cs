/*
 * Translates permission enums from the API contract into the app's own user-model permission
 * enums, mapping each contract value to the app value of the same name. Both Resolve overloads are
 * pure and share no state. A contract value with no case, such as an out-of-range number cast to
 * the enum, throws instead of falling back to a default.
 */
using System;
using DEnum = WelneRa.Api.Contract.Enums;
using Melvidex.Mobile.Models.User;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class PermissionResolver
	{
		/// <summary>
		/// Maps a category by member name rather than by casting its number, so the two enums can
		/// number their members differently without breaking the mapping.
		/// </summary>
		public static PermissionCategory Resolve(DEnum.PermissionCategoryDto sourceMember)
		{
			switch (sourceMember)
			{
				case DEnum.PermissionCategoryDto.Admin: return PermissionCategory.Admin;
				case DEnum.PermissionCategoryDto.Patient: return PermissionCategory.Patient;
				case DEnum.PermissionCategoryDto.User: return PermissionCategory.User;
				case DEnum.PermissionCategoryDto.Preferences: return PermissionCategory.Preferences;
				case DEnum.PermissionCategoryDto.MobilePatientProfile: return PermissionCategory.MobilePatientProfile;

				// Throwing here makes an unmapped category fail as an exception during mapping
				// instead of producing some default category.
				default: throw new NotImplementedException("PermissionCategoryDto enum bad value");
			}

		}

		/// <summary>
		/// Uses the same by-name mapping for levels. None, Yes and No are separate results, so this
		/// code does not treat None as No.
		/// </summary>
		public static PermissionLevel Resolve(DEnum.PermissionLevelDto sourceMember)
		{
			switch (sourceMember)
			{
				case DEnum.PermissionLevelDto.None: return PermissionLevel.None;
				case DEnum.PermissionLevelDto.Yes: return PermissionLevel.Yes;
				case DEnum.PermissionLevelDto.No: return PermissionLevel.No;
				case DEnum.PermissionLevelDto.CanViewOnUnit: return PermissionLevel.CanViewOnUnit;
				case DEnum.PermissionLevelDto.CanViewOnCareTeam: return PermissionLevel.CanViewOnCareTeam;
				case DEnum.PermissionLevelDto.CanViewAll: return PermissionLevel.CanViewAll;
				case DEnum.PermissionLevelDto.CanAssignOnly: return PermissionLevel.CanAssignOnly;
				case DEnum.PermissionLevelDto.CanEditTeamOnly: return PermissionLevel.CanEditTeamOnly;
				case DEnum.PermissionLevelDto.CanEdit: return PermissionLevel.CanEdit;
				case DEnum.PermissionLevelDto.CanLaunch: return PermissionLevel.CanLaunch;
				case DEnum.PermissionLevelDto.CanStartWithRoleCateogry: return PermissionLevel.CanStartWithRoleCateogry;
				case DEnum.PermissionLevelDto.CanStartWithUnit: return PermissionLevel.CanStartWithUnit;
				case DEnum.PermissionLevelDto.CanStartWithCareTeam: return PermissionLevel.CanStartWithCareTeam;
				case DEnum.PermissionLevelDto.CanStartWithEveryone: return PermissionLevel.CanStartWithEveryone;
				case DEnum.PermissionLevelDto.CanMessageAnyone: return PermissionLevel.CanMessageAnyone;
				case DEnum.PermissionLevelDto.CanEditUserLicense: return PermissionLevel.CanEditUserLicense;
				case DEnum.PermissionLevelDto.CanEditUser: return PermissionLevel.CanEditUser;
				case DEnum.PermissionLevelDto.CanViewUserReport: return PermissionLevel.CanViewUserReport;

				default: throw new NotImplementedException("PermissionLevelDto enum bad value");
			}
		}
	}
}
