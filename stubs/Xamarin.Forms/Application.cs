// Stands in for Xamarin.Forms (Application, Device and its main-thread dispatcher, DependencyService, Command, OnPlatform, platform configuration).
// A small working replacement; it draws nothing.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	public class Application : Element, IElementConfiguration<Application>
	{
		static Application current;
		Page mainPage;
		ResourceDictionary resources;
		readonly Dictionary<Type, object> platformConfigs = new Dictionary<Type, object>();
		internal readonly List<Page> ModalStack = new List<Page>();

		public Application()
		{
			current = this;
			NameScope = new NameScope();
		}

		public static Application Current { get => current; set => current = value; }

		public ResourceDictionary Resources { get => resources ?? (resources = new ResourceDictionary()); set => resources = value; }
		internal ResourceDictionary ResourcesIfAny => resources;

		public Page MainPage
		{
			get => mainPage;
			set
			{
				if (mainPage == value)
					return;
				OnPropertyChanging();
				foreach (var modal in ModalStack)
					modal.SendDisappearing();
				ModalStack.Clear();
				if (mainPage != null)
				{
					mainPage.SendDisappearing();
					RemoveOwned(mainPage);
				}
				mainPage = value;
				if (value != null)
				{
					AddOwned(value);
					value.SendAppearing();
				}
				OnPropertyChanged();
			}
		}

		public event EventHandler<ModalPushedEventArgs> ModalPushed;
		public event EventHandler<ModalPoppedEventArgs> ModalPopped;

		internal void RaiseModalPushed(Page page) => ModalPushed?.Invoke(this, new ModalPushedEventArgs(page));
		internal void RaiseModalPopped(Page page) => ModalPopped?.Invoke(this, new ModalPoppedEventArgs(page));

		protected virtual void OnStart() { }
		protected virtual void OnSleep() { }
		protected virtual void OnResume() { }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SendStart() => OnStart();
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SendSleep() => OnSleep();
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SendResume() => OnResume();

		public IPlatformElementConfiguration<T, Application> On<T>() where T : IConfigPlatform
		{
			if (!platformConfigs.TryGetValue(typeof(T), out var c))
				platformConfigs[typeof(T)] = c = new PlatformConfigurationRegistry<T, Application>(this);
			return (IPlatformElementConfiguration<T, Application>)c;
		}
	}

	public class ModalPushedEventArgs : EventArgs
	{
		public ModalPushedEventArgs(Page modal) { Modal = modal; }
		public Page Modal { get; }
	}

	public class ModalPoppedEventArgs : EventArgs
	{
		public ModalPoppedEventArgs(Page modal) { Modal = modal; }
		public Page Modal { get; }
	}

	public static class Device
	{
		public const string iOS = "iOS";
		public const string Android = "Android";

		static readonly List<string> flags = new List<string>();

		public static TargetPlatform OS => TargetPlatform.Android;
		public static string RuntimePlatform => Android;
		public static TargetIdiom Idiom { get; set; } = TargetIdiom.Phone;
		public static void SetFlags(IReadOnlyList<string> flagNames) => flags.AddRange(flagNames);

		public static T OnPlatform<T>(T iOS, T Android, T WinPhone) => Android;

		public static void OnPlatform(Action iOS = null, Action Android = null, Action WinPhone = null, Action Default = null)
		{
			(Android ?? Default)?.Invoke();
		}

		/// <summary>
		/// While no main thread is attached, MainThread.Post runs the action at once and
		/// synchronously on the caller's thread; the real BeginInvokeOnMainThread always queues the
		/// action to the UI thread and returns before it runs.
		/// </summary>
		public static void BeginInvokeOnMainThread(Action action) => MainThread.Post(action);

		public static Task InvokeOnMainThreadAsync(Action action)
		{
			var tcs = new TaskCompletionSource<object>();
			MainThread.RunOrPost(() => {
				try { action(); tcs.SetResult(null); }
				catch (Exception ex) { tcs.SetException(ex); }
			});
			return tcs.Task;
		}

		internal static void RunOrPost(Action action) => MainThread.RunOrPost(action);

		public static void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			Timer timer = null;
			timer = new Timer(_ => MainThread.Post(() => {
				if (callback())
					timer.Change(interval, Timeout.InfiniteTimeSpan);
				else
					timer.Dispose();
			}), null, interval, Timeout.InfiniteTimeSpan);
		}

		/// <summary>
		/// The URI is only written to the console here; the real Device.OpenUri hands it to
		/// Android, which opens it in a suitable app such as the browser.
		/// </summary>
		public static void OpenUri(Uri uri) => Console.WriteLine("Device.OpenUri: " + uri);
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class DependencyAttribute : Attribute
	{
		public DependencyAttribute(Type implementorType) { Implementor = implementorType; }
		internal Type Implementor { get; }
	}

	public enum DependencyFetchTarget { GlobalInstance, NewInstance }

	public static class DependencyService
	{
		static readonly object gate = new object();
		static readonly List<Type> implementors = new List<Type>();
		static readonly Dictionary<Type, Type> explicitTypes = new Dictionary<Type, Type>();
		static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();
		static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();

		public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
		{
			lock (gate)
			{
				var impl = Find(typeof(T));
				if (impl == null)
				{
					Scan();
					impl = Find(typeof(T));
				}
				if (impl == null)
					return null;
				if (fetchTarget == DependencyFetchTarget.NewInstance)
					return (T)Activator.CreateInstance(impl, true);
				if (!instances.TryGetValue(impl, out var instance))
					instances[impl] = instance = Activator.CreateInstance(impl, true);
				return (T)instance;
			}
		}

		public static void Register<T>() where T : class => Register<T, T>();

		public static void Register<T, TImpl>() where T : class where TImpl : class, T
		{
			lock (gate)
				explicitTypes[typeof(T)] = typeof(TImpl);
		}

		static Type Find(Type wanted)
		{
			if (explicitTypes.TryGetValue(wanted, out var t))
				return t;
			return implementors.FirstOrDefault(wanted.IsAssignableFrom);
		}

		static void Scan()
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (!scanned.Add(asm) || asm.IsDynamic)
					continue;
				foreach (var a in asm.GetCustomAttributes<DependencyAttribute>())
					if (!implementors.Contains(a.Implementor))
						implementors.Add(a.Implementor);
			}
		}
	}

	public sealed class Command : ICommand
	{
		readonly Action<object> execute;

		public Command(Action<object> execute) { this.execute = execute ?? throw new ArgumentNullException(nameof(execute)); }
		public Command(Action execute) : this(o => execute()) { if (execute == null) throw new ArgumentNullException(nameof(execute)); }

		public event EventHandler CanExecuteChanged;
		/// <summary>
		/// Every command here can always execute and never raises CanExecuteChanged; the real
		/// Command also takes a canExecute function and raises CanExecuteChanged when
		/// ChangeCanExecute is called.
		/// </summary>
		public bool CanExecute(object parameter) => true;
		public void Execute(object parameter) => execute(parameter);
	}

	public class OnPlatform<T>
	{
		public T iOS { get; set; }
		public T Android { get; set; }
		public T WinPhone { get; set; }

		public static implicit operator T(OnPlatform<T> onPlatform) => onPlatform.Android;
	}

	public interface IConfigPlatform { }
	public interface IElementConfiguration<out TElement> where TElement : Element { }
	public interface IPlatformElementConfiguration<out TPlatform, out TElement> : IConfigPlatform where TPlatform : IConfigPlatform where TElement : Element
	{
		TElement Element { get; }
	}

	class PlatformConfigurationRegistry<TPlatform, TElement> : IPlatformElementConfiguration<TPlatform, TElement> where TPlatform : IConfigPlatform where TElement : Element
	{
		public PlatformConfigurationRegistry(TElement element) { Element = element; }
		public TElement Element { get; }
	}
}

namespace Xamarin.Forms.Internals
{
	// The main-thread dispatcher. The host marks its main thread with Attach() and pumps it with RunPending()/WaitAndRunPending();
	// Detach() lets it go. While no thread is attached, posted work runs at once on the caller's thread.
	public static class MainThread
	{
		static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		static Thread main;

		public static bool IsMainThread => main == null || Thread.CurrentThread == main;

		public static void Attach()
		{
			main = Thread.CurrentThread;
			SynchronizationContext.SetSynchronizationContext(new MainThreadSynchronizationContext());
		}

		public static void Detach()
		{
			main = null;
			SynchronizationContext.SetSynchronizationContext(null);
		}

		public static void Post(Action action)
		{
			if (main == null)
				action();
			else
				queue.Add(action);
		}

		internal static void RunOrPost(Action action)
		{
			if (IsMainThread)
				action();
			else
				queue.Add(action);
		}

		public static int RunPending()
		{
			int n = 0;
			for (int count = queue.Count; n < count && queue.TryTake(out var action); n++)
				action();
			return n;
		}

		public static int WaitAndRunPending(TimeSpan timeout)
		{
			if (!queue.TryTake(out var first, timeout))
				return 0;
			first();
			return 1 + RunPending();
		}

		sealed class MainThreadSynchronizationContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

			public override void Send(SendOrPostCallback d, object state)
			{
				if (IsMainThread)
					d(state);
				else
				{
					using (var done = new ManualResetEventSlim())
					{
						queue.Add(() => { try { d(state); } finally { done.Set(); } });
						done.Wait();
					}
				}
			}

			public override SynchronizationContext CreateCopy() => this;
		}
	}
}

namespace Xamarin.Forms.PlatformConfiguration
{
	public sealed class Android : IConfigPlatform { }
	public sealed class iOS : IConfigPlatform { }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
	using FormsElement = Xamarin.Forms.Application;

	public enum WindowSoftInputModeAdjust { Pan, Resize, Unspecified }

	public static class Application
	{
		public static readonly BindableProperty WindowSoftInputModeAdjustProperty =
			BindableProperty.Create("WindowSoftInputModeAdjust", typeof(WindowSoftInputModeAdjust), typeof(FormsElement), WindowSoftInputModeAdjust.Pan);

		public static WindowSoftInputModeAdjust GetWindowSoftInputModeAdjust(this IPlatformElementConfiguration<Android, FormsElement> config) =>
			(WindowSoftInputModeAdjust)config.Element.GetValue(WindowSoftInputModeAdjustProperty);

		public static IPlatformElementConfiguration<Android, FormsElement> UseWindowSoftInputModeAdjust(this IPlatformElementConfiguration<Android, FormsElement> config, WindowSoftInputModeAdjust value)
		{
			// The mode is only stored on the application here and nothing reads it to change the
			// window; in Forms, the Android activity applies this value to its window's soft input
			// mode.
			config.Element.SetValue(WindowSoftInputModeAdjustProperty, value);
			return config;
		}
	}
}
