/*
 * Walks up a Xamarin.Forms element's ParentView chain to find the nearest enclosing Page, and
 * returns null when no ancestor is a Page.
 */
using Xamarin.Forms;

namespace Melvidex.Mobile.Extensions
{
    public static class VisualElementExtensions
    {
        public static Page GetAncestorPage(this VisualElement visualElement)
        {
            // The search starts at the parent, so an element that is itself a Page is never
            // returned.
            VisualElement parentView = visualElement.ParentView;

            while (parentView != null && !(parentView is Page))
            {
                parentView = parentView.ParentView;
            }

            return parentView as Page;
        }
    }
}
