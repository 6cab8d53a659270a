/*
 * Wizard steps in order, with CloseWizard last to signal exit.
 */
namespace Melvidex.Mobile.ViewModels
{
    public enum WizardPageType
    {
        FirstPage,
        TOSPage,
        RolePage,
        TagsPage,
        ContactPage,
        LastPage,
        CloseWizard
    }
}
