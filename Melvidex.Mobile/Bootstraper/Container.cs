using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Autofac.Features.ResolveAnything;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Contracts.Http;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Services;
using Melvidex.Mobile.Services.Api;
using Melvidex.Mobile.Services.Http;
using Melvidex.Mobile.Services.SignalR;
using Xamarin.Forms;

namespace Melvidex.Mobile.Bootstraper
{
	/// <summary>
	/// The app's IoC container (Autofac). Configure registers the shared services, then the platform's own; the container
	/// is then reached everywhere through DependencyService.Get&lt;IContainer&gt;(). Any page or view model is built on
	/// demand, its constructor arguments given by name where the caller passes them.
	/// </summary>
	public class Container : Melvidex.Mobile.Contracts.IContainer
	{
		static Autofac.IContainer _container;

		public static void Configure(Action<Registrar> configure, Action<string> log)
		{
			log?.Invoke("Container.Configure: shared registrations");
			var builder = new ContainerBuilder();
			RegisterShared(builder);

			log?.Invoke("Container.Configure: platform registrations");
			configure?.Invoke(new Registrar(builder));

			builder.RegisterSource(new AnyConcreteTypeNotAlreadyRegisteredSource());
			_container = builder.Build();
			DependencyService.Register<Melvidex.Mobile.Contracts.IContainer, Container>();

			// Loads the user's profile, permissions and settings whenever a user is initialized, so it must exist from the start.
			_container.Resolve<ICurrentUserManager>();
			log?.Invoke("Container.Configure: done");
		}

		static void RegisterShared(ContainerBuilder builder)
		{
			// Services that hold state: one for the whole app.
			builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();
			builder.RegisterType<CurrentUser>().As<ICurrentUser>().SingleInstance();
			builder.RegisterType<CurrentUserManager>().As<ICurrentUserManager>().SingleInstance();
			builder.RegisterType<SignalRHub>().As<IConversationHub>().As<IWebRTCHub>().As<IHubStatus>().SingleInstance();
			builder.RegisterType<MelvidexEventHandler>().As<IEventPublisher>().As<IEventSubscriber>().SingleInstance();
			builder.RegisterType<UrlService>().As<IUrlService>().SingleInstance();
			builder.RegisterType<OrgService>().As<IOrgService>().SingleInstance();
			builder.RegisterType<StorageService>().As<IStorageService>().SingleInstance();
			builder.RegisterType<SecureDataProvider>().As<ISecureDataProviderReader>().As<ISecureDataProviderWriter>().SingleInstance();
			builder.RegisterType<PatientManager>().As<IPatientManager>().SingleInstance();
			builder.RegisterType<AvatarCacheService>().As<IAvatarCache>().SingleInstance();
			builder.RegisterType<HttpClientFactory>().As<IHttpClientFactory>().SingleInstance();
			builder.RegisterType<WebRTCService>().As<IWebRTCService>().SingleInstance();
			builder.RegisterType<AudioService>().As<IAudioService>().SingleInstance();
			builder.RegisterType<DialogService>().As<IDialogService>().SingleInstance();
			builder.RegisterType<DeviceInfoProvider>().As<IDeviceInfoProvider>().SingleInstance();
			builder.RegisterGeneric(typeof(Repository<>)).As(typeof(IRepository<>));

			// The HTTP client of each server (it keeps the server's URL, set by CurrentUser) and the API services over them.
			builder.RegisterType<AuthenticationApiHttpClient>().As<IAuthenticationApiHttpClient>().SingleInstance();
			builder.RegisterType<MessagingApiHttpClient>().As<IMessagingApiHttpClient>().SingleInstance();
			builder.RegisterType<HandoffApiHttpClient>().As<IHandoffApiHttpClient>().SingleInstance();
			builder.RegisterType<MassNotificationApiHttpClient>().As<IMassNotificationApiHttpClient>().SingleInstance();
			builder.RegisterType<LicenseApiHttpClient>().As<ILicenseApiHttpClient>().SingleInstance();
			builder.RegisterType<AlertService>().As<IAlertService>();
			builder.RegisterType<ArchiveService>().As<IArchiveService>();
			builder.RegisterType<AuthenticationService>().As<IAuthenticationService>();
			builder.RegisterType<ConversationService>().As<IConversationService>();
			builder.RegisterType<CustomerService>().As<ICustomerService>();
			builder.RegisterType<MassNotificationAlertService>().As<IMassNotificationAlertService>();
			builder.RegisterType<PatientCensusHandoffService>().As<IPatientCensusHandoffService>();
			builder.RegisterType<PatientCensusService>().As<IPatientCensusService>();
			builder.RegisterType<PatientService>().As<IPatientService>();
			builder.RegisterType<SubTeamService>().As<ISubTeamService>();
			builder.RegisterType<UserDirectoryService>().As<IUserDirectoryService>();
			builder.RegisterType<UserService>().As<IUserService>();
			builder.RegisterType<WizardService>().As<IWizardService>();
		}

		public T Resolve<T>() where T : class
		{
			return _container.Resolve<T>();
		}

		public T Resolve<T>(List<Tuple<string, object>> parameterNameParameters) where T : class
		{
			return _container.Resolve<T>(parameterNameParameters.Select(p => new NamedParameter(p.Item1, p.Item2)));
		}

		public bool TryResolve<T>(out T result) where T : class
		{
			return _container.TryResolve(out result);
		}

		/// <summary>
		/// What the platform registers its services with: an implementation type (one for the whole app) or an instance.
		/// </summary>
		public class Registrar
		{
			readonly ContainerBuilder _builder;

			internal Registrar(ContainerBuilder builder)
			{
				_builder = builder;
			}

			public void Register<TInterface, TImplementation>() where TImplementation : TInterface
			{
				_builder.RegisterType<TImplementation>().As<TInterface>().SingleInstance();
			}

			public void Register<TInterface>(TInterface instance) where TInterface : class
			{
				_builder.RegisterInstance(instance).As<TInterface>();
			}
		}
	}
}
