/*
 * Exercises the Android head of the app inside the device that DeviceHost hosts for the whole
 * process. Each test instance installs that device with a fresh temp data folder and the Android
 * assembly, and Dispose shuts it down. The two push tests deliver a Firebase message, wait for the
 * posted notification and fire its content intent, then check which activity is current and what
 * the current user recorded. The other tests drive the digest list adapter, per-user secure
 * storage, the SQLite store and the container directly on that device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Android.App;
using Android.Widget;
using Melvidex.Mobile.Android;
using Melvidex.Mobile.Android.Views.CustomRenderers.Messages;
using Melvidex.Mobile.Android.Services;
using Melvidex.Mobile.Bootstraper;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.PatientCensus;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Melvidex.Mobile.Services;
using Melvidex.Tests.Mobile;
using Xamarin.Forms;
using Xunit;

namespace Melvidex.Tests.Android
{
	// The device (its data folder) and DependencyService are shared by the whole process.
	[Collection("Mobile container")]
	public class AndroidHeadTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for every test, and the "N" format gives 32 hex digits with
		/// no dashes. Because the folder is left behind after Dispose, a fresh name is what makes
		/// each test start from an empty folder.
		/// </summary>
		readonly string _dataDir = Path.Combine(Path.GetTempPath(), "melvidex-android-" + Guid.NewGuid().ToString("N"));

		public AndroidHeadTests()
		{
			// Runs before every test. The host is handed the assembly that SplashActivity belongs
			// to.
			DeviceHost.Install(_dataDir, typeof(Melvidex.Mobile.Android.SplashActivity).Assembly);
		}

		public void Dispose()
		{
			// The device's folder stays, as the device stand-in's do: an app that a test started may still be writing its device
			// id and push token into it (MainActivity's SetFirebaseToken runs on its own), and deleting it under that write fails.
			DeviceHost.Shutdown();
		}

		[Fact]
		public void A_push_while_the_app_is_not_running_opens_the_app_with_its_conversation_when_tapped()
		{
			var conversationId = Guid.NewGuid();
			// Deliver's return value is checked to be 1 further down. The "directmessage" type is
			// the payload that the final assertion expects to map to MessageType.Direct.
			var services = Firebase.Messaging.FirebaseMessaging.Deliver(new Dictionary<string, string>
			{
				["type"] = "directmessage", ["msg"] = "Can you call me?", ["conversationId"] = conversationId.ToString(), ["priority"] = "normal", ["tone"] = ""
			});
			// SpinUntil returns false on timeout instead of throwing. A missing notification, or a
			// second one, therefore fails at the Single call on the next line.
			System.Threading.SpinWait.SpinUntil(() => DeviceHost.Notifications.Active.Count > 0, TimeSpan.FromSeconds(10));
			var notification = DeviceHost.Notifications.Active.Values.Single();
			Assert.Equal(1, services);
			Assert.Equal("Can you call me?", notification.ContentText);

			// Firing the content intent is the tap. The assertions below run right after Send,
			// with no wait.
			notification.ContentIntent.Send();

			Assert.Equal("MainActivity", DeviceHost.CurrentActivity.GetType().Name);
			// The container is reached through DependencyService, which the whole process shares.
			// The id and type checked here must come from the push payload delivered above.
			var currentUser = DependencyService.Get<IContainer>().Resolve<ICurrentUser>();
			Assert.Equal(conversationId, currentUser.ConversationIdFromPushNotification);
			Assert.Equal(MessageType.Direct, currentUser.MessageTypeFromPushNotification);
		}

		[Fact]
		public void A_push_the_splash_does_not_pass_through_still_opens_the_app_when_tapped()
		{
			// Uses the "addusernotification" type and ignores the delivery count. Only the
			// activity that opens on the tap is checked.
			Firebase.Messaging.FirebaseMessaging.Deliver(new Dictionary<string, string>
			{
				["type"] = "addusernotification", ["msg"] = "You were added to a conversation", ["conversationId"] = Guid.NewGuid().ToString(), ["priority"] = "normal", ["tone"] = ""
			});
			System.Threading.SpinWait.SpinUntil(() => DeviceHost.Notifications.Active.Count > 0, TimeSpan.FromSeconds(10));

			DeviceHost.Notifications.Active.Values.Single().ContentIntent.Send();

			Assert.Equal("MainActivity", DeviceHost.CurrentActivity.GetType().Name);
		}

		[Fact]
		public void Digest_rows_are_built_from_the_header_message_and_spacer_layouts()
		{
			var header = new HeaderDigestCellViewModel { Conversation = new ConversationListItem { Subject = "Chest pain follow-up", ConversationType = ConversationType.CareTeam } };
			var message = new MessageDigestCellViewModel(header) { Message = new DigestMessage { MessageContent = "BP 150/95", SenderName = "Carol Singh", ConversationType = ConversationType.CareTeam } };
			var list = new DigestMessageListView { Items = new ObservableCollection<DigestCellViewModel> { header, message, new SpacerDigestCellViewModel(header) } };
			// Each GetView below passes no convertView and no parent, so every row gets its own
			// view. Position 0 is the header, 1 the message and 2 the spacer.
			var adapter = new DigestMessageListViewAdapter(new Activity(), list);

			Assert.Equal("Chest pain follow-up", adapter.GetView(0, null, null).FindViewById<TextView>(Resource.Id.txtPatientName).Text);
			Assert.Equal("BP 150/95", adapter.GetView(1, null, null).FindViewById<TextView>(Resource.Id.txtThoughtMessage).Text);
			// Null here shows that the spacer row's view has no txtNameTime.
			Assert.Null(adapter.GetView(2, null, null).FindViewById<TextView>(Resource.Id.txtNameTime));
		}

		[Fact]
		public void SecureStorage_keeps_a_value_per_user_and_deletes_it()
		{
			Guid alice = Guid.NewGuid(), bob = Guid.NewGuid();
			// Values are read back through new SecureStorage instances, so they must outlive the
			// instance that wrote them. Entries are keyed by name and user id, so deleting the
			// first user's token leaves the second user's in place.
			var storage = new SecureStorage();
			Assert.True(storage.StoreKey("RefreshToken", alice, "alice-token"));
			storage.StoreKey("RefreshToken", bob, "bob-token");

			Assert.Equal("alice-token", new SecureStorage().GetValue("RefreshToken", alice));
			storage.Delete("RefreshToken", alice);
			Assert.Null(new SecureStorage().GetValue("RefreshToken", alice));
			Assert.Equal("bob-token", storage.GetValue("RefreshToken", bob));
		}

		[Fact]
		public void SQLite_Android_store_survives_a_new_connection()
		{
			// Writing and reading go through separate StorageService and SQLite_Android instances,
			// so the value must outlive the first connection.
			new StorageService(new SQLite_Android()).Save("NavigationStack", "[\"MessageListPage\"]");

			string value;
			Assert.True(new StorageService(new SQLite_Android()).TryGet("NavigationStack", out value));
			Assert.Equal("[\"MessageListPage\"]", value);
		}

		[Fact]
		public void Container_builds_pages_with_named_arguments_and_has_one_NavigationService()
		{
			// The WebRTC, dialog and audio services are registered as fakes. The second argument,
			// a message callback, does nothing.
			Container.Configure(c =>
			{
				c.Register<ISecureStorage, SecureStorage>();
				c.Register<ISQLite, SQLite_Android>();
				c.Register<ILogService, LogService>();
				c.Register<IWebRTCPlatformService>(Fake<IWebRTCPlatformService>.Create().Object);
				c.Register<IPlatformDialogService>(Fake<IPlatformDialogService>.Create().Object);
				c.Register<IAudioPlatformService>(Fake<IAudioPlatformService>.Create().Object);
			}, message => { });
			var container = DependencyService.Get<IContainer>();

			// The tuple's name "loadingMessage" is the named argument passed to BlankPage, and the
			// page exposes it as LoadingMessage.
			var page = container.Resolve<BlankPage>(new List<Tuple<string, object>> { Tuple.Create("loadingMessage", (object)"Resuming App...") });

			Assert.Equal("Resuming App...", page.LoadingMessage);
			// The locally held container and a fresh DependencyService lookup must hand back the
			// same instance.
			Assert.Same(container.Resolve<INavigationService>(), DependencyService.Get<IContainer>().Resolve<INavigationService>());
		}
	}
}
