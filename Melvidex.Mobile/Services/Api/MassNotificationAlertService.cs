/*
 * Marks a mass-notification alert as read. The alert id is wrapped in a read command, serialized
 * by the base class and sent by PUT to the mobile receipt endpoint, and the untyped ApiResult
 * comes back to the caller.
 */
using System;
using System.Threading.Tasks;
using WelneRa.Api.Contract.Commands;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Contracts.Http;
using Melvidex.Mobile.Models;

namespace Melvidex.Mobile.Services.Api
{
    public class MassNotificationAlertService : ApiServiceBase, IMassNotificationAlertService
    {
        public MassNotificationAlertService(IMassNotificationApiHttpClient massNotificationApiHttpClient, ICurrentUser currentUser) : base(massNotificationApiHttpClient, currentUser)
        {
        }

        public async Task<ApiResult> MarkAsRead(Guid alertId)
        {
            var command = new MarkMassNotificationAlertAsReadCommandDto<Guid>(alertId);
            // The PUT body is the serialized command string, not the command object.
            var commandString = Serialize(command);
            return await Put("api/receipt/mobile", commandString);
        }
    }
}
