/*
 * Converts the two alert DTO shapes, the list item and the full read model, into the app's Alert
 * model, passing code types and timestamps through resolver helpers.
 */
namespace Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles
{
	using CustomResolvers;
	using WelneRa.Api.Contract.Models;
	using Models.Alerts;

	public static class AlertProfile
	{
		public static Alert Map(AlertListItemReadModelDto source)
		{
			if (source == null)
			{
				return null;
			}

		    // The list-item shape fills DateReceived and sets PriorityRank to 0, but has no long
		    // message.
		    return new Alert
		    {
		        Id = source.AlertId,
			    Title = source.CodeTemplateName,
			    AlertType = AlertTypeResolver.Resolve(source.CodeType),
			    ShortDescription = source.ShortMessage,
			    DateCreated = UtcDateTimeResolver.Resolve(source.CreatedTimeStamp),
			    DateReceived = UtcDateTimeResolver.Resolve(source.ReceivedTimeStamp),
			    DateCreatedString = source.CreatedTimeStampString,
                PriorityRank = 0
		    };
		}

		public static Alert Map(AlertReadModelDto source)
		{
			if (source == null)
			{
				return null;
			}

			// Unlike the list-item overload, this fills LongDescription and leaves DateReceived
			// and PriorityRank unset.
			return new Alert
			{
				Id = source.AlertId,
				Title = source.CodeTemplateName,
				AlertType = AlertTypeResolver.Resolve(source.CodeType),
				ShortDescription = source.ShortMessage,
				LongDescription = source.LongMessage,
			    DateCreatedString = source.CreatedTimeStampString,
			    DateCreated = UtcDateTimeResolver.Resolve(source.CreatedTimeStamp),
			};
		}
	}
}
