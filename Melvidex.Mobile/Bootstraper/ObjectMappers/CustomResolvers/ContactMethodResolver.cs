/*
 * Builds a fixed list of five contact methods from a user's settings, with SortOrder 0 through 4
 * matching list position. The first entry is only a status text saying whether the device can get
 * app notifications. Email, phone, pager and office phone copy the settings values as they are,
 * null included.
 */
using WelneRa.Api.Contract.Models;
using Melvidex.Mobile.Models.User;
using System.Collections.Generic;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class ContactMethodResolver
	{
		public static List<ContactMethod> Resolve( UserSettingsReadmodelDto source )
		{
            
			return new List<ContactMethod>()
			{
                   
                new ContactMethod()
                {
                    Type = ContactMethod.ContactMethodType.Melvidex,
                    SortOrder = 0,
                    Value = source.CanGetMelvidexNotification ? "Device Registered" : "Device Not Registered",
                },
				new ContactMethod()
				{
					Type = ContactMethod.ContactMethodType.Email,
					SortOrder = 1,
					Value = source.Email
				},
				new ContactMethod()
				{
					Type = ContactMethod.ContactMethodType.Phone,
					SortOrder = 2,
					Value = source.Phone
				},
								new ContactMethod()
				{
					Type = ContactMethod.ContactMethodType.Pager,
					SortOrder = 3,
					Value = source.Pager
				},
								new ContactMethod()
				{
					Type = ContactMethod.ContactMethodType.OfficePhone,
					SortOrder = 4,
					Value = source.OfficePhone
				},
			};
		}
	}
}
