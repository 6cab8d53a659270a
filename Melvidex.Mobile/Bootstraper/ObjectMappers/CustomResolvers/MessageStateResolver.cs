/*
 * Maps a boolean flag to a message state: false gives Normal and true gives Escalated.
 */
using Melvidex.Mobile.Models.Messages;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class MessageStateResolver
	{
		public static PatientMessageState Resolve(bool sourceMember) 
		{
			if (sourceMember == false)
				return PatientMessageState.Normal;
			
			return PatientMessageState.Escalated;
		}
	}
}
