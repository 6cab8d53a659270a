/*
 * Declares async lookups for handoff data: an encounter found by patient id, then a summary or a
 * detail view of one clinical summary category, both keyed by encounter id.
 */
using System;
using System.Threading.Tasks;
using WelneRa.Api.Contract.Enums;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.PatientCensus;
using Melvidex.Mobile.Models.Team;

namespace Melvidex.Mobile.Contracts.Api
{
    public interface IPatientCensusHandoffService
    {
        Task<EncounterModel> GetEncounter(Guid patientId);
        Task<ClinicalSummaryCategoryModel> GetEncounterSummary(Guid encounterId, ClinicalSummaryCategoryTypeDto type);
        Task<ClinicalSummaryCategoryModel> GetEncounterDetails(Guid encounterId, ClinicalSummaryCategoryTypeDto type);
    }
}
