/*
 * Turns a priority string into the app's MessagePriority by handing it to
 * PatientMessagePriorityHelper.ConvertPriority.
 */
using Melvidex.Mobile.Services;
using Melvidex.Mobile.Services.Helpers;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class MessagePriorityResolver
	{
		public static Models.Messages.MessagePriority Resolve(string sourceMember) => PatientMessagePriorityHelper.ConvertPriority(sourceMember);
	}
}
