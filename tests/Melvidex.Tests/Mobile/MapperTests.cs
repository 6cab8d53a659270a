/*
 * Tests that server data objects become the app's models. The first test feeds conversation
 * summaries through ConversationService, using fakes for its HTTP client and current user. The
 * second maps user settings to preferences and back to a command. The third checks every server
 * permission value against the app's value of the same name. The last resolves DND event text
 * after placing a fake current user in TestContainer. Fakes are set up by member name, and
 * property getters are named by their accessor, such as get_UserId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers;
using Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Contracts.Http;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Services.Api;
using WelneRa.Api.Contract.Enums;
using WelneRa.Api.Contract.Models;
using Xunit;

namespace Melvidex.Tests.Mobile
{
    /// <summary>
    /// xUnit runs the tests of one named collection one after another, not in parallel. This
    /// matters here because the DND test writes into the shared TestContainer.Instances.
    /// </summary>
    [Collection("Mobile container")]
    public class MapperTests
    {
        [Fact]
        public async Task ConversationSummariesBecomeTheSummaryOfTheirType()
        {
            // The current user's id is also one of the Direct conversation's participants, so the
            // Direct title has to come from the other participant.
            var me = Guid.NewGuid();
            // There are five summaries. The last has type value 99, which matches no named value,
            // and the expected count of four shows it produces no summary.
            var dtos = new List<ConversationSummaryDto>
            {
                new ConversationSummaryDto { ConversationSummaryType = ConversationSummaryTypeDto.Patient, PatientName = "Doe, John", HighestMessagePriority = "ASAP" },
                new ConversationSummaryDto { ConversationSummaryType = ConversationSummaryTypeDto.Direct, HighestMessagePriority = "FYI",
                    Participants = new[] { new ParticipantReadModelDto { UserId = me, FirstName = "Me", LastName = "Myself" }, new ParticipantReadModelDto { UserId = Guid.NewGuid(), FirstName = "Ann", LastName = "Lee" } } },
                new ConversationSummaryDto { ConversationSummaryType = ConversationSummaryTypeDto.Alert, AlertCodeTemplateName = "Code Blue", AlertCodeType = CodeTypeDto.Exonerated },
                new ConversationSummaryDto { ConversationSummaryType = ConversationSummaryTypeDto.MessageAnyone, PatientName = "Roe, Jane", LastMessageSenderFirstName = "Bob", LastMessageSenderLastName = "Stone" },
                new ConversationSummaryDto { ConversationSummaryType = (ConversationSummaryTypeDto)99 }
            };
            // When GetList is called, the fake returns a successful ApiResult carrying the five
            // DTOs above.
            var http = Fake<IMessagingApiHttpClient>.Create()
                .On("GetList", args => new ApiResult<IEnumerable<ConversationSummaryDto>> { Result = true, Data = dtos });
            var user = Fake<ICurrentUser>.Create().On("get_UserId", args => me);
            var service = new ConversationService(http.Object, user.Object, Fake<ILogService>.Create().Object, Fake<IAlertService>.Create().Object, Fake<IUrlService>.Create().Object);

            var summaries = (await service.GetMessageSummaryList(null, true, null, 0)).ToList();

            // The output keeps the input order: patient, direct, alert, message-anyone.
            Assert.Equal(4, summaries.Count);
            var patient = Assert.IsType<PatientMessageSummary>(summaries[0]);
            // The patient title is "pt. " followed by the patient name, and the priority text
            // "ASAP" becomes MessagePriority.ASAP.
            Assert.Equal("pt. Doe, John", patient.Title);
            Assert.Equal(MessagePriority.ASAP, patient.MessagePriority);
            // Only the participant who is not the current user is used, as first initial plus last
            // name: "Ann" and "Lee" give "A. Lee".
            Assert.Equal("A. Lee", Assert.IsType<DirectMessageSummary>(summaries[1]).Title);
            var alert = Assert.IsType<AlertMessageSummary>(summaries[2]);
            // The alert template name "Code Blue" resolves to AlertType.Blue.
            Assert.Equal(Melvidex.Mobile.Models.Enum.AlertType.Blue, alert.AlertType);
            // The last sender is built the same way as the Direct title: "Bob" and "Stone" give
            // "B. Stone".
            Assert.Equal("B. Stone", Assert.IsType<MessageAnyoneMessageSummary>(summaries[3]).LastSender);
        }

        [Fact]
        public void UserSettingsGiveTheDeliveryPreferenceAndGoBackAsTheSameCommand()
        {
            // The delegate S2 is also listed in TeamMembers with DND set, so the mapping can find
            // the delegate's details there.
            var settings = new UserSettingsReadmodelDto
            {
                UserId = Guid.NewGuid(),
                IsCopied = true,
                DelegateToStaffId = "S2",
                DelegateToStaffName = "Ann Lee",
                Phone = "555-0100",
                Pager = "42",
                FirstCallModalityPreferences = new[] { NotificationMethodDto.MELVIDEX, NotificationMethodDto.SMS },
                TeamMembers = new[] { new StaffDirectoryInfoReadModelDto { StaffId = "S2", Name = "Ann Lee", DND = true } }
            };

            var preferences = UserProfile.Map(settings);

            // Because IsCopied is true, the receiving option is Copy even though a delegate is
            // also set.
            Assert.Equal(MessagePreference.ReceivingOptions.Copy, preferences.MessagePreference.ReceivingOption);
            // The delegated user's DND value can only come from the TeamMembers entry whose
            // StaffId is S2.
            Assert.True(preferences.MessagePreference.DelegatedUser.DND);
            // Mapping the preferences back must restore the copy flag, delegate, phone, pager and
            // first-call order from the original settings.
            var command = UserProfile.Map(preferences);
            Assert.True(command.IsCopied);
            Assert.Equal("S2", command.DelegateToStaffId);
            Assert.Equal("555-0100", command.Phone);
            Assert.Equal("42", command.Pager);
            // Assert.Equal compares the two sequences element by element, so the order MELVIDEX
            // then SMS must be kept.
            Assert.Equal(settings.FirstCallModalityPreferences, command.FirstCallModalityPreferences);

            // The receiving option is chosen in a fixed order: copied gives Copy, a delegate
            // without copy gives Delegate, and neither gives ToMeOnly.
            settings.IsCopied = false;
            Assert.Equal(MessagePreference.ReceivingOptions.Delegate, UserProfile.Map(settings).MessagePreference.ReceivingOption);
            settings.DelegateToStaffId = null;
            Assert.Equal(MessagePreference.ReceivingOptions.ToMeOnly, UserProfile.Map(settings).MessagePreference.ReceivingOption);
        }

        [Fact]
        public void EveryPermissionOfTheServerResolvesToTheAppsPermissionOfTheSameName()
        {
            // Every enum value is checked, so a server value with no app value of the same name
            // fails this test.
            foreach (PermissionLevelDto level in Enum.GetValues(typeof(PermissionLevelDto)))
                Assert.Equal(level.ToString(), PermissionResolver.Resolve(level).ToString());
            foreach (PermissionCategoryDto category in Enum.GetValues(typeof(PermissionCategoryDto)))
                Assert.Equal(category.ToString(), PermissionResolver.Resolve(category).ToString());
        }

        [Fact]
        public void DoNotDisturbEventNamesTheEndDateInTheUsersTimeZone()
        {
            // Invariant culture fixes how the date and the AM/PM marker are written in the
            // expected text.
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            // This registers a fake current user whose time zone is "EST" before the container
            // scope is opened.
            TestContainer.Instances[typeof(ICurrentUser)] = Fake<ICurrentUser>.Create().On("get_CurrentTimeZone", args => "EST").Object;
            var userId = Guid.NewGuid();

            ConversationEvent dnd, added;
            // Both resolvers run inside the TestContainer.Use block, after the fake has been
            // registered.
            using (TestContainer.Use())
            {
                // The plain DND event uses PascalCase keys at the top level. The added-participant
                // event below nests camelCase keys under participantUser.
                dnd = DNDMessageResolver.Resolve("Ann is on DND until #~date~#.", "{\"DND\":true,\"UserId\":\"" + userId + "\",\"DNDEndDate\":\"2026-12-10T17:30:00\"}");
                added = DNDMessageResolver.ResolveAddedParticpantEvent("Ann was added, DND until #~date~#.", "{\"participantUser\":{\"dnd\":true,\"userId\":\"" + userId + "\",\"dndEndDate\":\"2026-12-10T17:30:00\"}}");
            }

            Assert.True(dnd.DND);
            Assert.Equal(userId, dnd.UserId);
            // The #~date~# placeholder becomes the end date with the 17:30 time written as 05:30
            // PM, unshifted, followed by the zone name.
            Assert.Equal("Ann is on DND until 12/10/2026 05:30 PM EST.", dnd.MessageContent);
            Assert.True(added.DND);
            Assert.Equal(userId, added.UserId);
            Assert.Equal("Ann was added, DND until 12/10/2026 05:30 PM EST.", added.MessageContent);
        }
    }
}
