/*
 * Checks two service rules. An organisation short code is valid only when it has exactly six
 * letters or digits, in either case. HttpClientFactory keeps one client for each of the auth,
 * messaging, handoff and mass-notification services, chosen by the service's path segment in the
 * URL. Any other URL gets a new client on every call. The factory can be disposed before first use
 * and still hands out clients afterwards.
 */
using System;
using System.Linq;
using Melvidex.Mobile.Services;
using Melvidex.Mobile.Services.Http;
using Xunit;

namespace Melvidex.Tests.Mobile
{
    public class ServiceRuleTests
    {
        [Theory]
        [InlineData("ABC123", true)]
        [InlineData("abc123", true)]
        [InlineData("ABC12", false)]
        [InlineData("ABC1234", false)]
        [InlineData("ABC-12", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void OrganisationShortCodeIsSixLettersOrDigits(string code, bool valid)
        {
            // Upper and lower case both pass. Five or seven characters, a hyphen, an empty string
            // and null all fail.
            Assert.Equal(valid, OrgService.VerifyShortCode(code));
        }

        [Fact]
        public void HttpClientFactoryKeepsOneClientPerServiceChosenByUrl()
        {
            var factory = new HttpClientFactory();
            factory.Dispose();
            var timeout = TimeSpan.FromSeconds(30);

            // No request is sent in this test; the URL only decides which client is returned.
            var auth = factory.Create("http://127.0.0.1:5000/auth/", timeout);
            var messaging = factory.Create("http://127.0.0.1:5000/messaging/", timeout);
            var handoff = factory.Create("http://127.0.0.1:5000/handoff/", timeout);
            var massNotification = factory.Create("http://127.0.0.1:5000/massnotification/", timeout);
            var other = factory.Create("http://127.0.0.1:5000/generate_204", timeout);

            // "/auth/token" returns the auth client, so matching uses the service segment, not the
            // whole URL.
            Assert.Same(auth, factory.Create("http://127.0.0.1:5000/auth/token", timeout));
            Assert.Same(messaging, factory.Create("http://127.0.0.1:5000/messaging/", timeout));
            Assert.Same(handoff, factory.Create("http://127.0.0.1:5000/handoff/", timeout));
            Assert.Same(massNotification, factory.Create("http://127.0.0.1:5000/massnotification/", timeout));
            // The four service clients are all different objects.
            Assert.Equal(4, new[] { auth, messaging, handoff, massNotification }.Distinct().Count());
            // A URL outside the four services is never cached, so each call returns a new client.
            Assert.NotSame(other, factory.Create("http://127.0.0.1:5000/generate_204", timeout));
            // A client's BaseAddress is the URL it was first created with.
            Assert.Equal(new Uri("http://127.0.0.1:5000/messaging/"), messaging.BaseAddress);
            factory.Dispose();
        }
    }
}
