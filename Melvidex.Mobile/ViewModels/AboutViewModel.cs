/*
 * Shows the current user's software version and the authentication API address. The constructor
 * reads the version once, and the setter stores it with a "Version: " prefix.
 */
using Melvidex.Mobile.Contracts;
using System;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Contracts.Api;

namespace Melvidex.Mobile.ViewModels
{
	public class AboutViewModel : MelvidexBaseViewModel
	{
		readonly ICurrentUser _currentUser;
		readonly IUrlService _urlService;
		string _version;
		public AboutViewModel(ICurrentUser currentUser, IUrlService urlService)
		{
			_urlService = urlService;
			_currentUser = currentUser;
			Version = _currentUser.SoftwareVersion.ToString();
		}

		public override void Dispose()
		{
		}

		public string Version
		{
			get { return _version; }
			set {
				// The prefix is added on every set, so writing the getter's result back would give
				// "Version: Version: 1.2".
				_version = string.Format("Version: {0}", value);
				RaisePropertyChanged ("Version");
			}
		}

		public string Host {
			get { return _urlService.AuthenticationApiUrl; }
		}
	}
}
