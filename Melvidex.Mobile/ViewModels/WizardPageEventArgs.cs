/*
 * Event data that carries a wizard page type, fixed when the arguments are created.
 */
using System;

namespace Melvidex.Mobile.ViewModels
{
    public class WizardPageEventArgs : EventArgs
    {
        public WizardPageType WizardPageType { get; private set; }

        public WizardPageEventArgs(WizardPageType wizardPageType)
        {
            WizardPageType = wizardPageType;
        }
    }
}
