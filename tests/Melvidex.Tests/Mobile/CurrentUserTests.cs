/*
 * Builds CurrentUser over a fake secure storage backed by a dictionary and an in-memory
 * StorageService, with every API client and service faked. It checks what CurrentUser keeps:
 * licences, the PIN requirement and messaging URL from a login, and per-user PINs. Each
 * NewCurrentUser call makes a fresh instance over the same dictionary and storage, which stands in
 * for an app restart.
 */
using System;
using System.Collections.Generic;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Http;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Security;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Services;
using Xunit;

namespace Melvidex.Tests.Mobile
{
    public class CurrentUserTests
    {
        /// <summary>
        /// xUnit makes a new instance of the test class for each test, so these stores are shared
        /// by the CurrentUsers of one test only.
        /// </summary>
        readonly StorageService _storage = TestStorage.New();
        readonly Dictionary<string, string> _secureValues = new Dictionary<string, string>();

        CurrentUser NewCurrentUser()
        {
            // Values are keyed "key/second argument", so values stored per user stay apart;
            // GetValue returns null for a key never stored.
            var secureStorage = Fake<ISecureStorage>.Create()
                .On("StoreKey", a => { _secureValues[a[0] + "/" + a[1]] = (string)a[2]; return true; })
                .On("GetValue", a => _secureValues.TryGetValue(a[0] + "/" + a[1], out var v) ? v : null).Object;
            var secureData = new SecureDataProvider(secureStorage);
            return new CurrentUser(secureData, secureData, _storage,
                Fake<IAuthenticationApiHttpClient>.Create().Object, Fake<IMessagingApiHttpClient>.Create().Object,
                Fake<IMassNotificationApiHttpClient>.Create().Object, Fake<IHandoffApiHttpClient>.Create().Object,
                Fake<ILogService>.Create().Object, Fake<IEventPublisher>.Create().Object, new DeviceInfoProvider(), Fake<IUrlService>.Create().Object);
        }

        [Fact]
        public void LicencesGrantTheirPartsAndOutliveARestart()
        {
            // Only CompleteMessaging is set; the asserts show it implies DirectMessaging and
            // PatientMessaging but not MassNotification or PatientHandoff, and that a new instance
            // reads the set back.
            NewCurrentUser().SetLicenses(new List<LicenseType> { LicenseType.CompleteMessaging });

            var restarted = NewCurrentUser();

            Assert.True(restarted.HasLicense(LicenseType.DirectMessaging));
            Assert.True(restarted.HasLicense(LicenseType.PatientMessaging));
            Assert.False(restarted.HasLicense(LicenseType.MassNotification));
            Assert.False(restarted.HasLicense(LicenseType.PatientHandoff));
        }

        [Theory]
        [InlineData("Required", true)]
        [InlineData("NotRequired", false)]
        [InlineData("Optional", false)]
        public void PinIsRequiredOnlyWhenTheLogInSaysSo(string pinRequirement, bool required)
        {
            var user = NewCurrentUser();

            user.SetAuthorizationInfo(new LoginModel
            {
                UserId = Guid.NewGuid(),
                access_token = "token",
                expires_in = "3600",
                refresh_token = "refresh",
                PinRequirement = pinRequirement,
                MessagingUrl = "http://127.0.0.1/messaging",
                HandoffUrl = "http://127.0.0.1/handoff"
            });

            // Only the exact "Required" gives true; "Optional" counts as not required.
            Assert.Equal(required, user.IsPinRequired);
            Assert.Equal("http://127.0.0.1/messaging/", user.MessagingApiUrl);
        }

        [Fact]
        public void ASecondUserLoggingInAfterARestartHasNoPinUntilTheyCreateOne()
        {
            LoginModel LogIn(Guid userId) => new LoginModel { UserId = userId, access_token = "token", expires_in = "3600", refresh_token = "refresh",
                MessagingUrl = "http://127.0.0.1/messaging", HandoffUrl = "http://127.0.0.1/handoff" };
            Guid alice = Guid.NewGuid(), bob = Guid.NewGuid();
            var first = NewCurrentUser();
            first.SetAuthorizationInfo(LogIn(alice));
            first.SetCurrentUserPin("1234");
            first.Logout();

            var restarted = NewCurrentUser();
            // After the restart the PIN still reads alice's 1234, since no one else has logged in
            // yet.
            Assert.Equal("1234", restarted.UserPin.Value);
            restarted.SetAuthorizationInfo(LogIn(bob));

            // Logging in as a different user leaves no PIN in memory.
            Assert.Null(restarted.UserPin.Value);
            restarted.SetCurrentUserPin("5678");
            // Bob's new PIN does not overwrite alice's, which stays stored under her user id.
            Assert.Equal("1234", _secureValues[new UserPin().Key + "/" + alice]);
        }
    }
}
