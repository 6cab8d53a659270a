/*
 * Declares the navigation contract that view models use to move between pages and to show modals,
 * notifications, toasts and call screens. Many Push methods address a screen by a Guid rather than
 * by an object. Page state is kept in two families, user session and local user session, and both
 * work with pages implementing ISavePageState<T> and with PageSaveState<T>.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Services.Navigation;
using Melvidex.Mobile.Services.SignalR;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;

namespace Melvidex.Mobile.Contracts
{
	/// <summary>
	/// NavigateFrom takes one of these as the page currently shown.
	/// </summary>
	public enum MelvidexPages
	{
		LoginPage, PinPage, PinSetupPage, WizardPage, CustomerOrgPage
	}

	public interface INavigationService
	{
		/// <summary>
		/// The setter is part of the contract, so any holder of the interface can change this flag.
		/// </summary>
		bool IsInCall { get; set; }
		MelvidexBaseViewModel CurrentNavigationViewModel { get; }
		void HideBottomMenu();
		void ShowBottomMenu();

		Task PopPageAsync(bool animated = true);

		Task PopToRootAsync();

		/// <summary>
		/// Constrained to Page, so only Xamarin.Forms page types can be checked; HasModal has no
		/// such constraint.
		/// </summary>
		bool IsCurrentPage<T>() where T : Page;

		bool IsModalPresent { get; }

		void ChangeNavigationBarBackgroundColor(Color color);

		void ClearNavigationBarBackgroundColor();

		void BackButtonPressed();

		void ChangeBarButtonForComposePage(BackButtonType backButtonType);

		List<Page> NavigationStack { get; }

		bool HasModal<TModalPage>();

		/// <summary>
		/// The modal type must derive from MelvidexModalContentPage. When given, constructorArgs is
		/// a list of name/value pairs; it defaults to null.
		/// </summary>
		Task PushModal<TModalPage>(List<Tuple<string, object>> constructorArgs = null) where TModalPage : MelvidexModalContentPage;

		Task<bool> PopModal<TModalPage>() where TModalPage : MelvidexModalContentPage;

		void ShowPinSetupPage();

		Task ShowAppUpdateWarningInAppNotification();

        void ShowBlankPage();

        void ShowBlankPage(string loadingMessage);

        void UpdateBlankPageLoadingMessage(string loadingMessage);

        void ShowOrgPage();

        void ShowLogInPage();

        Task NavigateFrom(MelvidexPages current);

        void LogOut();

        Task LogoutOnRefreshTokenExpire();

        Task LogOutAndDeRegister();

		/// <summary>
		/// The method returns void, so the outcome reaches the caller only through the
		/// Action&lt;bool&gt; callback.
		/// </summary>
		void ShowHydrateFailAlert(Action<bool> onFinished);

		Task ShowFirstPage(HydrateSessionResponse hydrateSuccess, bool hasDeviceLock = false);

		void BackgroundingApp();

		void PopAllModals();

		/// <summary>
		/// Each session method is generic over the state type T, so saving and reading back one
		/// page's state must use the same T.
		/// </summary>
		void SaveUserSession<T>(ISavePageState<T> page);

		bool HasUserSession<T>(ISavePageState<T> page);

		void ClearUserSession();

		/// <summary>
		/// Unlike GetLocalUserSession, this is asynchronous and takes no page, so T is its only
		/// selector.
		/// </summary>
		Task<PageSaveState<T>> GetUserSession<T>();

		bool HasLocalUserSession<T>(ISavePageState<T> page);

		void SaveLocalUserSession<T>(ISavePageState<T> page);

        PageSaveState<T> GetLocalUserSession<T>(ISavePageState<T> page);

        void SaveStack();

        Task SetRootToMessageListPage();

        Task SetRootToDirectoryPage();

        Task SetRootToPatientCensusPage();

        Task SetRootToPreferencesPage();

		Task PushPatientConversationPage(Guid conversationId);

		Task PushDirectMessageConversationPage(Guid conversationId);

		Task PushMessageAnyoneConversationPage(Guid conversationId);

		Task PushAlertDetailPage(Guid alertId);

		Task PushPatientConversationDetailPage(Guid conversationId);

		Task PushMessageAnyoneConversationDetailPage(Guid conversationId);

		Task PushDirectMessageDetailPage(Guid conversationId);

		Task PushAddParticipantPage(Guid conversationId, List<Guid> existingParticipants, Guid patientId);

		/// <summary>
		/// The returned Task carries no value, so the byte array reaches the caller only through
		/// finishedCallback.
		/// </summary>
		Task PushCameraPage(Action<byte[]> finishedCallback);

		Task PushMediaPage(string url, string fileName);

		Task PushComposeMessagePage(Guid userId = default(Guid));

		Task PushFilterMessagesPage(MessageSummaryListViewModel messageSummaryListViewModel);

		Task PushPersonPage(Guid userId);

		Task PushPatientProfilePage(Guid patientId);

		Task PushEditSubTeamPage(Guid subTeamId);

		Task PushEditSubTeamPageNoTeam(Guid roleId);

		Task PushJoinRolePage();

		Task PushPreferencesPage();

		Task PushPreferencesViewContactMethodPage();

		Task PushPreferencesChangeSecondCallModalityPage();

		Task PushPreferencesChangeMassNotificationOrderPage();

		Task PushManageMessageDeliveryPreferencePage();

		Task PushAboutPage();

		Task PushProfilePage();

		Task PushDNDPage();

		Task PushWebViewPage(string title, string url);

		void ShowNoInternetPage();

		void ShowMelvidexServerDownPage();

		Task ShowWebRTCCallIncoming(UserInCall userInCall, bool isVoiceOnly);

		Task ShowWebRTCCallOutgoing(Guid theirUserId, string theirName, bool isVoiceOnly);

		Task HideWebRTCCallIfVisible();

		Task ShowConversationNotification(Guid conversationID, string tone);
		Task ShowAddUserNotification(string summary, Guid conversationID, string tone, string priority);

		Task ShowMessageAnyoneConversationNotification(Guid conversationID, string tone);

		Task ShowAlertNotification(Guid alertID, string tone);

		Task OpenPatientMessageFromNotification(Guid conversationId);

		Task OpenDirectMessageFromNotification(Guid conversationId);

		Task OpenMessageAnyoneMessageFromNotification(Guid conversationId);

		Task OpenAlertFromNotification(Guid alertId);

		/// <summary>
		/// Takes the affected message ids, a groupDelete flag and an undo delegate of type
		/// Func&lt;Task&gt;, which lets the undo work be asynchronous.
		/// </summary>
		void ShowUndoDeleteMessageToast(List<Guid> messageGuids, bool groupDelete, Func<Task> undoAction);

		void ShowToast(string message, string title, string smallFontText);

		void SetWebRTC(IWebRTCService webRTCService);

		Task ShowCustomNotification(string title, string message, string conversationId, string tone, string priority);
	}
}
