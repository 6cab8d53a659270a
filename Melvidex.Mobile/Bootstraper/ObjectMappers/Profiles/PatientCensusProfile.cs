/*
 * Converts patient census, care team, outstanding message, clinical summary, digest and population
 * filter DTOs from the API contract into the mobile app's models. Each conversion is a static Map
 * overload, and nested objects and lists are converted by calling the overload that matches their
 * element type, so one top-level call walks the whole object graph. There is no shared state and
 * no required call order. A null source always maps to null. A null source list always becomes an
 * empty list, so callers never need to check the collections for null.
 */
using System.Collections.Generic;
using System.Linq;
using WelneRa.Api.Contract.Enums;
using WelneRa.Api.Contract.Models;
using WelneRa.Api.Contract.Models.PatientCensus;
using WelneRa.Api.Contract.Models.Teams;
using Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.PatientCensus;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles {
    /// <summary>
    /// Holds only static Map overloads and no instance state. C# picks the overload from the
    /// compile-time type of the argument, so adding a DTO type means adding an overload with that
    /// parameter type.
    /// </summary>
    public class PatientCensusProfile {
        /// <summary>
        /// Top-level census result. Both lists in the result are always non-null, even when the DTO
        /// omits them.
        /// </summary>
        public static MyPatientCensus Map(MobileMyPatientCensusDto source) {
            if (source == null) {
                return null;
            }
            return new MyPatientCensus {
                MyPatients = source.MyPatients == null ? new List<MyPatientCensusModel>() : source.MyPatients.Select(a => { return Map(a); }).ToList(),
                PinnedPatients = source.PinnedPatients == null ? new List<PatientCensusPatientModel>() : source.PinnedPatients.Select(a => { return Map(a); }).ToList()
            };
        }

        /// <summary>
        /// Team level of the census tree: team, then its subteams, then each subteam's patients.
        /// </summary>
        public static PatientCensusTeamModel Map(PatientCensusTeamDto source) {
            if (source == null) {
                return null;
            }
            return new PatientCensusTeamModel {
                MemberCount = source.MemberCount,
                Name = source.Name,
                SubTeams = source.SubTeams == null ? new List<PatientCensusSubTeamModel>() : source.SubTeams.Select(a => { return Map(a); }).ToList(),
                TeamId = source.TeamId
            };
        }

        /// <summary>
        /// Subteam level. Patients become PatientCensusPatientModel through the PatientCensusDto
        /// overload.
        /// </summary>
        public static PatientCensusSubTeamModel Map(PatientCensusSubTeamDto source) {
            if (source == null) {
                return null;
            }
            return new PatientCensusSubTeamModel {
                Patients = source.Patients == null ? new List<PatientCensusPatientModel>() : source.Patients.Select(a => { return Map(a); }).ToList(),
                SubTeamId = source.SubTeamId,
                SubTeamName = source.SubTeamName
            };
        }

        /// <summary>
        /// Maps a single census patient, which is shared by census lists, pinned patients and role
        /// groupings. Most source members are lower-camel-case, but IsConfidential is read with its
        /// Pascal-case name.
        /// </summary>
        public static PatientCensusPatientModel Map(PatientCensusDto source) {
            if (source == null) {
                return null;
            }
            return new PatientCensusPatientModel {
                AvatarUrl = AvatarUrlResolver.Resolve(source.avatarUrl),
                CurrentLocation = source.currentLocation,
                Diagnosis = source.diagnosis,
                IsVIP = source.isVIP,
                IsConfidential = source.IsConfidential,
                NumberOfOutstandingMessages = source.numberOfOutstandingMessages,
                PatientId = source.patientId,
                PatientName = source.patientName,
                Room = source.room,
                Sex = source.sex,
                AttendingPhysician = Map(source.attendingPhysician),
                Nurse = Map(source.nurse),
                Tech = Map(source.tech),
                IsOutpatient = source.serviceType == "2",
                IsMelvidexCreated = source.isMelvidexPatient,
                FirstName = source.firstName,
                LastName = source.lastName,
                MiddleName = source.middleName
            };
        }

        /// <summary>
        /// Patients grouped under both a subteam and a role. Role and subteam fields are copied
        /// unchanged.
        /// </summary>
        public static MyPatientCensusModel Map(MyPatientCensusDto source) {
            if (source == null) {
                return null;
            }
            return new MyPatientCensusModel {
                Patients = source.Patients == null ? new List<PatientCensusPatientModel>() : source.Patients.Select(a => { return Map(a); }).ToList(),
                SubTeamId = source.SubTeamId,
                SubTeamName = source.SubTeamName,
                RoleId = source.RoleId,
                RoleName = source.RoleName
            };
        }

        /// <summary>
        /// Care provider entry. A non-null delegatedBy is converted to DelegatedByModel, and a
        /// missing one leaves DelegatedBy null.
        /// </summary>
        public static PatientCensusCareProviderModel Map(PatientCensusCareProviderDto source) {
            if (source == null) {
                return null;
            }
            return new PatientCensusCareProviderModel {
                DelegatedBy = source.delegatedBy == null ? null : Map(source.delegatedBy),
                IsOnline = source.isOnline,
                Name = source.name,
                Title = source.title,
                UserId = source.userId
            };
        }

        /// <summary>
        /// Delegation details: who delegated and whether the delegation is marked as copied.
        /// </summary>
        public static DelegatedByModel Map(DelegatedByDto source) {
            if (source == null) {
                return null;
            }
            return new DelegatedByModel {
                IsCopied = source.IsCopied,
                Name = source.Name,
                UserId = source.UserId
            };
        }

        /// <summary>
        /// Profile card fields are copied one-to-one with no resolver involved.
        /// </summary>
        public static PatientProfileCardModel Map(PatientProfileCard source) {
            if (source == null) {
                return null;
            }
            return new PatientProfileCardModel {
                ChiefComplaint = source.ChiefComplaint,
                DateOfBirth = source.DateOfBirth,
                FirstName = source.FirstName,
                IsVIP = source.IsVIP,
                LastName = source.LastName,
                Location = source.Location,
                MiddleName = source.MiddleName,
                PrimaryDiagnosis = source.PrimaryDiagnosis,
                SecondaryDiagnoses = source.SecondaryDiagnoses,
                Sex = source.Sex
            };
        }

        /// <summary>
        /// Care team view of a patient. Scalar fields are copied, dates and template type go
        /// through resolvers, and each service field is converted by the overload matching its
        /// declared type.
        /// </summary>
        public static PatientProfileCareTeamModel Map(CareTeamPatientInformationReadModelDto source) {
            if (source == null) {
                return null;
            }
            return new PatientProfileCareTeamModel {
                PatientId = source.PatientId,
                Name = source.Name,
                Sex = source.Sex,
                Mrn = source.Mrn,
                Location = source.Location,
                AdmittedDate = UtcDateTimeResolver.Resolve(source.AdmittedDate),
                DateOfBirth = source.DateOfBirth,
                AdmittingPhysician = source.AdmittingPhysician,
                AdmittingStaffId = source.AdmittingStaffId,
                AttendingService = source.AttendingService,
                PatientSeverity = source.PatientSeverity,
                ServiceType = source.ServiceType,
                Unit = source.Unit,
                NursingService = Map(source.NursingService),
                InpatientService = Map(source.InpatientService),
                OutpatientService = Map(source.OutpatientService),
                AuxiliaryService = Map(source.AuxiliaryService),
                SpecialistService = Map(source.SpecialistService),
                TemplateType = TemplateTypeResolver.Resolve(source.TemplateType)
            };
        }

        /// <summary>
        /// Inpatient service. It has the same shape and conversions as the outpatient overload
        /// below, so a change to one usually needs the same change in the other.
        /// </summary>
        public static InpatientServiceModel Map(InpatientServiceReadModelDto source) {
            if (source == null) {
                return null;
            }
            return new InpatientServiceModel {
                Name = source.Name,
                PatientTmpl = source.PatientTmpl,
                RoutingTemplateId = source.RoutingTemplateId,
                AppliedBy = source.AppliedBy,
                TemplateAppliedDateTime = UtcDateTimeResolver.Resolve(source.TemplateAppliedDateTime),
                TemplateType = TemplateTypeResolver.Resolve(source.TemplateType),
                TeamName = source.TeamName,
                UserRoles = source.UserRoles == null ? new List<RoleUserModel>() : source.UserRoles.Select(a => { return Map(a); }).ToList()
            };
        }

        /// <summary>
        /// Outpatient service, mapped field for field like the inpatient one.
        /// </summary>
        public static OutpatientServiceModel Map(OutpatientServiceReadModelDto source) {
            if (source == null) {
                return null;
            }
            return new OutpatientServiceModel {
                Name = source.Name,
                PatientTmpl = source.PatientTmpl,
                RoutingTemplateId = source.RoutingTemplateId,
                AppliedBy = source.AppliedBy,
                TemplateAppliedDateTime = UtcDateTimeResolver.Resolve(source.TemplateAppliedDateTime),
                TemplateType = TemplateTypeResolver.Resolve(source.TemplateType),
                TeamName = source.TeamName,
                UserRoles = source.UserRoles == null ? new List<RoleUserModel>() : source.UserRoles.Select(a => { return Map(a); }).ToList()
            };
        }

        /// <summary>
        /// A named group of supporting services. Each service is converted by the
        /// SupportingServiceDto overload.
        /// </summary>
        public static SupportingServicesModel Map(SupportingServiceReadModelDto source) {
            if (source == null) {
                return null;
            }
            return new SupportingServicesModel {
                Name = source.Name,
                Services = source.Services == null ? new List<SupportingServiceModel>() : source.Services.Select(a => { return Map(a); }).ToList()
            };
        }

        /// <summary>
        /// One supporting service. Unlike the inpatient and outpatient models, it carries no
        /// applied-by, applied-time or team name.
        /// </summary>
        public static SupportingServiceModel Map(SupportingServiceDto source) {
            if (source == null) {
                return null;
            }
            return new SupportingServiceModel {
                PatientTmpl = source.PatientTmpl,
                RoutingTemplateId = source.RoutingTemplateId,
                ServiceName = source.ServiceName,
                TemplateType = TemplateTypeResolver.Resolve(source.TemplateType),
                UserRoles = source.UserRoles == null ? new List<RoleUserModel>() : source.UserRoles.Select(a => { return Map(a); }).ToList()
            };
        }

        /// <summary>
        /// User assigned to a role on a service. It carries both UserId and StaffId, copied
        /// unchanged.
        /// </summary>
        public static RoleUserModel Map(RoleUserDto source) {
            if (source == null) {
                return null;
            }
            return new RoleUserModel {
                UserId = source.UserId,
                UserName = source.UserName,
                RoleName = source.RoleName,
                Title = source.Title,
                RoleId = source.RoleId,
                StaffId = source.StaffId
            };
        }

        /// <summary>
        /// Outstanding message for a patient. The deadline and timestamp are copied as-is rather
        /// than passed through UtcDateTimeResolver.
        /// </summary>
        public static PatientOutstandingMessageModel Map(PatientOutstandingMessageDto source) {
            if (source == null) {
                return null;
            }
            return new PatientOutstandingMessageModel {
                ConversationId = source.ConversationId,
                ConversationResponseDatelineUtc = source.ConversationResponseDatelineUtc,
                ConversationTimestampUtc = source.ConversationTimestampUtc,
                OriginatorName = source.OriginatorName,
                OriginatorUserId = source.OriginatorUserId,
                Status = source.Status,
                Subject = source.Subject,
                Priority = ApiPatientMessagePriorityResolver.Resolve(source.Priority),
                AllRecipients = source.AllRecipients == null ? new List<OutstandingMessageParticipantModel>() : source.AllRecipients.Select(a => { return Map(a); }).ToList(),
                RecipientText = source.RecipientText
            };
        }

        /// <summary>
        /// Message recipient, with its responsibility level copied unchanged.
        /// </summary>
        public static OutstandingMessageParticipantModel Map(OutstandingMessageParticipantDto source) {
            if (source == null) {
                return null;
            }
            return new OutstandingMessageParticipantModel {
                Name = source.Name,
                ResponsibilityLevel = source.ResponsibilityLevel,
                UserId = source.UserId
            };
        }

        /// <summary>
        /// Encounter: the name is copied both whole and in its split first, middle and last parts.
        /// </summary>
        public static EncounterModel Map(EncounterDto source) {
            if (source == null) {
                return null;
            }
            return new EncounterModel {
                EncounterId = source.EncounterId,
                FirstName = source.FirstName,
                LastName = source.LastName,
                MiddleName = source.MiddleName,
                Name = source.Name
            };
        }

        /// <summary>
        /// Clinical summary category, then its panels, then each panel's factor groups, each level
        /// mapped by its own overload.
        /// </summary>
        public static ClinicalSummaryCategoryModel Map(ClinicalSummaryCategoryDto source) {
            if (source == null) {
                return null;
            }
            return new ClinicalSummaryCategoryModel {
                CategoryType = source.CategoryType,
                DisplayName = source.DisplayName,
                Panels = source.Panels == null ? new List<DisplayPanelModel>() : source.Panels.Select(a => { return Map(a); }).ToList()
            };
        }

        /// <summary>
        /// Display panel. Its factor groups are never null on the model.
        /// </summary>
        public static DisplayPanelModel Map(DisplayPanelDto source) {
            if (source == null) {
                return null;
            }
            return new DisplayPanelModel {
                Name = source.Name,
                FactorGroups = source.FactorGroups == null ? new List<FactorGroupModel>() : source.FactorGroups.Select(a => { return Map(a); }).ToList()
            };
        }

        /// <summary>
        /// The whole FactorGroupDto, not a single field, is handed to DynamicPatientProfileResolver
        /// to build Factors, so that resolver decides which source members matter.
        /// </summary>
        public static FactorGroupModel Map(FactorGroupDto source) {
            if (source == null) {
                return null;
            }
            return new FactorGroupModel {
                Name = source.Name,
                Factors = DynamicPatientProfileResolver.Resolve(source)
            };
        }

        /// <summary>
        /// Transcript message converted to a digest message. Content becomes MessageContent.
        /// </summary>
        public static DigestMessage Map(TranscriptItemDto.Message source) {
            if (source == null) {
                return null;
            }
            return new DigestMessage {
                SenderId = source.SenderId,
                Type = source.Type,
                SenderName = source.SenderName,
                IsFlagged = source.IsFlagged,
                Device = source.Device,
                MessagePriority = MessagePriorityResolver.Resolve(source.Priority),
                ConversationId = source.ConversationId,
                MessageId = source.MessageId,
                MediaUrl = MediaUrlResolver.Resolve(source),
                MessageContent = source.Content,
                Timestamp = UtcDateTimeResolver.Resolve(source.Timestamp),
                TimeStampString = source.TimestampString,
                FileName = source.FileName
            };
        }

        /// <summary>
        /// Patient digest. The patient is converted by PatientProfile.Map, another class, while
        /// conversations use the ConversationListItemDto overload here.
        /// </summary>
        public static PatientDigestReadModel Map(AnonymousPatientDigestReadModel source) {
            if (source == null) {
                return null;
            }
            return new PatientDigestReadModel {
                Patient = PatientProfile.Map(source.Patient),
                Conversations = source.Conversations == null ? new List<ConversationListItem>() : source.Conversations.Select(a => { return Map(a); }).ToList()
            };
        }

        /// <summary>
        /// Conversation list entry. The type goes through ConversationTypeConverter.
        /// </summary>
        public static ConversationListItem Map(ConversationListItemDto source) {
            if (source == null) {
                return null;
            }
            return new ConversationListItem {
                ConversationId = source.ConversationId,
                ConversationType = ConversationTypeConverter.Convert(source.ConversationType),
                PatientName = source.PatientName,
                Subject = source.Subject,
                LastConversationMessageTimestamp = source.LastConversationMessageTimestamp,
                Timestamp = UtcDateTimeResolver.Resolve(source.Timestamp)
            };
        }

        /// <summary>
        /// Saved population filter with its list of filter details. Filters is never null on the
        /// model.
        /// </summary>
        public static PatientPopulationFilterModel Map(PatientPopulationFilterReadModelDto source) {
            if (source == null) {
                return null;
            }
            return new PatientPopulationFilterModel {
                Description = source.Description,
                Filters = source.Filters == null ? new List<PatientPopulationFilterDetailModel>() : source.Filters.Select(a => { return Map(a); }).ToList(),
                Id = source.Id,
                Name = source.Name
            };
        }

        /// <summary>
        /// One filter criterion. The type is converted by PatientPopulationFilterTypeConverter and
        /// the value is copied as given.
        /// </summary>
        public static PatientPopulationFilterDetailModel Map(PatientPopulationFilterDetailReadModelDto source) {
            if (source == null) {
                return null;
            }
            return new PatientPopulationFilterDetailModel {
                FilterName = source.FilterName,
                FilterType = PatientPopulationFilterTypeConverter.Convert(source.FilterType),
                FilterValue = source.FilterValue
            };
        }

		/// <summary>
		/// Builds a filter description whose content depends on the filter type. Only the Time,
		/// Team and Location types fill in the target.
		/// </summary>
		public static FilterDescription Map(FilterDescriptionDto source) 
		{
			if (source == null) 
			{
				return null;
			}

			// The target is created before the type check. For any other filter type the method
			// returns a non-null FilterDescription whose members are left as its constructor sets
			// them, not null.
			FilterDescription target = new FilterDescription ();

			// Time filters show captions, so UsesCaption is set to true.
			if (source.FilterType == PatientPopulationFilterTypeDto.Time) 
			{
				target.Display = source.Display == null ? new List<FilterDisplay> () : source.Display.Select (a => {
					return Map (a);
				}).ToList ();
				target.FilterName = source.FilterName;
				target.UsesCaption = true;
			} 
			else if (source.FilterType == PatientPopulationFilterTypeDto.Team
			        | source.FilterType == PatientPopulationFilterTypeDto.Location) 
			{
				target.Display = source.Display == null ? new List<FilterDisplay> () : source.Display.Select (a => {
					return Map (a);
				}).ToList ();
				target.FilterName = source.FilterName;
				target.UsesCaption = false;
			}

			// Returned even when neither branch matched.
			return target;
		}

		/// <summary>
		/// A caption paired with display text, as used in a filter description's Display list.
		/// </summary>
		public static FilterDisplay Map(FilterDisplayDto source)
		{
			if (source == null) {
				return null;
			}

			return new FilterDisplay {
				Caption = source.Caption,
				Display = source.Display
			};
		}
	}
}
