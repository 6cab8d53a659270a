/*
 * Converts notification methods in both directions between the app's NotificationMethod and the
 * API's NotificationMethodDto, pairing members that share a name.
 */
using System;
using Melvidex.Mobile.Models.Enum;
using DEnums = WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class NotificationMethodResolver
	{
		/// <summary>
		/// App-to-API direction; the six handled members are Email, Page, Phone, MELVIDEX, SMS and
		/// None.
		/// </summary>
		public static DEnums.NotificationMethodDto Resolve(NotificationMethod sourceMember)
		{
			switch (sourceMember)
			{
				case NotificationMethod.Email: return DEnums.NotificationMethodDto.Email;
				case NotificationMethod.Page: return DEnums.NotificationMethodDto.Page;
				case NotificationMethod.Phone: return DEnums.NotificationMethodDto.Phone;
				case NotificationMethod.MELVIDEX: return DEnums.NotificationMethodDto.MELVIDEX;
				case NotificationMethod.SMS: return DEnums.NotificationMethodDto.SMS;
				case NotificationMethod.None: return DEnums.NotificationMethodDto.None;
				// A value outside these six cases, such as an integer cast to the enum, throws
				// NotImplementedException instead of falling back to None.
				default: throw new NotImplementedException("NotificationMethod enum bad value");
			}
		}

		public static NotificationMethod Resolve(DEnums.NotificationMethodDto sourceMember)
		{
			switch (sourceMember)
			{
				case DEnums.NotificationMethodDto.Email: return NotificationMethod.Email;
				case DEnums.NotificationMethodDto.Page: return NotificationMethod.Page;
				case DEnums.NotificationMethodDto.Phone: return NotificationMethod.Phone;
				case DEnums.NotificationMethodDto.MELVIDEX: return NotificationMethod.MELVIDEX;
				case DEnums.NotificationMethodDto.SMS: return NotificationMethod.SMS;
				case DEnums.NotificationMethodDto.None: return NotificationMethod.None;
				// A member added to either enum has to be added to both switches, or mapping it
				// throws here.
				default: throw new NotImplementedException("NotificationMethodDto enum bad value");
			}
		}
	}
}
