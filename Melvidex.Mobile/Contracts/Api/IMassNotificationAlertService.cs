/*
 * Declares one asynchronous call that marks an alert, identified by Guid, as read.
 */
using System;
using System.Threading.Tasks;
using Melvidex.Mobile.Models;

namespace Melvidex.Mobile.Contracts.Api
{
	public interface IMassNotificationAlertService
	{ 
		Task<ApiResult> MarkAsRead(Guid alertId);
	}
}
