/*
 * Base for modal pages that passes disposal on to its binding context and then records it in
 * IsDisposed; OnBackgroundingApp is an empty hook that subclasses may override.
 */
using System;
using Xamarin.Forms;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.ViewModels;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public abstract class MelvidexModalContentPage : ContentPage, IDisposable, IMelvidexDisposable
    {
        MelvidexBaseViewModel ViewModel
        {
            get { return BindingContext as MelvidexBaseViewModel; }
        }

        protected MelvidexModalContentPage()
        {
        }

        public bool IsDisposed { get; set; }

        public virtual void Dispose()
        {
            // A BindingContext that does not implement IDisposable yields null here, so only the
            // flag is set.
            var disposable = BindingContext as IDisposable;
            disposable?.Dispose();
            IsDisposed = true;
        }

        public virtual void OnBackgroundingApp()
        {
        }
    }
}
