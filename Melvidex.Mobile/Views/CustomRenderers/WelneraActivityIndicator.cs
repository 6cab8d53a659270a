/*
 * Declares an empty View subtype that adds nothing to what it inherits.
 */
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class WelneraActivityIndicator : View
    {
    }
}
