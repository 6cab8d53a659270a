/*
 * A BaseEntry whose normal border colour is replaced by the login default after the base
 * constructor has run.
 */
using Melvidex.Mobile.Resources;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class LoginEntry : BaseEntry
    {
        public LoginEntry()
        {
            BorderColor = ColorResources.DefaultLoginBorderColor;
        }
    }
}
