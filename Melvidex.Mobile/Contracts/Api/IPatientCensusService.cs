/*
 * Declares the async census calls. Reads cover the caller's census and teams, one team with its
 * subteams and patients, and per-patient profile, care team, outstanding messages and digest. The
 * two writes, pinning and search auditing, return an ApiResult instead of a model.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Directory;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.PatientCensus;
using Melvidex.Mobile.Models.Team;

namespace Melvidex.Mobile.Contracts.Api
{
    public interface IPatientCensusService
    {
        Task<MyPatientCensus> GetPatientCensusTeam();
        Task<IEnumerable<PatientCensusTeamModel>> GetMyTeams();
        Task<PatientCensusTeamModel> GetTeamSubteamsAndPatients(Guid teamId);
        Task<PatientProfileCardModel> GetPatientProfile(Guid patientId);
        Task<PatientProfileCareTeamModel> GetPatientCareTeam(Guid patientId);
        Task<IEnumerable<PatientOutstandingMessageModel>> GetPatientMessages(Guid patientId);
        /// <summary>
        /// One call serves both directions, and the pin flag chooses which state to set.
        /// </summary>
        Task<ApiResult> PinPatient(Guid patientId, bool pin);
        Task<IEnumerable<DigestMessage>> GetPatientDigest(Guid patientId);
        Task<PatientDigestReadModel> GetPatientDigestInfo(Guid patientId);

        /// <summary>
        /// Takes only the raw search text and returns an ApiResult, so a caller can check the
        /// outcome but gets no search data back.
        /// </summary>
        Task<ApiResult> AuditPatientSearch(string searchText);
    }
}
