/*
 * Loads one alert by AlertId for the detail screen, chooses its header image and marks it read the
 * first time it is opened. AlertId must be set before GetData is awaited. GetData returns false
 * when the alert service returns null.
 */
using System.Threading.Tasks;
using Newtonsoft.Json;
using Melvidex.Mobile.Models.Alerts;
using Melvidex.Mobile.Models.Enum;
using System;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;

namespace Melvidex.Mobile.ViewModels
{
    public class AlertDetailViewModel : MelvidexBaseViewModel
    {
		readonly IAlertService _alertService;
		readonly IMassNotificationAlertService _massNotificationAlertService;
        readonly ILogService _logger;
		readonly ICurrentUser _currentUser;

        public AlertDetailViewModel(IAlertService alertService, IMassNotificationAlertService massNotificationAlertService, ICurrentUser currentUser, ILogService logger)
        {
			Alert = new Alert();
			_alertService = alertService;
			_currentUser = currentUser;
			_massNotificationAlertService = massNotificationAlertService;
            _logger = logger;
        }

        public async Task<bool> GetData()
        {
            IsLoading = true;
			Alert = await _alertService.GetAlert(AlertId);
			// On a null alert, IsLoading is left true and Alert stays null.
			if (Alert == null)
			{
				_logger.LogFatal(string.Format("GetAlert() returns null for AlertId {0}", AlertId), null);
				return false;
			}
			RaisePropertyChanged("Alert");
			// AlertType.Default maps to "default", and any other type uses its lower-cased enum
			// name in the file name.
			AlertImage = string.Format("msg_detail_alert_{0}.png", Alert.AlertType == AlertType.Default ? "default" : Alert.AlertType.ToString().ToLower());
			// A null DateReceived counts as unread. An empty or null mass-notification URL sends
			// the mark-read to the regular alert service; otherwise it goes to the
			// mass-notification service.
			if (Alert.DateReceived == null)
			{
				if (string.IsNullOrEmpty(_currentUser.MassNotificationApiUrl))
				{
					_alertService.MarkAsRead(AlertId);
				}
				else
				{
					_massNotificationAlertService.MarkAsRead(AlertId);
				}
			}
            IsLoading = false;
            return true;
        }

        public Guid AlertId { get; set; }

		public Alert Alert { get; set; }

		string _alertImage = "";
		public string AlertImage
		{
			get
			{
				return _alertImage;
			}
			set
			{
				_alertImage = value;
				RaisePropertyChanged("AlertImage");
			}
		}

        public override void Dispose() { }
    }
}
