/*
 * Fetches one alert from the messaging API and turns it into either a full alert model or a
 * push-notification summary, and marks an alert as read. Both read paths share one private GET on
 * "api/alert/{id}" and return null when the result carries no data. Every request goes through the
 * base class, which passes the current user along.
 */
using WelneRa.Api.Contract.Models;

using Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Contracts.Http;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Alerts;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.Patient;

using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Melvidex.Mobile.Services.Api
{
    public class AlertService : ApiServiceBase, IAlertService
    {
        public AlertService(IMessagingApiHttpClient messagingApiHttpClient, ICurrentUser currentUser) : base(messagingApiHttpClient, currentUser)
        {
        }

        public async Task<Alert> GetAlert(Guid alertId)
        {
            // A failed or empty response leaves Data null, so callers get null instead of an
            // exception or a partly mapped alert.
            ApiResult<AlertReadModelDto> alertReadModel = await GetAlertFromApi(alertId);
            if (alertReadModel.Data != null)
                return AlertProfile.Map(alertReadModel.Data);
            else
                return null;
        }


        /// <summary>
        /// Shared by GetAlert and GetAlertSummaryForPushNotification, so both map the same read
        /// model from the same endpoint.
        /// </summary>
        private async Task<ApiResult<AlertReadModelDto>> GetAlertFromApi(Guid alertId)
        {
            return await Get<AlertReadModelDto>($"api/alert/{alertId}");
        }

        public async Task<AlertMessageSummary> GetAlertSummaryForPushNotification(Guid alertId)
        {
            ApiResult<AlertReadModelDto> alertReadModel = await GetAlertFromApi(alertId); ;

            if (alertReadModel.Data != null)
                return ConversationSummaryProfile.MapAlert(alertReadModel.Data);
            else
                return null;
        }

        /// <summary>
        /// Wraps the alert id in a read-receipt payload, serializes it with camelCase names and
        /// PUTs it. The API result is returned without being inspected.
        /// </summary>
        public async Task<ApiResult> MarkAsRead(Guid alertId)
        {
            MarkMessageAsReadMultipleRecipients payload = new MarkMessageAsReadMultipleRecipients(alertId);

            var serializedPayload = Serialize(payload);
            return await Put("api/receipt/web", serializedPayload);
        }
    }
}
