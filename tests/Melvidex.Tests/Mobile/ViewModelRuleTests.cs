/*
 * Tests view model rules that need no server, with services replaced by fakes. The fakes use
 * captured variables or counters, which let a test change their answers midway or count calls.
 * Login validates its input before authenticating and then refuses a user without licences. The
 * PIN retry count lives in the shared storage. The compose message type is worked out again from
 * the current licence, API version, patient and recipients each time it is read. Add-participant
 * suggestions leave out existing participants. The wizard saves the contact values the view model
 * holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Security;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Models.Wizard;
using Melvidex.Mobile.ViewModels;
using System.Threading.Tasks;
using Xunit;

namespace Melvidex.Tests.Mobile
{
    public class ViewModelRuleTests
    {
        [Fact]
        public async Task LogInChecksTheInputBeforeAskingTheServerAndRefusesAUserWithoutLicences()
        {
            int authentications = 0, logouts = 0, hubStarts = 0;
            // The fake reads the second argument of AuthenticateAsync as the password. Only
            // "right" succeeds; any other value gets Unauthorized.
            var auth = Fake<IAuthenticationService>.Create().On("AuthenticateAsync", a =>
            {
                authentications++;
                return (string)a[1] == "right"
                    ? new ApiResult<LoginModel> { Result = true, StatusCode = HttpStatusCode.OK, Data = new LoginModel() }
                    : new ApiResult<LoginModel> { StatusCode = HttpStatusCode.Unauthorized };
            });
            // HasLicense always answers false, so a login that succeeds at the server must still
            // be refused.
            var user = Fake<ICurrentUser>.Create().On("HasLicense", a => false).On("Logout", a => { logouts++; return null; });
            var userManager = Fake<ICurrentUserManager>.Create().On("GetUserInfo", a => true);
            var hub = Fake<IConversationHub>.Create().On("Start", a => { hubStarts++; return Task.CompletedTask; });
            var vm = new LoginViewModel(auth.Object, Fake<IUserService>.Create().Object, user.Object, Fake<ILogService>.Create().Object,
                Fake<IEventPublisher>.Create().Object, hub.Object, TestStorage.New(), userManager.Object);

            vm.Password = "right";
            // With a password set but no username, the error points at Username and the server is
            // not called.
            Assert.Equal(LoginViewModel.ErrorField.Username, (await vm.LogIn()).ErrorField);
            vm.Username = "ann";
            // A password made only of whitespace counts as empty. It disables CanSignOn and fails
            // on the Password field.
            vm.Password = " ";
            Assert.False(vm.CanSignOn);
            Assert.Equal(LoginViewModel.ErrorField.Password, (await vm.LogIn()).ErrorField);
            // Neither of the two failed inputs reached the server.
            Assert.Equal(0, authentications);

            vm.Password = "wrong";
            // A 401 from the server is reported on the Password field with the generic message.
            Assert.Equal(LoginViewModel.ErrorField.Password, (await vm.LogIn()).ErrorField);
            Assert.Equal("Invalid username or password.", vm.ErrorMessage);

            vm.Password = "right";
            // Login succeeds at the server but fails the licence check. The user is logged out
            // once and the conversation hub is never started.
            Assert.Equal(LoginViewModel.ErrorField.NoLicenses, (await vm.LogIn()).ErrorField);
            Assert.Equal(1, logouts);
            Assert.Equal(0, hubStarts);
        }

        [Fact]
        public void PinAllowsTwoRetriesAndCountsAcrossScreensUntilLogIn()
        {
            // Every PinViewModel shares one storage, so failed attempts are counted across
            // instances, as they would be across screens.
            var storage = TestStorage.New();
            PinViewModel NewPin() => new PinViewModel(Fake<ICurrentUser>.Create().Object, storage, Fake<ILogService>.Create().Object);

            // Two retries are allowed; the third check refuses.
            Assert.True(NewPin().CanRetryAfterFailure());
            Assert.True(NewPin().CanRetryAfterFailure());
            Assert.False(NewPin().CanRetryAfterFailure());

            // Logging in resets the count, so the next check allows a retry again.
            NewPin().OnLogin();
            Assert.True(NewPin().CanRetryAfterFailure());
        }

        [Fact]
        public void ComposeChoosesTheMessageTypeFromLicenceApiPatientAndRecipients()
        {
            // The fakes read these variables on every call, so changing them later changes what
            // MessageType returns.
            var licensed = true;
            var apiVersion = 1;
            var user = Fake<ICurrentUser>.Create()
                .On("HasLicense", a => licensed && (LicenseType)a[0] == LicenseType.PatientMessaging)
                .On("get_Permissions", a => new List<UserPermissionModel>());
            var urls = Fake<IUrlService>.Create().On("get_MessagingApiVersion", a => apiVersion);
            var vm = new ComposeMessageViewModel(Fake<IPatientManager>.Create().Object, Fake<IUserService>.Create().Object, Fake<IConversationService>.Create().Object,
                Fake<ILogService>.Create().Object, user.Object, urls.Object, Fake<IUserDirectoryService>.Create().Object);

            // With no recipients the type is None.
            Assert.Equal(MessageType.None, vm.MessageType);
            vm.AddRecipient(new RecipientForDirectMessageConversation { Id = Guid.NewGuid(), StaffType = StaffType.User });
            // One user recipient gives Direct.
            Assert.Equal(MessageType.Direct, vm.MessageType);
            vm.AddRecipient(new RecipientForDirectMessageConversation { Id = Guid.NewGuid(), StaffType = StaffType.Patient });
            // Adding a patient-type recipient gives MessageAnyone.
            Assert.Equal(MessageType.MessageAnyone, vm.MessageType);
            vm.PatientSelected = true;
            // Selecting a patient takes precedence and gives Patient.
            Assert.Equal(MessageType.Patient, vm.MessageType);

            apiVersion = 2;
            // Messaging API version 2 turns the same recipients back to Direct, and so does the
            // missing patient-messaging licence below.
            Assert.Equal(MessageType.Direct, vm.MessageType);
            apiVersion = 1;
            licensed = false;
            Assert.Equal(MessageType.Direct, vm.MessageType);
        }

        [Fact]
        public async Task AddParticipantOffersOnlyUsersNotAlreadyInTheConversation()
        {
            Guid alice = Guid.NewGuid(), bob = Guid.NewGuid();
            // The server offers alice, bob and a patient-type recipient.
            var users = Fake<IUserService>.Create().On("GetRecipientsForPatientConversation", a => new List<RecipientForPatientConversation>
            {
                new RecipientForPatientConversation { Id = alice, StaffType = StaffType.User },
                new RecipientForPatientConversation { Id = bob, StaffType = StaffType.User },
                new RecipientForPatientConversation { Id = Guid.NewGuid(), StaffType = StaffType.Patient }
            });
            // alice is already in the conversation.
            var vm = new AddParticipantViewModel(users.Object, Fake<IConversationService>.Create().Object, Fake<ILogService>.Create().Object)
            {
                ExistingParticipants = new List<Guid> { alice }
            };

            await vm.GetRecipientSuggestionsFromWeb("");

            Assert.True(vm.TryGetRecipientSuggestions("", out var offered));
            // Only bob is offered: alice is left out as an existing participant, and the
            // patient-type entry is left out too.
            Assert.Equal(new[] { bob }, offered.Select(r => r.Id));
        }

        [Fact]
        public void TheWizardSavesTheContactInfoItsEntriesHold()
        {
            WizardData saved = null;
            var wizard = Fake<IWizardService>.Create()
                .On("GetTagCategories", a => new List<TagCategoryReadModel>())
                .On("Save", a => { saved = (WizardData)a[0]; return new ApiResult { StatusCode = HttpStatusCode.Accepted }; });
            // Builds one contact method for each contact type. The Email entry holds the given
            // address and the others hold a phone number.
            List<ContactMethod> Contacts(string email) => Enum.GetValues<ContactMethod.ContactMethodType>()
                .Select(t => new ContactMethod { Type = t, Value = t == ContactMethod.ContactMethodType.Email ? email : "555-0100" }).ToList();
            // The user's stored preferences hold the old address, so a save that read from them
            // would fail the assertion.
            var user = Fake<ICurrentUser>.Create().On("get_Preferences", a => new UserPreferences { ContactMethods = Contacts("old@example.com") });
            var vm = new WizardViewModel(user.Object, Fake<IUserService>.Create().Object, wizard.Object, Fake<ILogService>.Create().Object,
                Fake<INavigationService>.Create().Object, Fake<IDialogService>.Create().Object, Fake<IUrlService>.Create().Object);
            vm.ContactMethods = Contacts("new@example.com"); // what the contact page's entries, bound two-way to each Value, hold

            // The last page's command saves the data, and the fake captures what was saved.
            vm.LastPageNextCommand.Execute(null);

            Assert.Equal("new@example.com", saved.Email);
        }
    }
}
