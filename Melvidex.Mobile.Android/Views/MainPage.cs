/*
 * A tabbed main page that colours its bar from the theme setting and subscribes to header messages
 * from the message hub. Each message is handled on the main thread, where it is handed to a
 * notifier service if one is available; otherwise a shared notifier instance is prepared.
 */
using System;
using Melvidex.Mobile.Contracts;
using TinyMessenger;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views
{
    public class MainPage : TabbedPage
    {
        private TinyMessageSubscriptionToken _headerMessangerSubsToken;

        public MainPage()
        {
            // Any theme other than "Light" or "Dark" leaves the bar colours at their defaults.
            switch(Settings.Theme)
            {
                case "Light":
                    BarBackgroundColor = Colors.HeaderColorLight;
                    BarTextColor = Colors.HeaderTextLight;
                    break;
                case "Dark":
                    BarBackgroundColor = Colors.HeaderColorDark;
                    BarTextColor = Colors.HeaderTextDark;
                    break;
            }

            // The token is kept in a field for the life of the page.
            _headerMessangerSubsToken = MessageHub.Subscribe<HeaderMessage>(msg => SetHeader(msg));
        }

        public void SetHeader(HeaderMessage msg)
        {
            IService service;
            // The notifier is a UI object, so the lookup and display are marshalled onto the main
            // thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (ServiceProvider.TryGet("UIManager.Notifier", out service) && service != null)
                {
                    UIManager.Notifier notifier = (UIManager.Notifier)service;
                    // The duration goes in as whole milliseconds, so 2.5 seconds becomes 2500.
                    notifier.ShowMessage(msg.Message, msg.MessageType, (int) msg.Time.TotalMilliseconds, msg.GoBackwards);
                }
                else
                {
                    // When no notifier service is found, this branch only clears any notifier
                    // registration in the container and creates the shared instance once; msg is
                    // not shown here.
                    if(ServiceProvider.TinyIoCContainer.IsRegistered<UIManager.Notifier>())
                        ServiceProvider.TinyIoCContainer.Unregister<UIManager.Notifier>();

                    if(ServiceProvider.NotifierInstance == null)
                    {
                        ServiceProvider.TryGet("ConnectionManager", out IService service2);
                        // If the lookup fails or the service is not a ConnectionManager, the `as`
                        // cast passes null to the constructor.
                        ServiceProvider.NotifierInstance = new UIManager.Notifier(service2 as WebRTC.ConnectionManager);
                    }
                }
            });
        }
    }
}
