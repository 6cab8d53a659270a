/*
 * App-side digest of one patient: patient details plus conversation list items, held as app models
 * where AnonymousPatientDigestReadModel holds contract DTOs.
 */
#region Using

using System.Collections.Generic;
using WelneRa.Api.Contract.Models;
using Melvidex.Mobile.Models.Patient;
using Melvidex.Mobile.Models.Team;
using Melvidex.Mobile.Services;

#endregion

namespace Melvidex.Mobile.Models.PatientCensus
{
	public class PatientDigestReadModel
	{
		public PatientInfo Patient { get; set; }
		public List<ConversationListItem> Conversations { get; set; }
	}
}
