/*
 * Declares a ViewCell subclass whose constructor is empty.
 */
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class NonClickableCell : ViewCell
    {
        public NonClickableCell()
        { 
        }
    }
}
