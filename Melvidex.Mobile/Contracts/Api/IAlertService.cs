/*
 * Declares three asynchronous calls for one alert, identified by its Guid: fetching the alert,
 * fetching its push-notification summary, and marking it read.
 */
using System;
using System.Threading.Tasks;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Alerts;
using Melvidex.Mobile.Models.Messages;

namespace Melvidex.Mobile.Contracts.Api
{
	public interface IAlertService
	{ 
		Task<Alert> GetAlert(Guid alertId); 
		Task<AlertMessageSummary> GetAlertSummaryForPushNotification(Guid alertId);

		Task<ApiResult> MarkAsRead(Guid alertId);
	}
}
