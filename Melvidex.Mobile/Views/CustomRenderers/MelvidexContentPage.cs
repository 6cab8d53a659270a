/*
 * Gives content pages a shared base that places temporary overlays on the AbsoluteLayout that each
 * subclass supplies: a toast near the bottom, an in-app message notification that slides down from
 * above the top edge, and a loading view that fills the page. A new toast or notification first
 * removes the one already shown. A one-shot timer then removes it, but only if it is still the
 * current instance; this is checked once in the timer callback and again inside the main-thread
 * action. Dispose tears down any declared subviews and a disposable binding context, then sets
 * IsDisposed, after which both Remove methods do nothing. Empty virtual hooks let subclasses react
 * to iOS keyboard changes and to the app moving to the background.
 */
using System;
using System.Collections.Generic;
using Melvidex.Mobile.Services.Navigation;
using Melvidex.Mobile.ViewModels;
using Xamarin.Forms;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Views.Notifications;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public abstract class MelvidexContentPage : ContentPage, IDisposable, IMelvidexDisposable, IHavePageStackReloadData
    {

        /// <summary>
        /// Null whenever BindingContext is not a MelvidexBaseViewModel.
        /// </summary>
        private ViewModels.MelvidexBaseViewModel ViewModel => BindingContext as MelvidexBaseViewModel;

        public new string Title
        {
            get { return base.Title; }
            // On iOS two spaces are prepended, so setting "Inbox" stores "  Inbox", and the getter
            // returns the padded text.
            set { base.Title = (Device.OS == TargetPlatform.iOS) ? "  " + value : value; }
        }

        public PageStackRestoreData PageStackReloadData { get; private set; }

        /// <summary>
        /// Both are looked up again on every access, and nothing is cached.
        /// </summary>
        private IContainer MelvidexContainer => DependencyService.Get<IContainer>();
        private ILogService Logger => MelvidexContainer.Resolve<ILogService>();

        protected MelvidexContentPage()
        {
            // Uses the runtime type, so a derived page records its own concrete type rather than
            // this base class.
            PageStackReloadData = new PageStackRestoreData(GetType());
        }

        public bool IsDisposed { get; set; }

        /// <summary>
        /// When a subclass returns null, ShowToast, ShowInAppNotification and AddLoadingView add
        /// nothing.
        /// </summary>
        protected abstract AbsoluteLayout RootLayout { get; }

        /// <summary>
        /// Null by default, and Dispose skips subview disposal in that case.
        /// </summary>
        protected virtual List<MelvidexContentView> MelvidexSubviews { get { return null; } }

        /// <summary>
        /// Overriding DisableNotifications to true suppresses every in-app notification; a
        /// non-empty ConversationId suppresses only notifications for that conversation.
        /// </summary>
        protected virtual bool DisableNotifications => false;
        protected virtual Guid ConversationId => Guid.Empty;

        private ToastView _toastView;
        public void ShowToast(INavigationService navigationService, ToastData toastData)
        {
            if (RootLayout != null)
            {
                // Removing first keeps at most one toast in the layout.
                RemoveToast();

                _toastView = new ToastView(navigationService, toastData);
                AbsoluteLayout.SetLayoutFlags(_toastView, AbsoluteLayoutFlags.WidthProportional);
                // The Y position is computed once from the layout's current Height, minus the
                // toast's bottom margin, its outer height and a further 50; the width is
                // proportional at 1, meaning full width, and the height is auto-sized.
                AbsoluteLayout.SetLayoutBounds(_toastView, new Rectangle(0, RootLayout.Height - _toastView.BottomOuterMargin - ToastView.OuterToastHeight - 50, 1, AbsoluteLayout.AutoSize));

                RootLayout.Children.Add(_toastView);

                // The captured reference lets the timer tell whether a newer toast has replaced
                // this one in the meantime.
                var localToastView = _toastView;
                // Fires once after 6 seconds; returning false stops the timer from repeating.
                Device.StartTimer(TimeSpan.FromMilliseconds(6000), delegate
                {
                    if (localToastView == _toastView) // same toast instance still
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Checked again because another toast may be shown between the timer
                            // check and the moment this queued action runs.
                            if (localToastView == _toastView) // same toast instance still
                            {
                                RemoveToast();
                            }
                        });
                    }

                    return false;
                });
            }
        }

        public void RemoveToast()
        {
            // After Dispose this does nothing, so a pending timer cannot touch the disposed page's
            // layout.
            if (!IsDisposed && RootLayout != null && _toastView != null)
            {
                RootLayout.Children.Remove(_toastView);
                _toastView = null;
            }
        }

        private InAppNotificationView _inAppNotificationView;
        public void ShowInAppNotification(INavigationService navigationService, MessageSummary summary, string tone)
        {
            if (DisableNotifications)
            {
                return;
            }

            // Skips notifications for the conversation this page is already showing.
            if (ConversationId != Guid.Empty && summary.ConversationId == ConversationId)
            {
                return;
            }

            if (RootLayout != null)
            {
                RemoveNotification();

                _inAppNotificationView = new InAppNotificationView(navigationService, Logger, summary, tone);
                AbsoluteLayout.SetLayoutFlags(_inAppNotificationView, AbsoluteLayoutFlags.WidthProportional);
                // Starts one full notification height above the top edge, so it is hidden until
                // the animation below runs.
                AbsoluteLayout.SetLayoutBounds(_inAppNotificationView, new Rectangle(0, -InAppNotificationView.NotificationHeight, 1, InAppNotificationView.NotificationHeight));

                RootLayout.Children.Add(_inAppNotificationView);

                // Slides the view down to y 0 over 250 ms, sized to the page's Width at this
                // moment.
                _inAppNotificationView.LayoutTo(new Rectangle(0, 0, Width, InAppNotificationView.NotificationHeight), 250, Easing.Linear);
                _inAppNotificationView.PlayTone();

                var localInAppNotification = _inAppNotificationView;
                // Fires once after 13 seconds, using the same replace-or-remove check as the
                // toast.
                Device.StartTimer(TimeSpan.FromMilliseconds(13000), delegate
                {
                    if (localInAppNotification == _inAppNotificationView) // same notification instance still
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (localInAppNotification == _inAppNotificationView) // same notification instance still
                            {
                                RemoveNotification();
                            }
                        });
                    }

                    return false;
                });
            }
        }

        public void RemoveNotification()
        {
            if (!IsDisposed && RootLayout != null && _inAppNotificationView != null)
            {
                RootLayout.Children.Remove(_inAppNotificationView);
                _inAppNotificationView = null;
            }
        }

        private LoadingSwirlyView _loadingSwirlyView;
        protected void AddLoadingView()
        {
            // Later calls do nothing while a loading view is already set.
            if (RootLayout != null && _loadingSwirlyView == null)
            {
                _loadingSwirlyView = new LoadingSwirlyView();
                AbsoluteLayout.SetLayoutFlags(_loadingSwirlyView, AbsoluteLayoutFlags.SizeProportional);
                // Proportional bounds of 0, 0, 1, 1 make the view cover the entire root layout.
                AbsoluteLayout.SetLayoutBounds(_loadingSwirlyView, new Rectangle(0, 0, 1, 1));
                _loadingSwirlyView.IsClippedToBounds = true;
                RootLayout.Children.Add(_loadingSwirlyView);
            }
        }

        /// <summary>
        /// Order: subviews first, then the binding context, and IsDisposed last; once the flag is
        /// set, the timer-driven removals stop.
        /// </summary>
        public virtual void Dispose()
        {
            if (MelvidexSubviews != null)
            {
                foreach (var subview in MelvidexSubviews)
                {
                    subview.Dispose();
                }
            }

            var disposableBinding = BindingContext as IDisposable;
            disposableBinding?.Dispose();

            IsDisposed = true;
        }

        /// <summary>
        /// Empty by default; subclasses override this to respond to the iOS keyboard.
        /// </summary>
        public virtual void OnKeyboardAppeared_iOS(KeyboardEventArgs args)
        {
        }

        public virtual void OnKeyboardChangedFrame_iOS(KeyboardEventArgs args)
        {
        }

        public virtual void OnKeyboardDisappeared_iOS()
        {
        }

        public virtual void OnBackgroundingApp()
        {
        }
    }

    /// <summary>
    /// Carries the keyboard height as an integer.
    /// </summary>
    public class KeyboardEventArgs
    {
        public int Height { get; set; }

        public KeyboardEventArgs(int height)
        {
            Height = height;
        }
    }
}
