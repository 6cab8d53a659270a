/*
 * Fetches handoff data for the patient census screens: the current encounter for a patient, and a
 * summary or a detailed clinical category for an encounter. Each method builds a handoff URL,
 * issues a typed GET through the base class and maps the DTO with PatientCensusProfile.Map. A
 * response without data yields null rather than an empty model, so callers must check for null.
 */
using System;
using System.Threading.Tasks;
using WelneRa.Api.Contract.Enums;
using WelneRa.Api.Contract.Models;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Contracts.Http;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.PatientCensus;
using Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles;

namespace Melvidex.Mobile.Services.Api
{
    public class PatientCensusHandoffService : ApiServiceBase, IPatientCensusHandoffService
    {
        private readonly ILogService _logger;

        public PatientCensusHandoffService(IHandoffApiHttpClient handoffApiHttpClient, ICurrentUser currentUser, ILogService logger) : base(handoffApiHttpClient, currentUser)
        {
            _logger = logger;
        }

        public async Task<EncounterModel> GetEncounter(Guid patientId)
        {
            var url = $"api/handoff/currentEncounter/{patientId}";
            var result = await Get<EncounterDto>(url);

            return result.Data != null ? PatientCensusProfile.Map(result.Data) : null;
        }

        public async Task<ClinicalSummaryCategoryModel> GetEncounterSummary(Guid encounterId, ClinicalSummaryCategoryTypeDto type)
        {
            // The enum is interpolated through its ToString, so a defined value appears by name in
            // the path. GetEncounterDetails uses the same scheme under the Details segment instead
            // of Summary.
            var url = $"api/handoff/{encounterId}/Summary/{type}";
            var result = await Get<ClinicalSummaryCategoryDto>(url);

            return result.Data != null ? PatientCensusProfile.Map(result.Data) : null;
        }

        public async Task<ClinicalSummaryCategoryModel> GetEncounterDetails(Guid encounterId, ClinicalSummaryCategoryTypeDto type)
        {
            var url = $"api/handoff/{encounterId}/Details/{type}";
            var result = await Get<ClinicalSummaryCategoryDto>(url);

            return result.Data != null ? PatientCensusProfile.Map(result.Data) : null;
        }
    }
}
