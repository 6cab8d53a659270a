/*
 * Converts patient-related API contract DTOs into the mobile app's models through static Map
 * overloads, which the compiler picks by the argument's static type. Every overload returns null
 * for a null source. Nested collections are built by calling the matching overload for each
 * element: issue teams go through the team overload and escalation steps through the step
 * overload. Enum-like fields and one date are run through resolver classes instead of being
 * copied, and nested users are handed to UserProfile.MapUser.
 */
using System.Linq;
using Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers;
using Melvidex.Mobile.Models.Patient;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles
{

    public class PatientProfile
    {
        /// <summary>
        /// Copies the read model field by field, with DateOfBirth assigned as is. ServiceType and
        /// Sex pass through their resolvers. Two fields are renamed: PrimaryDiagnosis lands in
        /// Diagnoses and PatientId in Id.
        /// </summary>
        public static PatientInfo Map(WelneRa.Api.Contract.Models.PatientReadModelDto source)
        {
            return source is null ? null : new PatientInfo
            {
                DateOfBirth   = source.DateOfBirth,
                Diagnoses     = source.PrimaryDiagnosis,
                FirstName     = source.FirstName,
                Id            = source.PatientId,
                IsVIP         = source.IsVIP,
                IsConfidential = source.IsConfidential,
                LastName      = source.LastName,
                Location      = source.Location,
                MiddleName    = source.MiddleName,
                Mrn           = source.Mrn,
                Name          = source.Name,
                ServiceType   = ServiceTypeResolver.Resolve(source.ServiceType),
                Sex           = SexResolver.Resolve(source.Sex)
            };
        }

        /// <summary>
        /// Has the same shape as the read-model overload, except that DateOfBirth goes through
        /// StringToDateTimeResolver instead of being assigned directly. Both DTOs therefore yield
        /// the same PatientInfo layout.
        /// </summary>
        public static PatientInfo Map(WelneRa.Api.Contract.Models.PatientInfoDto source)
        {
            return source is null ? null : new PatientInfo
            {
                DateOfBirth   = StringToDateTimeResolver.Resolve(source.DateOfBirth),
                Diagnoses     = source.PrimaryDiagnosis,
                FirstName     = source.FirstName,
                Id            = source.PatientId,
                IsVIP         = source.IsVIP,
                IsConfidential = source.IsConfidential,
                LastName      = source.LastName,
                Location      = source.Location,
                MiddleName    = source.MiddleName,
                Mrn           = source.Mrn,
                Name          = source.Name,
                ServiceType   = ServiceTypeResolver.Resolve(source.ServiceType),
                Sex           = SexResolver.Resolve(source.Sex)
            };
        }

        public static Issue Map(WelneRa.Api.Contract.Models.PatientIssueItemReadModelDto source)
        {
            return source is null ? null : new Issue
            {
                PatientId     = source.PatientId,
                RoutingTemplateId = source.RoutingTemplateId,
                IssueId       = source.IssueId,
                Name          = source.Name,
                HasEscalatedNotification = source.HasEscalatedNotification,
                Teams         = source.Teams is null ? new System.Collections.Generic.List<Models.User.UserTeam>() : source.Teams.Select(a => Map(a)).ToList(),
                DefaultPriority = ApiPatientMessagePriorityResolver.Resolve(source.DefaultPriority),
                DefaultMessage = source.DefaultMessage
            };
        }

        public static EscalationSchedule Map(WelneRa.Api.Contract.Models.EscalationScheduleDto source)
        {
            return source is null ? null : new EscalationSchedule
            {
                RoutingTemplateId = source.RoutingTemplateId,
                RoutingTemplateName = source.RoutingTemplateName,
                TeamId        = source.TeamId,
                TeamName      = source.TeamName,
                IssueId       = source.IssueId,
                IssueName     = source.IssueName,
                EscalationSteps = source.EscalationSteps is null ? new System.Collections.Generic.List<EscalationStep>() : source.EscalationSteps.Select(a => Map(a)).ToList()
            };
        }

        public static EscalationStep Map(WelneRa.Api.Contract.Models.EscalationStepDto source)
        {
            return source is null ? null : new EscalationStep
            {
                Level         = source.Level,
                RoleId        = source.RoleId,
                RoleName      = source.RoleName,
                UserId        = source.UserId,
                UserName      = source.UserName,
                DND           = source.DND
            };
        }

        public static PatientIssueUser Map(WelneRa.Api.Contract.Models.PatientIssueUserReadModelDto source)
        {
            return source is null ? null : new PatientIssueUser
            {
                Responsibility = source.Responsibility.ToString(),
                User           = UserProfile.MapUser(source.User)
            };
        }

        public static Models.User.UserTeam Map(WelneRa.Api.Contract.Models.TeamListItemReadModelDto source)
        {
            // Each issue team is mapped here, with TeamId becoming Id.
            return source is null ? null : new Models.User.UserTeam
            {
                Id = source.TeamId,
                Name = source.Name
            };
        }
    }

}
