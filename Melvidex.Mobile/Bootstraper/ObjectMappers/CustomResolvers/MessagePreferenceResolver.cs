/*
 * Maps a user-settings DTO to a MessagePreference with one of three receiving options, checked in
 * order: Copy, then Delegate, then ToMeOnly.
 */
using System.Linq;
using WelneRa.Api.Contract.Models;
using Melvidex.Mobile.Models.User;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class MessagePreferenceResolver
	{
		public static MessagePreference Resolve(UserSettingsReadmodelDto source)
		{
			bool isDND = false;
			// DND is taken from the first team member whose StaffId matches DelegateToStaffId;
			// with no match it stays false.
			if (source.TeamMembers.Where(x=> x.StaffId.Equals(source.DelegateToStaffId)).FirstOrDefault() != null)
			{
				isDND = source.TeamMembers.Where(x => x.StaffId.Equals(source.DelegateToStaffId)).FirstOrDefault().DND;
			}

			// Copy wins whenever IsCopied is set, even when the delegate's id or name is blank.
			if(source.IsCopied)
			{
				 return new MessagePreference() 
				{ 
					ReceivingOption = MessagePreference.ReceivingOptions.Copy, 
					DelegatedUser = new User
					{
					 	Name = source.DelegateToStaffName,
						StaffId = source.DelegateToStaffId,
						DND = isDND
					}
				};
			}

			// Delegate needs both the id and the name to be non-blank.
			if (!source.IsCopied && 
				!string.IsNullOrWhiteSpace(source.DelegateToStaffId) &&
			    !string.IsNullOrWhiteSpace(source.DelegateToStaffName))
			{
				return new MessagePreference() 
				{ 
					ReceivingOption = MessagePreference.ReceivingOptions.Delegate, 
					DelegatedUser = new User
					{
					 	Name = source.DelegateToStaffName,
						StaffId = source.DelegateToStaffId,
						DND = isDND
					}
				};
			}

			// Anything else falls back to ToMeOnly, with no DelegatedUser set.
			return new MessagePreference() 
			{ 
				ReceivingOption = MessagePreference.ReceivingOptions.ToMeOnly
			};
		}
	}
}
