using Melvidex.Mobile.Views.CustomRenderers;
using Melvidex.Mobile.Contracts;

namespace Melvidex.Mobile.Pages
{
    public partial class ComposeMessagePage : MelvidexContentPage, IOverrideBackBarButton, IChangeBackBarButtonIcon, ISavePageState<ComposeMessagePage.ComposeMessageSaveData>
    {
    }
}
