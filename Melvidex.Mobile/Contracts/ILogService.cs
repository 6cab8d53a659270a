/*
 * Defines the contract for logging and usage tracking, along with the severity enum and the fixed
 * names passed to it. Messages are logged by severity, named actions are reported through Track,
 * and durations go through TrackTime. The constant classes below supply the names, and the string
 * values, not the member names, are what reach the service.
 */
using System.Threading.Tasks;
using System;
using System.IO;
using System.Collections.Generic;
using Melvidex.Mobile.Contracts.Api;

namespace Melvidex.Mobile.Contracts
{
	public interface ILogService
	{
		void LogDebug(string message);
		void LogInfo(string message);
		void LogWarning(string message);
		void LogError(string message);
		/// <summary>
		/// This is the only log method that takes an exception, and it defaults to null, so a fatal
		/// condition can be reported with text alone.
		/// </summary>
		void LogFatal(string messages, Exception exception = null);

		/// <summary>
		/// DO NOT USE.
		/// 
		/// We had to expose this for leak canary framework support and there's really no good reason to use this.
		/// </summary>
		TextWriter TraceWriter { get; }

		/// <summary>
		/// Both overloads return a Task, so a caller that needs the report finished first must
		/// await it. The second overload adds key/value details to the action.
		/// </summary>
		Task Track(string action);
		Task Track(string action, Dictionary<string, string> additionalInfo);
		/// <summary>
		/// Returns an IDisposable so the timed region can be scoped with a using statement. The
		/// action can be one of the TrackTimeEvents strings.
		/// </summary>
		IDisposable TrackTime(string action, bool logDebug = false, Dictionary<string, string> additionalInfo = null);
		/// <summary>
		/// The explicit LogLevel lets a finished timing be reported at any severity.
		/// </summary>
		void TrackTimeFinished(LogLevel level, string message, Dictionary<string, string> additonalInfo = null);
		void LogNetworkIssue(bool melvidexServerFailiure, Exception ex);
	}

	/// <summary>
	/// Declared in ascending severity, so the values run from DEBUG = 0 to FATAL = 4, and a test
	/// such as level &gt;= LogLevel.WARNING selects WARNING, ERROR and FATAL.
	/// </summary>
	public enum LogLevel
	{
		DEBUG, INFO, WARNING, ERROR, FATAL
	}

	/// <summary>
	/// Five of these match the ILogService method names, one per severity.
	/// </summary>
	public static class TrackIdentifiers
	{
		public const string Action = "Action";
		public const string LogDebug = "LogDebug";
		public const string LogInfo = "LogInfo";
		public const string LogWarning = "LogWarning";
		public const string LogError = "LogError";
		public const string LogFatal = "LogFatal";
		public const string TimeAction = "TimeAction";
	}

	public static class TrackTimeEvents
	{
		public const string TimeToLogIn = "Time to Log In";
		public const string TimeToGetNewRefreshToken = "Time to Get New Refresh Token";
		public const string TimeToConnectToSignalR = "Time to Connect to SignalR";
		public const string TimeToGetAPICALL = "Time for API CALL";
	}

	/// <summary>
	/// Several values differ from their member names; for example, ClickedCameraButton holds
	/// "Launched Camera", so searching recorded data needs the value, not the identifier.
	/// </summary>
	public static class TrackActionEvents
	{
		public const string AddedParticipantToConversation = "Added Participants To Conversation";
		public const string RemovedParticipantToConversation = "Removed Participants To Conversation";
		public const string UsedCameraImage= "Used Camera Image";
		public const string LoggedInWithAndroidDevice= "Logged In with Android Device";
		public const string LoggedInWithAppleDevice= "Logged In with iOS Device";
		public const string StartedPatientConversation= "Started Patient Conversation";
		public const string StartedDirectMessageConversation= "Started Direct Message Conversation";
		public const string ClickedNewPatientConversationButton = "Clicked New Patient Conversation Button";
		public const string ClickedNewDirectMessagseButton = "Clicked New Direct Messages Button";
		public const string ClickedCameraButton = "Launched Camera";
		public const string PreferencesPageOpened = "Opened Preferences Page.";
		public const string DNDSettingsPageOpened = "Opened DND Settings Page.";
		public const string MessageAnyoneConversationOpened = "Opened Message Anyone Convo.";
		public const string DirectConversationOpened = "Opened Direct Convo.";
		public const string PatientConversationOpened = "Opened Patient Convo.";
		public const string LoggedOutPreferences = "Logged Out Preferences";
		public const string LoggedOutAndDeregisteredPreferences = "Logged Out and Deregistered Preferences";
		public const string LoggedOutPinScreen = "Logged Out Pin Screen";
		public const string GotSoftwareVersion = "Got Software Version";
		public const string PatientProfileCareTeamViewModelGetData = "PatientProfileCareTeamViewModel.GetData()";
		public const string PatientProfileClinicalSummaryViewModelGetData = "PatientProfileClinicalSummaryViewModel.GetData()";
		public const string PatientProfileViewModelGetData = "PatientProfileViewModel.GetData()";
		public const string DirectoryPageViewChanged = "Directory Page View Changed";
		public const string PatientCensusPageOpened = "Opened Patient Census Summary Page";
		public const string TeamPageOpened = "Opened Team page.";
		public const string TeamPageRestored = "Restored Team page.";
		public const string TeamSummaryPageOpened = "Opened Teams Summary Page";
		public const string FirstPageLogin = "First Page Login";
		public const string WizardPageViewChanged = "Wizard Page View Changed";
	}
}
