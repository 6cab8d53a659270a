/*
 * Checks the organization code the user entered, looks it up through the customer service, and on
 * success registers the returned organization with the org service. The view binds OrgCode and
 * CanConnect, and each raises a change notification when set. It then calls Connect, whose boolean
 * result tells the caller whether the organization was added. Each failure path shows an error
 * dialog and returns false before anything is stored.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Org;
using Melvidex.Mobile.Services;
using Xamarin.Forms;

namespace Melvidex.Mobile.ViewModels
{
    public class OrgViewModel : MelvidexBaseViewModel
    {
        private readonly ILogService _logger;
        private readonly IEventPublisher _eventPublisher;
        private readonly IDialogService _dialogService;
        private readonly ICustomerService _customerService;
        private readonly IOrgService _orgService;

        private bool _canConnect;
        private string _orgCode = "";

        public OrgViewModel(
            ILogService logger,
            IEventPublisher eventPublisher,
            ICustomerService customerService,
            IOrgService orgService,
            IDialogService dialogService)
        {
            _eventPublisher = eventPublisher;
            _logger = logger;
            _dialogService = dialogService;
            _customerService = customerService;
            _orgService = orgService;
        }

        public string OrgCode
        {
            get { return _orgCode; }
            set
            {
                _orgCode = value;
                RaisePropertyChanged(nameof(OrgCode));
            }
        }

        public Thickness HeaderImagePadding
        {
            get
            {
                // Normal screens get 45 units above and 20 below the header image, while small
                // screens get 30 and 10.
                return !App.IsSmallScreen ? new Thickness(0,45,0,20): new Thickness(0, 30, 0, 10);
            }
        }
        public bool CanConnect
        {
            get
            {
                return _canConnect;
            }
            set
            {
                _canConnect = value;
                RaisePropertyChanged(nameof(CanConnect));
            }
        }

        public async Task<bool> Connect()
        {
            //Check if shortcode has a valid format
            if (!OrgService.VerifyShortCode(OrgCode))
            {
                _dialogService.ShowMessage("Error", "Your organization code must be 6-digits and alphanumeric. Please verify the code and try again.");
                return false;
            }

            //Check if a Customer exists with the canonical key
            var result = await _customerService.GetCustomerInfo(OrgCode);
            // A failed lookup with status 404 means the code is unknown. This check must come
            // before the general failure check below, or an unknown code would be reported as a
            // server problem.
            if (!result.Result && result.StatusCode == HttpStatusCode.NotFound)
            {
                _dialogService.ShowMessage("Error", "That organization code could not be found. Please verify the code and try again.");
                return false;
            }

            // Any other failed status, or a success with no organization data, is reported as the
            // licensing server being unreachable.
            if (!result.Result || result.Data == null)
            {
                _dialogService.ShowMessage("Error", "Cannot contact MELVIDEX licensing server. Please contact your organization's support.");
                return false;
            }

            // Reached only when the format check passed and the lookup returned data.
            _orgService.AddOrg(result.Data);

            return true;
        }

        public override void Dispose()
        {
        }
    }
}
