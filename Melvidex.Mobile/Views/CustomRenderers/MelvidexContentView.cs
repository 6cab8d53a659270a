/*
 * A ContentView base that can place one loading overlay over a layout supplied by a subclass.
 * Disposing it also disposes its BindingContext when that context is IDisposable, then sets
 * IsDisposed.
 */
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.ViewModels;
using System;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class MelvidexContentView : ContentView, IDisposable, IMelvidexDisposable
    {
        /// <summary>
        /// This is null whenever BindingContext is not a MelvidexBaseViewModel.
        /// </summary>
        private ViewModels.MelvidexBaseViewModel ViewModel => BindingContext as MelvidexBaseViewModel;

        /// <summary>
        /// A subclass overrides this to return its layout; while it returns null, AddLoadingView
        /// does nothing.
        /// </summary>
        protected virtual AbsoluteLayout RootLayout { get { return null; } }

        LoadingSwirlyView _loadingSwirlyView;
        /// <summary>
        /// At most one overlay is ever added. It sits at (0,0) with proportional size (1,1), so it
        /// fills RootLayout. Because it is added last, it is drawn above the existing children.
        /// </summary>
        protected void AddLoadingView()
        {
            if (RootLayout != null && _loadingSwirlyView == null)
            {
                _loadingSwirlyView = new LoadingSwirlyView();
                AbsoluteLayout.SetLayoutFlags(_loadingSwirlyView, AbsoluteLayoutFlags.SizeProportional);
                AbsoluteLayout.SetLayoutBounds(_loadingSwirlyView, new Rectangle(0, 0, 1, 1));
                _loadingSwirlyView.IsClippedToBounds = true;
                RootLayout.Children.Add(_loadingSwirlyView);
            }
        }

        public bool IsDisposed { get; set; }

        /// <summary>
        /// Each call disposes the BindingContext again, because IsDisposed is only set here and
        /// never checked.
        /// </summary>
        public virtual void Dispose()
        {
            var disposableBinding = this.BindingContext as IDisposable;
            if (disposableBinding != null)
                disposableBinding.Dispose();

            IsDisposed = true;
        }
    }
}
