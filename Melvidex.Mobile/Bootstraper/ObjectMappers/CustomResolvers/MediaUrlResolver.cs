using WelneRa.Api.Contract.Models;
using Melvidex.Mobile.Contracts;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class MediaUrlResolver
	{
		public static IContainer Container { get; set; }

		public static string Resolve(ConversationItemDto.Message sourceMember)
		{
			try
			{
				if (sourceMember.Content != null)
				{
					// We should return null to avoid handling image placeholder upon error
					return null;
				}

				//Since this mapper cannot be injected by Autofac, we need to resolve the interface here manually.
				if (Container == null)
				{
					return "";// We should return something to handle image placeholder upon error
				}

				var config = Container.Resolve<ICurrentUser>();
				if (config == null)
				{
					return "";// We should return something to handle image placeholder upon error
				}

				return $"{config.MessagingApiUrl}/api/conversation/{sourceMember.ConversationId}/" +
						 $"media/{sourceMember.MessageId}" +
						  $"?bearer_token={config.AccessToken}";
			}
			catch
			{
				return "";// We should return something to handle image placeholder upon error
			}
		}

		public static string Resolve(TranscriptItemDto.Message sourceMember)
		{
			try
			{
				if (sourceMember.Content != null)
				{
					// We should return null to avoid handling image placeholder upon error
					return null;
				}

				//Since this mapper cannot be injected by Autofac, we need to resolve the interface here manually.
				if (Container == null)
				{
					return "";// We should return something to handle image placeholder upon error
				}

				var config = Container.Resolve<ICurrentUser>();
				if (config == null)
				{
					return "";// We should return something to handle image placeholder upon error
				}

				return $"{config.MessagingApiUrl}/api/conversation/{sourceMember.ConversationId}/" +
						 $"media/{sourceMember.MessageId}" +
						  $"?bearer_token={config.AccessToken}";
			}
			catch
			{
				return "";// We should return something to handle image placeholder upon error
			}
		}
	}
}
