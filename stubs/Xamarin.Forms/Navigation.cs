// Stands in for Xamarin.Forms (pages, NavigationPage and its stack, the modal stack, INavigation, alerts).
// A small working replacement: the stacks are real; pages appear and disappear as they are shown and hidden; nothing is drawn.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
	public interface INavigation
	{
		IReadOnlyList<Page> NavigationStack { get; }
		IReadOnlyList<Page> ModalStack { get; }
		void InsertPageBefore(Page page, Page before);
		void RemovePage(Page page);
		Task<Page> PopAsync();
		Task<Page> PopAsync(bool animated);
		Task<Page> PopModalAsync();
		Task<Page> PopModalAsync(bool animated);
		Task PopToRootAsync();
		Task PopToRootAsync(bool animated);
		Task PushAsync(Page page);
		Task PushAsync(Page page, bool animated);
		Task PushModalAsync(Page page);
		Task PushModalAsync(Page page, bool animated);
	}

	public class NavigationEventArgs : EventArgs
	{
		public NavigationEventArgs(Page page) { Page = page; }
		public Page Page { get; }
	}

	public class Page : VisualElement
	{
		public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(Page), null);
		public static readonly BindableProperty IconProperty = BindableProperty.Create("Icon", typeof(FileImageSource), typeof(Page), null);
		public static readonly BindableProperty PaddingProperty = BindableProperty.Create("Padding", typeof(Thickness), typeof(Page), default(Thickness));

		bool hasAppeared;

		public Page()
		{
			ToolbarItems = OwnedCollection<ToolbarItem>();
		}

		public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
		public FileImageSource Icon { get => (FileImageSource)GetValue(IconProperty); set => SetValue(IconProperty, value); }
		public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
		public IList<ToolbarItem> ToolbarItems { get; }

		public event EventHandler Appearing;
		public event EventHandler Disappearing;

		protected virtual void OnAppearing() { }
		protected virtual void OnDisappearing() { }
		/// <summary>
		/// This always returns false here. In Forms, a page whose parent is the Application and
		/// that is not its MainPage pops itself off the modal stack and returns true.
		/// </summary>
		protected virtual bool OnBackButtonPressed() => false;

		internal virtual Page VisiblePage => this;

		public void ForceLayout() => UpdateChildrenLayout();

		// As in Forms, children are laid out once the page has a size (the platform gives the shown page the screen's).
		protected void UpdateChildrenLayout()
		{
			if (Width > 0 && Height > 0)
				LayoutChildren(X, Y, Width, Height);
		}

		protected virtual void LayoutChildren(double x, double y, double width, double height)
		{
			foreach (var child in LogicalChildren.OfType<VisualElement>())
				if (!(child is Page))
					child.Layout(new Rectangle(x + Padding.Left, y + Padding.Top, Math.Max(0, width - Padding.HorizontalThickness), Math.Max(0, height - Padding.VerticalThickness)));
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			UpdateChildrenLayout();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SendAppearing()
		{
			if (hasAppeared)
				return;
			hasAppeared = true;
			OnAppearing();
			Appearing?.Invoke(this, EventArgs.Empty);
			(VisiblePage != this ? VisiblePage : null)?.SendAppearing();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SendDisappearing()
		{
			if (!hasAppeared)
				return;
			(VisiblePage != this ? VisiblePage : null)?.SendDisappearing();
			hasAppeared = false;
			OnDisappearing();
			Disappearing?.Invoke(this, EventArgs.Empty);
		}

		internal bool HasAppeared => hasAppeared;

		public virtual bool SendBackButtonPressed() => OnBackButtonPressed();

		public Task<bool> DisplayAlert(string title, string message, string cancel) => DisplayAlert(title, message, null, cancel);

		public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
		{
			var args = new Internals.AlertArguments(title, message, accept, cancel);
			if (Internals.AlertArguments.Requested != null)
				Internals.AlertArguments.Requested(this, args);
			else
			{
				Console.WriteLine("Alert: " + title + ": " + message);
				args.SetResult(false);
			}
			return args.Result.Task;
		}
	}

	[ContentProperty("Content")]
	public class ContentPage : Page
	{
		public static readonly BindableProperty ContentProperty = BindableProperty.Create("Content", typeof(View), typeof(ContentPage), null,
			propertyChanged: (b, o, n) => ((ContentPage)b).SwapOwned(o, n));

		public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
	}

	public class NavigationPage : Page
	{
		public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
		public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
		public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create("BarBackgroundColor", typeof(Color), typeof(NavigationPage), Color.Default);
		public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create("BarTextColor", typeof(Color), typeof(NavigationPage), Color.Default);
		public static readonly BindableProperty CurrentPageProperty = BindableProperty.Create("CurrentPage", typeof(Page), typeof(NavigationPage), null);

		internal readonly List<Page> Stack = new List<Page>();

		public NavigationPage() { }

		public NavigationPage(Page root)
		{
			Push(root);
		}

		public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
		public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
		public Page CurrentPage => (Page)GetValue(CurrentPageProperty);
		public Page RootPage => Stack.FirstOrDefault();

		internal override Page VisiblePage => CurrentPage ?? this;

		public event EventHandler<NavigationEventArgs> Pushed;
		public event EventHandler<NavigationEventArgs> Popped;
		public event EventHandler<NavigationEventArgs> PoppedToRoot;

		public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
		public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
		public static bool GetHasBackButton(Page page) => (bool)page.GetValue(HasBackButtonProperty);
		public static void SetHasBackButton(Page page, bool value) => page.SetValue(HasBackButtonProperty, value);

		void Push(Page page)
		{
			// Only a page already in this stack is refused, while Forms refuses any page that
			// already has a parent.
			if (Stack.Contains(page))
				throw new InvalidOperationException("Page must not already have a parent.");
			Stack.Add(page);
			AddOwned(page);
			SetValue(CurrentPageProperty, page);
		}

		void ShowTop(Page hidden)
		{
			if (!HasAppeared)
				return;
			hidden?.SendDisappearing();
			CurrentPage?.SendAppearing();
		}

		public Task PushAsync(Page page) => PushAsync(page, true);

		/// <summary>
		/// The animated flag is ignored and the returned task is already complete, as with every
		/// push and pop here; nothing waits on a platform transition as it does in Forms.
		/// </summary>
		public Task PushAsync(Page page, bool animated)
		{
			var hidden = CurrentPage;
			Push(page);
			ShowTop(hidden);
			Pushed?.Invoke(this, new NavigationEventArgs(page));
			return Task.CompletedTask;
		}

		public Task<Page> PopAsync() => PopAsync(true);

		public Task<Page> PopAsync(bool animated)
		{
			if (Stack.Count <= 1)
				return Task.FromResult<Page>(null);
			var page = Stack[Stack.Count - 1];
			Stack.RemoveAt(Stack.Count - 1);
			SetValue(CurrentPageProperty, Stack[Stack.Count - 1]);
			ShowTop(page);
			RemoveOwned(page);
			Popped?.Invoke(this, new NavigationEventArgs(page));
			return Task.FromResult(page);
		}

		public Task PopToRootAsync() => PopToRootAsync(true);

		public Task PopToRootAsync(bool animated)
		{
			if (Stack.Count <= 1)
				return Task.CompletedTask;
			var top = CurrentPage;
			var removed = Stack.Skip(1).ToList();
			Stack.RemoveRange(1, Stack.Count - 1);
			SetValue(CurrentPageProperty, Stack[0]);
			ShowTop(top);
			foreach (var p in removed)
				RemoveOwned(p);
			// Handlers get only the root page, while in Forms the arguments are
			// PoppedToRootEventArgs, which also list the popped pages.
			PoppedToRoot?.Invoke(this, new NavigationEventArgs(Stack[0]));
			return Task.CompletedTask;
		}

		internal void InsertPageBefore(Page page, Page before)
		{
			int i = Stack.IndexOf(before);
			if (i < 0)
				throw new ArgumentException("before must be a child of the NavigationPage", nameof(before));
			if (Stack.Contains(page))
				throw new ArgumentException("Cannot insert page which is already in the navigation stack");
			Stack.Insert(i, page);
			AddOwned(page);
		}

		internal void RemovePage(Page page)
		{
			// A lone root page falls into this branch, where PopAsync does nothing, so the removal
			// is silently skipped. Forms tests the root case first and throws
			// InvalidOperationException for it.
			if (page == CurrentPage)
			{
				PopAsync(false);
				return;
			}
			if (page == RootPage && Stack.Count <= 1)
				throw new InvalidOperationException("Cannot remove root page when it is also the currently displayed page.");
			if (!Stack.Remove(page))
				throw new ArgumentException("Page to remove must be contained on this Navigation Page");
			RemoveOwned(page);
		}

		public override bool SendBackButtonPressed()
		{
			if (CurrentPage?.SendBackButtonPressed() == true)
				return true;
			if (Stack.Count > 1)
			{
				PopAsync();
				return true;
			}
			return base.SendBackButtonPressed();
		}
	}

	sealed class NavigationProxy : INavigation
	{
		readonly VisualElement owner;
		NavigationProxy(VisualElement owner) { this.owner = owner; }

		internal static INavigation For(VisualElement element) => new NavigationProxy(element);

		NavigationPage Nav
		{
			get
			{
				for (Element e = owner; e != null; e = e.Parent)
					if (e is NavigationPage np)
						return np;
				return null;
			}
		}

		static Application App => Application.Current;

		NavigationPage RequireNav => Nav ?? throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");

		public IReadOnlyList<Page> NavigationStack => (IReadOnlyList<Page>)Nav?.Stack.ToList() ?? new List<Page>();
		public IReadOnlyList<Page> ModalStack => App?.ModalStack.ToList() ?? new List<Page>();

		public void InsertPageBefore(Page page, Page before) => RequireNav.InsertPageBefore(page, before);
		public void RemovePage(Page page) => RequireNav.RemovePage(page);
		public Task<Page> PopAsync() => RequireNav.PopAsync();
		public Task<Page> PopAsync(bool animated) => RequireNav.PopAsync(animated);
		public Task PopToRootAsync() => RequireNav.PopToRootAsync();
		public Task PopToRootAsync(bool animated) => RequireNav.PopToRootAsync(animated);
		public Task PushAsync(Page page) => RequireNav.PushAsync(page);
		public Task PushAsync(Page page, bool animated) => RequireNav.PushAsync(page, animated);
		public Task PushModalAsync(Page page) => PushModalAsync(page, true);
		public Task<Page> PopModalAsync() => PopModalAsync(true);

		static Page Top(Application app) => app.ModalStack.Count > 0 ? app.ModalStack[app.ModalStack.Count - 1] : app.MainPage;

		public Task PushModalAsync(Page page, bool animated)
		{
			var app = App;
			var hidden = Top(app);
			app.ModalStack.Add(page);
			page.Parent = app;
			hidden?.SendDisappearing();
			page.SendAppearing();
			app.RaiseModalPushed(page);
			return Task.CompletedTask;
		}

		public Task<Page> PopModalAsync(bool animated)
		{
			var app = App;
			if (app.ModalStack.Count == 0)
				throw new InvalidOperationException("PopModalAsync failed because modal stack is currently empty.");
			var page = app.ModalStack[app.ModalStack.Count - 1];
			app.ModalStack.RemoveAt(app.ModalStack.Count - 1);
			page.SendDisappearing();
			page.Parent = null;
			Top(app)?.SendAppearing();
			app.RaiseModalPopped(page);
			return Task.FromResult(page);
		}
	}
}

namespace Xamarin.Forms.Internals
{
	public class AlertArguments
	{
		// The host answers alerts through this hook; without one an alert is written to the console and answered with cancel.
		public static Action<Page, AlertArguments> Requested;

		public AlertArguments(string title, string message, string accept, string cancel) { Title = title; Message = message; Accept = accept; Cancel = cancel; }
		public string Title { get; }
		public string Message { get; }
		public string Accept { get; }
		public string Cancel { get; }
		public TaskCompletionSource<bool> Result { get; } = new TaskCompletionSource<bool>();
		public void SetResult(bool result) => Result.TrySetResult(result);
	}
}
