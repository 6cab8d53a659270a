/*
 * Base class for the app's view models. It adds loading-overlay state on top of BaseViewModel: a
 * flag, its text and its padding. Every setter raises a change notification named after its
 * property, and each subclass must implement Dispose.
 */
using System;
using Xamarin.Forms;

namespace Melvidex.Mobile.ViewModels
{
    public abstract class MelvidexBaseViewModel : BaseViewModel, IDisposable
    {
        private bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged("IsLoading");
                // Ending a load clears the text so a later load does not show the old message;
                // that clear raises its own LoadingText notification after IsLoading's.
                if (!_isLoading)
                {
                    LoadingText = "";
                }
            }
        }

        private string _loadingText;
        public string LoadingText
        {
            get { return _loadingText; }
            set
            {
                _loadingText = value;
                RaisePropertyChanged("LoadingText");
            }
        }

        private Thickness _loadingPadding;
        public Thickness LoadingPadding
        {
            get { return _loadingPadding; }
            set
            {
                _loadingPadding = value;
                RaisePropertyChanged("LoadingPadding");
            }
        }
        public abstract void Dispose();
    }
}
