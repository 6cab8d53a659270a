/*
 * Maps contract conversation types to app types. The names differ: PatientOriented becomes Direct,
 * DirectMessage becomes MessageAnyone and PatientAssigned becomes Patient.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Models.PatientCensus
{
	public static class ConversationTypeConverter
	{
		public static ConversationType Convert(ConversationTypeDto dto)
		{
			switch (dto)
			{
				case ConversationTypeDto.PatientOriented: return ConversationType.Direct;
				case ConversationTypeDto.DirectMessage: return ConversationType.MessageAnyone;
				case ConversationTypeDto.PatientAssigned: return ConversationType.Patient;
				// Any other value throws ArgumentException.
				default: throw new ArgumentException("dto type doesn't convert");
			}
		}
	}
}
