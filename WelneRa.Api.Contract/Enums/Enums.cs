/*
 * Declares the value sets used by the API contract's types. Most members are numbered implicitly,
 * so each member's integer depends on where it sits in the list. Some enums fix their values
 * explicitly, and LicenseTypeDto is a bit-flag set. Some members carry a Display description that
 * gives a text label, and NotificationMethodDto members carry an icon name through
 * NotificationMethodIcon. No state is shared between the enums, and nothing depends on the order
 * of calls.
 */
using System;
using System.ComponentModel.DataAnnotations;
using WelneRa.Api.Contract.Attributes;

namespace WelneRa.Api.Contract.Enums
{
    /// <summary>
    /// Each member's numeric value equals the minutes in its description, so 30 can be used
    /// directly as a 30-minute offset. None (0) means no advance notice.
    /// </summary>
    public enum AdvanceNotificationDurationDto
    {
        None = 0,
        [Display(Description = "15 Minutes")]
        FifteenMinutes = 15,
        [Display(Description = "30 Minutes")]
        ThirtyMinutes = 30,
        [Display(Description = "1 Hour")]
        OneHour = 60,
    }

    /// <summary>
    /// Values are implicit, running from Conditions = 0 to Demographics = 11. A default value is
    /// therefore Conditions, and inserting a member mid-list renumbers every member after it.
    /// </summary>
    public enum ClinicalSummaryCategoryTypeDto
    {
        Conditions,
        History,
        Precautions,
        Vitals,
        Labs,
        Orders,
        Notes,
        CodeStatus,
        Activity,
        [Display(Description = "Orders Summary")]
        OrdersSummary,
        [Display(Description = "PCP Consult")]
        PCPConsult,
        Demographics,
    }

    /// <summary>
    /// Implicit numbering gives Blue = 1 through Cancelled = 31; for example, Custom1 is 26 and
    /// Custom5 is 30. Adding a member anywhere but the end changes the integers of later members.
    /// </summary>
    public enum CodeTypeDto
    {
        None = 0,
        Blue,
        Red,
        Gray,
        Black,
        Brown,
        Yellow,
        Amber,
        Pink,
        Green,
        Silver,
        Other,
        STAT,
        Urgent,
        Waived,
        Suspect,
        Caution,
        Physician,
        Exonerated,
        Suspicious,
        SepticPrecautions,
        Neutropenic,
        ContactPrecautions,
        OnDuty,
        OffDuty,
        BloodAdmin,
        Custom1,
        Custom2,
        Custom3,
        Custom4,
        Custom5,
        Cancelled,
    }

    /// <summary>
    /// Implicit numbering runs from None = 0 to UserDND = 17. ParticipantAdded is pinned at 20, so
    /// 18 and 19 have no member. UserAddedToConversation and UserDNDStateChanged follow as 21 and
    /// 22.
    /// </summary>
    public enum ConversationEventTypeDto
    {
        None = 0,
        ParticipantAddedByUser,
        ParticipantAddedByEscalation,
        ParticipantAddedByDelegation,
        ParticipantRemoved,
        SubjectChanged,
        PatientMoved,
        PatientConversationCreated,
        UserFailedToRespond,
        UserNotPartOfConversation,
        UserOnIt,
        UserRemovedDueToDelegation,
        MelvidexPatientMappedToIntegrationPatient,
        ConversationEscalationHasNoMoreSteps,
        FailedToNotifyUser,
        UserDeclinedResponsibility,
        PatientDischarged,
        UserDND,
        ParticipantAdded = 20,
        UserAddedToConversation,
        UserDNDStateChanged,
    }

    /// <summary>
    /// There is no zero member, so default(ConversationSummaryTypeDto) is 0, which matches no named
    /// value.
    /// </summary>
    public enum ConversationSummaryTypeDto
    {
        Direct = 1,
        Patient = 2,
        Alert = 3,
        MessageAnyone = 4,
    }

    public enum ConversationTypeDto
    {
        PatientOriented,
        PatientAssigned,
        DirectMessage,
    }

    /// <summary>
    /// The [Flags] attribute lets members combine bitwise. CompleteMessaging (3) is DirectMessaging
    /// | PatientMessaging, and EnterpriseMessaging (7) adds Routing. EnterpriseMessaging |
    /// Scheduling is 23, and for that value HasFlag(Routing) is true.
    /// </summary>
    [Flags]
    public enum LicenseTypeDto
    {
        None = 0,
        DirectMessaging = 1,
        PatientMessaging = 2,
        Routing = 4,
        CompleteMessaging = 3,
        EnterpriseMessaging = 7,
        MassNotification = 8,
        Scheduling = 16,
        PatientAnalytics = 32,
        ProviderAnalytics = 64,
        PatientHandoff = 128,
    }

    /// <summary>
    /// Values are implicit: FYI = 1 through Priority = 7, with OnIt = 5 and Decline = 6.
    /// </summary>
    public enum MessagePriorityDto
    {
        None = 0,
        FYI,
        AYC,
        ASAP,
        STAT,
        [Display(Description = "On It")]
        OnIt,
        Decline,
        Priority,
    }

    /// <summary>
    /// ToMeOnly is 0, so an unset value means ToMeOnly.
    /// </summary>
    public enum MessageResponsibilityDto
    {
        ToMeOnly = 0,
        Copy,
        Delegate,
    }

    /// <summary>
    /// The four icon names in the attribute are strings that are not checked here. None has no icon
    /// attribute, so an icon lookup for it finds nothing.
    /// </summary>
    public enum NotificationMethodDto
    {
        None = 0,
        [NotificationMethodIcon("fa-mobile")]
        MELVIDEX,
        [NotificationMethodIcon("fa-comment")]
        SMS,
        [NotificationMethodIcon("fa-envelope")]
        Email,
        [NotificationMethodIcon("fa-bell")]
        Page,
        [NotificationMethodIcon("fa-phone")]
        Phone,
    }

    public enum NumberTypeDto
    {
        Home,
        Work,
        Mobile,
        Other,
    }

    public enum OnlineStatusDto
    {
        Offline = 0,
        Online,
    }

    public enum ParticipantTypeDto
    {
        Patient,
        ExternalUser,
        InternalUser,
    }

    public enum PatientPopulationFilterTypeDto
    {
        SingleSelect,
        List,
        Location,
        Time,
        Team,
    }

    public enum PatientSeverityDto
    {
        None = 0,
        Good,
        Fair,
        Serious,
        Critical,
    }

    public enum PermissionCategoryDto
    {
        Patient,
        User,
        Admin,
        Preferences,
        MobilePatientProfile,
    }

    /// <summary>
    /// Numbering starts at 1, so the default value 0 has no member. Descriptions repeat: both
    /// CanViewOnUnit and CanStartWithUnit read "Unit", and "Care Team" is shared too. A description
    /// alone therefore cannot be mapped back to one member.
    /// </summary>
    public enum PermissionLevelDto
    {
        [Display(Description = "None")]
        None = 1,
        [Display(Description = "Yes")]
        Yes = 2,
        [Display(Description = "No")]
        No = 3,
        [Display(Description = "Unit")]
        CanViewOnUnit = 4,
        [Display(Description = "Care Team")]
        CanViewOnCareTeam = 5,
        [Display(Description = "All")]
        CanViewAll = 6,
        [Display(Description = "Assign Only")]
        CanAssignOnly = 7,
        [Display(Description = "Edit Team Only")]
        CanEditTeamOnly = 8,
        [Display(Description = "Edit")]
        CanEdit = 9,
        [Display(Description = "Launch")]
        CanLaunch = 10,
        [Display(Description = "Role Category")]
        CanStartWithRoleCateogry = 11,
        [Display(Description = "Unit")]
        CanStartWithUnit = 12,
        [Display(Description = "Care Team")]
        CanStartWithCareTeam = 13,
        [Display(Description = "Everyone")]
        CanStartWithEveryone = 14,
        [Display(Description = "Message Anyone")]
        CanMessageAnyone = 15,
        [Display(Description = "User License")]
        CanEditUserLicense = 16,
        [Display(Description = "User Edit")]
        CanEditUser = 17,
        [Display(Description = "User Report")]
        CanViewUserReport = 18,
    }

    /// <summary>
    /// Required is 0, so a value left unset means a PIN is required.
    /// </summary>
    public enum PinRequirementOptionsDto
    {
        Required = 0,
        NotRequired = 1,
        Optional = 2,
    }

    public enum RaceDto
    {
        None,
        White,
        BlackOrAfricanAmerican,
        NativeHawaiianOrPacificIslander,
        Asian,
        AmericanIndianOrAlaskaNative,
        Others,
    }

    public enum RecordTypeDto
    {
        Recipient,
        Tag,
        Team,
        SubTeam,
    }

    /// <summary>
    /// Roles are spaced by tens, from Doctor = 10 to Other = 80, which leaves room for values in
    /// between without renumbering.
    /// </summary>
    public enum RoleTypeDto
    {
        None = 0,
        [Display(Description = "Doctor")]
        Doctor = 10,
        [Display(Description = "Mid Level Provider")]
        MidLevelProvider = 20,
        [Display(Description = "Nurse")]
        Nurse = 30,
        [Display(Description = "Tech")]
        Tech = 40,
        [Display(Description = "Env. Services")]
        EnvironmentalServices = 50,
        [Display(Description = "Business/Operations")]
        BusinessOperations = 60,
        [Display(Description = "Admin")]
        Admin = 70,
        [Display(Description = "Other")]
        Other = 80,
    }

    /// <summary>
    /// The responsibility levels carry their own rank, FirstLevel = 1 through SixthLevel = 6.
    /// NoNotify (100) and Notify (101) sit well above them. Declaration order differs from numeric
    /// order, so sorting by value puts all six levels before NoNotify.
    /// </summary>
    public enum RoutingNotificationLevelDto
    {
        None = 0,

        [Display(Description = "No Notification")]
        NoNotify = 100,
        [Display(Description = "Notify")]
        Notify = 101,
        [Display(Description = "1° Responsibility")]
        FirstLevel = 1,
        [Display(Description = "2° Responsibility")]
        SecondLevel = 2,
        [Display(Description = "3° Responsibility")]
        ThirdLevel = 3,
        [Display(Description = "4° Responsibility")]
        FourthLevel = 4,
        [Display(Description = "5° Responsibility")]
        FifthLevel = 5,
        [Display(Description = "6° Responsibility")]
        SixthLevel = 6,
    }

    public enum ServiceTypeDto
    {
        Unspecified,
        Inpatient,
        Outpatient,
    }

    public enum SexDto
    {
        Unspecified,
        Male,
        Female,
    }

    public enum TeamRoleDto
    {
        None = 0,
        Manager,
        Admin,
        Lead,
    }

    /// <summary>
    /// The values are explicit from 0 to 5, so reordering the declarations leaves the integers
    /// unchanged.
    /// </summary>
    public enum TemplateTypeDto
    {
        None = 0,
        InpatientAttending = 1,
        OutpatientAttending = 2,
        SpecialistService = 3,
        NursingService = 4,
        AncillaryService = 5,
    }

    /// <summary>
    /// Values are implicit from MedicalWard = 0 to Nursery = 17. Only LaborAndDelivery and MedSurg
    /// carry descriptions that differ from their member names.
    /// </summary>
    public enum UnitTypeDto
    {
        MedicalWard,
        ICU,
        Stepdown,
        Telemetry,
        Emergency,
        Observation,
        [Display(Description = "Labor & Delivery")]
        LaborAndDelivery,
        [Display(Description = "Med/Surg")]
        MedSurg,
        Rehabilitation,
        Radiology,
        OperatingSuite,
        SpecialtyProcedure,
        Laboratory,
        Pharmacy,
        Administrative,
        Psychiatric,
        Pediatric,
        Nursery,
    }

}
