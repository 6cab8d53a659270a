// Stand-in for the Android device (with Program.cs): it installs the app, launches its MainLauncher activity through the
// Mono.Android stand-in, runs the main thread, shows the page on screen as text and takes the user's taps, typing, back key,
// push messages and home/return. The device program and the job tests drive the app through this class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Melvidex.Mobile.Services;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Application = Xamarin.Forms.Application;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;
using AbsListView = Android.Widget.AbsListView;
using ImageView = Android.Widget.ImageView;
using TextView = Android.Widget.TextView;
using ViewStates = Android.Views.ViewStates;

namespace DeviceStandIn
{
	public sealed class Driver : IDisposable
	{
		static Thread mainThread;
		static readonly List<AlertArguments> alerts = new List<AlertArguments>();
		Cell held; // the row whose context actions a long press shows

		// Installs the app afresh (in dataDir, or a new folder), points it at the server and launches it.
		public static Driver Launch(string server, string dataDir = null)
		{
			if (!server.EndsWith("/"))
				server += "/";
			if (mainThread == null)
			{
				using (var attached = new ManualResetEventSlim())
				{
					mainThread = new Thread(() => { MainThread.Attach(); attached.Set(); Pump(); }) { IsBackground = true, Name = "main" };
					mainThread.Start();
					attached.Wait();
				}
			}
			DeviceHost.MainThread = MainThread.Post;
			AlertArguments.Requested = (page, alert) => { lock (alerts) alerts.Add(alert); };
			var driver = new Driver();
			// A device runs one app: the one launched before is closed first.
			driver.OnMain(DeviceHost.Shutdown);
			driver.OnMain(() => {
				Application.Current = null;
				lock (alerts) alerts.Clear();
				UrlService.WelneRaLicenseApiUrl = server + "licensing/";
				UrlService.GoogleInternetCheckUrl = server + "generate_204";
				ForgetClients();
				var app = typeof(Melvidex.Mobile.Android.SplashActivity).Assembly;
				DeviceHost.Install(dataDir ?? Path.Combine(Path.GetTempPath(), "melvidex-device-" + Guid.NewGuid().ToString("N")), app);
				DeviceHost.HasDeviceLock = false; // no screen lock on this device: the app keeps its own PIN
				DeviceHost.Launch(app);
			});
			return driver;
		}

		// The main thread: runs whatever the app posts to it, for as long as the process lives.
		static void Pump()
		{
			while (true)
			{
				try
				{
					MainThread.WaitAndRunPending(TimeSpan.FromSeconds(1));
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine("E/AndroidRuntime: " + ex);
				}
			}
		}

		T OnMain<T>(Func<T> work)
		{
			T result = default;
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				MainThread.Post(() => { try { result = work(); } catch (Exception ex) { error = ex; } finally { done.Set(); } });
				done.Wait();
			}
			if (error != null)
				throw new InvalidOperationException(error.Message, error);
			return result;
		}

		void OnMain(Action work) => OnMain(() => { work(); return 0; });

		// A tap, long press or typing waits (up to 10 s) for its target to show, as the user waits to see it.
		void OnScreen(Action work)
		{
			for (var end = DateTime.UtcNow.AddSeconds(10); ; Thread.Sleep(100))
				try
				{
					OnMain(work);
					return;
				}
				catch (InvalidOperationException ex) when (ex.Message.Contains("on screen") && DateTime.UtcNow < end)
				{
				}
		}

		// The app is closed and its process ends (Forms is no longer initialized, the HTTP client the app keeps per service is
		// gone); the device's lifecycle work runs on its caller again, as before Launch.
		public void Dispose()
		{
			OnMain(DeviceHost.Shutdown);
			OnMain(() => {
				Application.Current = null;
				typeof(Forms).GetProperty(nameof(Forms.IsInitialized)).SetValue(null, false);
				ForgetClients();
			});
			DeviceHost.MainThread = work => work();
			AlertArguments.Requested = null;
		}

		// The HTTP clients the app keeps per service live as long as its process; a new process starts without them (and
		// without those that work the closed app still had under way made again, for its own server).
		static void ForgetClients()
		{
			foreach (var client in typeof(Melvidex.Mobile.Services.Http.MelvidexHttpInstances).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(System.Net.Http.HttpClient)))
				client.SetValue(null, null);
		}

		// The screen as text: the page shown, its title, labels, entries, buttons and list rows, then any dialog.
		public string Screen() => OnMain(() => {
			if (DeviceHost.Store != null)
				return "[store] " + DeviceHost.Store + "\n";
			var sb = new StringBuilder();
			var page = Shown();
			if (page != null)
			{
				sb.AppendLine("== " + (page.Title?.Trim() ?? page.GetType().Name) + " ==");
				foreach (var item in page.ToolbarItems)
					sb.AppendLine("<" + item.Text + ">");
				Write(page, sb);
				if (Held(page) is Cell row)
					sb.AppendLine("[actions] " + string.Join(" ", row.ContextActions.Select(m => "<" + m.Text + ">")));
				if (Bar() is AView bar && NativeText(bar) is string native)
					sb.AppendLine(native);
			}
			lock (alerts)
				foreach (var a in alerts)
					sb.AppendLine($"[alert] {a.Title}: {a.Message} " + string.Join(" ", new[] { a.Accept, a.Cancel }.Where(b => b != null).Select(b => "<" + b + ">")));
			foreach (var d in DeviceHost.Dialogs)
				sb.AppendLine("[dialog] " + d);
			foreach (var n in DeviceHost.Notifications.Active.Values)
				sb.AppendLine($"[notification] {n.ContentTitle}: {n.ContentText}");
			return sb.ToString();
		});

		// Waits until the screen has stayed the same for a while (the app has settled) and returns it.
		public string Settle(int quietMs = 500, int timeoutMs = 20000)
		{
			var screen = Screen();
			var since = DateTime.UtcNow;
			var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
			while (DateTime.UtcNow < end && (DateTime.UtcNow - since).TotalMilliseconds < quietMs)
			{
				Thread.Sleep(50);
				var now = Screen();
				if (now != screen)
				{
					screen = now;
					since = DateTime.UtcNow;
				}
			}
			return screen;
		}

		// Waits until the screen shows the text; returns the screen (the last one seen when the time runs out).
		public string WaitFor(string text, int timeoutMs = 20000)
		{
			var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
			var screen = Screen();
			while (!screen.Contains(text) && DateTime.UtcNow < end)
			{
				Thread.Sleep(50);
				screen = Screen();
			}
			return screen;
		}

		static Page Shown()
		{
			var main = Application.Current?.MainPage;
			if (main == null)
				return null;
			var modals = main.Navigation.ModalStack;
			var page = modals.Count > 0 ? modals[modals.Count - 1] : main;
			while (page is NavigationPage nav && nav.CurrentPage != null)
				page = nav.CurrentPage;
			return page;
		}

		static IEnumerable<Element> Visible(Element e)
		{
			if (e is VisualElement v && !v.IsVisible)
				yield break;
			yield return e;
			if (e is ListView)
				yield break;
			foreach (var child in e.LogicalChildren.ToList())
				foreach (var x in Visible(child))
					yield return x;
		}

		static string TextOf(Element e)
		{
			switch (e)
			{
				case Label l: return l.Text ?? l.FormattedText?.ToString();
				case Entry en: return $"[{en.Placeholder}] " + (en.IsPassword ? new string('*', en.Text?.Length ?? 0) : en.Text);
				case Editor ed: return "[" + ed.Text + "]";
				case Button b when !string.IsNullOrEmpty(b.Text): return "<" + b.Text + ">";
				case Image i when Tappable(i) != null: return Image(i) is string src ? "<" + src + ">" : null;
				case Button b: return Image(e) is string img ? "<" + img + ">" : b.StyleId != null ? "<" + b.StyleId + ">" : null;
				case WebView w: return "[web] " + (w.Source as UrlWebViewSource)?.Url;
				case TextCell c: return string.Join(" | ", new[] { c.Text, c.Detail }.Where(t => !string.IsNullOrEmpty(t)));
				case Switch s: return s.IsToggled ? "(on)" : "(off)";
				case Melvidex.Mobile.Views.CustomRenderers.TokenField f: return TokenFieldText(f);
				default: return null;
			}
		}

		static string Image(Element e) => (e.GetType().GetProperty("ImageSource") ?? e.GetType().GetProperty("Source"))?.GetValue(e) is FileImageSource f
			? Path.GetFileNameWithoutExtension(f.File) : (e as FormsPlugin.Iconize.IconImage)?.Icon; // an Iconize image by its icon

		static void Write(Element root, StringBuilder sb)
		{
			foreach (var e in Visible(root))
			{
				if (e is ListView list)
				{
					foreach (var row in list.TemplatedItems)
						sb.AppendLine("* " + RowText(row));
					continue;
				}
				var text = TextOf(e);
				if (!string.IsNullOrWhiteSpace(text))
					sb.AppendLine(text);
				WriteNative(Native(e), sb);
			}
		}

		// What the element's renderer draws with Android views (message lists, the census, the camera page); elements the
		// device shows itself (buttons, entries, Forms lists, recipient fields) are left to it.
		static AView Native(Element e) => e is VisualElement v && !(e is Button || e is InputView || e is ListView) && TextOf(e) == null
			? Xamarin.Forms.Platform.Android.Platform.GetRenderer(v)?.View : null;

		static IEnumerable<AView> NativeViews(AView v)
		{
			if (v == null || v.Visibility != ViewStates.Visible)
				yield break;
			yield return v;
			if (v is AViewGroup g)
				for (int i = 0; i < g.ChildCount; i++)
					foreach (var x in NativeViews(g.GetChildAt(i)))
						yield return x;
		}

		static IEnumerable<AView> Rows(AbsListView list) => Enumerable.Range(0, list.ChildCount).Select(list.GetChildAt);

		static void WriteNative(AView v, StringBuilder sb)
		{
			if (v == null || v.Visibility != ViewStates.Visible)
				return;
			if (v is AbsListView list)
			{
				foreach (var row in Rows(list).Select(NativeRowText).Where(t => t != ""))
					sb.AppendLine("* " + row);
				return;
			}
			if (NativeLabel(v) is string text)
				sb.AppendLine(text);
			if (v is AViewGroup g)
				for (int i = 0; i < g.ChildCount; i++)
					WriteNative(g.GetChildAt(i), sb);
		}

		static string NativeRowText(AView row) => string.Join(" | ", NativeViews(row).Select(NativeLabel).Where(t => t != null));

		// The views in which the app's rows show a message's photo.
		static readonly int[] Photos = { Melvidex.Mobile.Android.Resource.Id.photo_image_view, Melvidex.Mobile.Android.Resource.Id.ivThought };

		static string NativeLabel(AView v)
		{
			switch (v)
			{
				case Android.Widget.Button b when !string.IsNullOrWhiteSpace(b.Text): return "<" + b.Text.Trim() + ">";
				case TextView t when !string.IsNullOrWhiteSpace(t.Text): return t.Text.Trim();
				case ImageView i when Photos.Contains(i.Id): return "[photo]";
				case ImageView i when Pressable(i) != null && DrawableName(i) is string name: return "<" + name + ">";
				default: return null;
			}
		}

		static string DrawableName(AView v) => v is ImageView i && (i.Drawable?.Current?.ResourceId ?? i.ImageResource) is int id && id != 0 ? v.Resources.GetResourceEntryName(id) : null;

		// What a tap on this native view presses: the view when it is clickable, else a blank button laid over it (the clickable
		// view without text that follows it in its group, as the census team header has over its Edit label and collapse image).
		static AView Pressable(AView v)
		{
			if (v.Clickable || v.HasOnClickListeners)
				return v;
			if (!(v.Parent is AViewGroup g))
				return null;
			var next = Enumerable.Range(0, g.ChildCount - 1).Where(i => g.GetChildAt(i) == v).Select(i => g.GetChildAt(i + 1)).FirstOrDefault();
			return next != null && next.Visibility == ViewStates.Visible && (next.Clickable || next.HasOnClickListeners) && string.IsNullOrWhiteSpace((next as TextView)?.Text) ? next : null;
		}

		static bool NativeShows(AView v, string text) => v is TextView t ? Same(t.Text, text)
			: DrawableName(v) is string name && (Same(name, text) || Words(name).Contains(text.Trim().ToLowerInvariant()));

		static string RowText(Cell row) => string.Join(" | ", Visible(row).Select(TextOf).Where(t => !string.IsNullOrWhiteSpace(t)));

		static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

		// The user taps what shows this text: a dialog button, a notification, a button (one with no text or image by its StyleId or
		// x:Name) or toolbar item, a tappable label or image, a list row.
		public void Tap(string text) => OnScreen(() => {
			AlertArguments alert;
			lock (alerts) alert = alerts.FirstOrDefault(a => Same(a.Accept, text) || Same(a.Cancel, text));
			if (alert != null)
			{
				lock (alerts) alerts.Remove(alert);
				alert.SetResult(Same(alert.Accept, text));
				return;
			}
			foreach (var d in DeviceHost.Dialogs.OfType<AlertDialog>())
				if (d.Press(text))
					return;
			var notification = DeviceHost.Notifications.Active.FirstOrDefault(n => Same(n.Value.ContentTitle, text) || Same(n.Value.ContentText, text));
			if (notification.Value != null)
			{
				if (notification.Value.AutoCancel)
					DeviceHost.Notifications.Cancel(notification.Key);
				notification.Value.ContentIntent?.Send();
				DeviceHost.Foreground(); // the app comes to the front with what the notification opens
				return;
			}
			var page = Shown() ?? throw new InvalidOperationException("nothing on screen");
			var action = Held(page)?.ContextActions.FirstOrDefault(m => Same(m.Text, text));
			if (action != null)
			{
				held = null;
				action.Activate();
				return;
			}
			var item = page.ToolbarItems.FirstOrDefault(t => Same(t.Text, text));
			if (item != null)
			{
				item.Activate();
				return;
			}
			var all = Reachable(page).ToList();
			var target = all.FirstOrDefault(e => e is Button b && (Same(b.Text, text) || Named(b, text)))
				?? all.FirstOrDefault(e => e is Button b && Same(TextOf(b), "<" + text.Trim() + ">"))
				?? all.FirstOrDefault(e => (e is Label l && Same(TextOf(l), text) || e is Image && Named(e, text)) && Tappable(e) != null);
			if (target is Button button)
			{
				if (button.IsEnabled) // a disabled button takes the tap and does nothing
					Click(button);
				return;
			}
			if (target != null)
			{
				var owner = Tappable(target);
				foreach (var g in owner.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
					g.SendTapped(owner);
				return;
			}
			switch (all.OfType<Label>().LastOrDefault(l => Same(TextOf(l), text)) is Label label ? Under(label) : null) // the label drawn last (a pick list's row over the page) takes the tap
			{
				case Button covered:
					if (covered.IsEnabled)
						Click(covered);
					return;
				case Switch s: s.IsToggled = !s.IsToggled; return;
			}
			if (Bar() is AView barView && TapNative(barView, text))
				return;
			var (listView, index, cell) = Row(all, text);
			if (listView != null)
			{
				listView.NotifyRowTapped(index, cell);
				return;
			}
			// What renderers draw natively: a clickable view (in a row or on the page), else the row showing the text.
			var natives = all.SelectMany(e => NativeViews(Native(e))).ToList();
			var pressed = natives.FirstOrDefault(v => NativeShows(v, text) && Pressable(v) != null);
			if (pressed != null)
			{
				Pressable(pressed).PerformClick();
				return;
			}
			foreach (var list in natives.OfType<AbsListView>())
			{
				var rows = Rows(list).ToList();
				var i = rows.FindIndex(r => NativeViews(r).Any(v => NativeShows(v, text)));
				if (i < 0)
					i = rows.FindIndex(r => NativeRowText(r).IndexOf(text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0);
				if (i >= 0)
				{
					list.TapItem(i);
					return;
				}
			}
			throw new InvalidOperationException($"no '{text}' on screen");
		});

		// A long press on the list row showing this text: shows the row's context actions, which a tap then takes.
		public void Hold(string text) => OnScreen(() => {
			var page = Shown() ?? throw new InvalidOperationException("nothing on screen");
			var (_, _, row) = Row(Reachable(page).OfType<ListView>().Where(l => l.TemplatedItems.Any(r => r.ContextActions.Count > 0)), text);
			held = row ?? throw new InvalidOperationException($"no row '{text}' with actions on screen");
		});

		Cell Held(Page page) => held != null && Reachable(page).Contains(held) ? held : null;

		// What a tap reaches: the visible elements, and those in list rows.
		static IEnumerable<Element> Reachable(Element root) =>
			Visible(root).SelectMany(e => e is ListView l ? l.TemplatedItems.SelectMany(Reachable).Prepend(e) : new[] { e });

		// The list row showing this text: a row with an element of just that text first, then one whose text holds it.
		static (ListView, int, Cell) Row(IEnumerable<Element> all, string text)
		{
			foreach (var list in all.OfType<ListView>().Reverse()) // the list drawn last (a pick list over the page) first
			{
				var rows = list.TemplatedItems.ToList();
				var i = rows.FindIndex(r => Visible(r).Any(e => Same(TextOf(e), text)));
				if (i < 0)
					i = rows.FindIndex(r => RowText(r).IndexOf(text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0);
				if (i >= 0)
					return (list, i, rows[i]);
			}
			return (null, -1, null);
		}

		static bool Named(Element e, string text) => Image(e) is string img && (Same(img, text) || Words(img).Contains(text.Trim().ToLowerInvariant()));

		// What a label lies over or beside takes its tap, topmost first: a text-less button in the same Grid cell, or one (image
		// buttons too) whose laid-out bounds in an AbsoluteLayout hold the label's middle; or a switch in the same Grid row or row of views.
		static View Under(View label)
		{
			double x = label.X + label.Width / 2, y = label.Y + label.Height / 2; // the label's middle, where p lays it
			for (Element child = label, p = label.Parent; p is Layout; x += ((View)p).X, y += ((View)p).Y, child = p, p = p.Parent)
				foreach (var v in p.LogicalChildren.OfType<View>().Where(v => v != child && v.IsVisible).Reverse())
				{
					var blank = v is Button b && string.IsNullOrEmpty(b.Text);
					if (p is Grid ? Meet(child, v, Grid.RowProperty, Grid.RowSpanProperty) && (v is Switch || blank && Image(v) == null && Meet(child, v, Grid.ColumnProperty, Grid.ColumnSpanProperty))
						: p is AbsoluteLayout ? blank && v.X <= x && x < v.X + v.Width && v.Y <= y && y < v.Y + v.Height
						: p is StackLayout s && s.Orientation == StackOrientation.Horizontal && v is Switch)
						return v;
				}
			return null;
		}

		static bool Meet(BindableObject a, BindableObject b, BindableProperty start, BindableProperty span) =>
			(int)a.GetValue(start) < (int)b.GetValue(start) + (int)b.GetValue(span) && (int)b.GetValue(start) < (int)a.GetValue(start) + (int)a.GetValue(span);

		// What the main page's renderer draws under the page (the tab bar), when no modal page covers it.
		static AView Bar()
		{
			var main = Application.Current?.MainPage;
			return main == null || main.Navigation.ModalStack.Count > 0 ? null : global::Xamarin.Forms.Platform.Android.Platform.GetRenderer(main)?.View;
		}

		// A native view as text: a text view's text, an image by its description in (), a group's parts (a horizontal row
		// on one line, split by |), a selected group in [].
		static string NativeText(AView v)
		{
			if (v.Visibility != ViewStates.Visible)
				return null;
			switch (v)
			{
				case TextView t: return string.IsNullOrEmpty(t.Text) ? null : t.Text;
				case ImageView i: return i.ContentDescription == null ? null : "(" + i.ContentDescription + ")";
				case AViewGroup g:
					var parts = Enumerable.Range(0, g.ChildCount).Select(n => NativeText(g.GetChildAt(n))).Where(t => t != null);
					var text = string.Join(g is Android.Widget.LinearLayout l ? (l.Orientation == Android.Widget.Orientation.Horizontal ? " | " : "\n") : " ", parts);
					return text == "" ? null : g.Selected ? "[" + text + "]" : text;
				default: return null;
			}
		}

		// A tap on the native text view showing the text goes to it or the nearest view around it that takes clicks.
		static bool TapNative(AView v, string text)
		{
			var x = NativeViews(v).FirstOrDefault(n => n is TextView t && Same(t.Text, text));
			while (x != null && !x.PerformClick())
				x = x.Parent as AView;
			return x != null;
		}

		static string[] Words(string name) => name.ToLowerInvariant().Split('_', '-', ' ');

		static View Tappable(Element e)
		{
			for (; e != null && !(e is Page); e = e.Parent)
				if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
					return v;
			return null;
		}

		// A click as the button's renderer sends it: through the most derived SendClicked (custom buttons hide the base one).
		static void Click(Button button)
		{
			for (var t = button.GetType(); t != null; t = t.BaseType)
			{
				var m = t.GetMethod("SendClicked", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
				if (m != null)
				{
					m.Invoke(button, null);
					return;
				}
			}
		}

		// The user types into the entry (on the page or in a list row) with this placeholder or x:Name; the field may be several words (longest match wins).
		public void Type(string fieldAndText) => OnScreen(() => {
			var page = Shown() ?? throw new InvalidOperationException("nothing on screen");
			var inputs = Reachable(page).OfType<InputView>().ToList();
			var words = fieldAndText.Split(' ');
			for (int n = words.Length; n >= 1; n--)
			{
				var field = string.Join(" ", words.Take(n));
				var input = inputs.FirstOrDefault(i => (i is Entry en && Same(en.Placeholder, field)) || i.FindByName(field) == i);
				if (input != null)
				{
					// The user moves into the field, types and leaves it.
					input.Focus();
					input.Text = string.Join(" ", words.Skip(n));
					input.Unfocus();
					return;
				}
			}
			if (TypeTokens(page, words))
				return;
			throw new InvalidOperationException($"no field '{words[0]}' on screen");
		});

		// A recipient field (TokenField) by its label ("To") or x:Name: its renderer's native view, TokenAutoComplete's text
		// view, whose Java side (stubs/Mono.Android) keeps the prefix and tokens in its text.
		static Android.Widget.TextView TokenView(Melvidex.Mobile.Views.CustomRenderers.TokenField field)
			=> (Xamarin.Forms.Platform.Android.Platform.GetRenderer(field)?.View as Android.Views.ViewGroup)?.GetChildAt(0) as Android.Widget.TextView;

		static Android.Widget.TextView TokenView(Page page, string name)
			=> Visible(page).OfType<Melvidex.Mobile.Views.CustomRenderers.TokenField>().Where(f => Same(f.Label, name) || f.FindByName(name) == f).Select(TokenView).FirstOrDefault(v => v != null);

		// Its text as shown: the prefix, each token as [what its view shows], then what the user typed.
		static string TokenFieldText(Melvidex.Mobile.Views.CustomRenderers.TokenField field)
		{
			var view = TokenView(field);
			if (view == null)
				return null;
			var sb = new StringBuilder();
			var at = 0;
			foreach (var token in Com.Tokenautocomplete.TokenCompleteTextView.Of(view).Tokens)
			{
				sb.Append(view.Text, at, token.Start - at).Append("[" + NativeText(token.View) + "] ");
				at = token.End;
			}
			return sb.Append(view.Text.Substring(at)).ToString();
		}

		// Typing into a recipient field: what the user typed after its tokens becomes the text.
		static bool TypeTokens(Page page, string[] words)
		{
			for (int n = words.Length; n >= 1; n--)
			{
				var view = TokenView(page, string.Join(" ", words.Take(n)));
				if (view == null)
					continue;
				view.Text = view.Text.Substring(0, Com.Tokenautocomplete.TokenCompleteTextView.Of(view).CompletionStart) + string.Join(" ", words.Skip(n));
				return true;
			}
			return false;
		}

		// The keyboard's delete key in a recipient field: it takes the last letter typed, or else the token before it.
		public void Delete(string field) => OnScreen(() => {
			var view = TokenView(Shown() ?? throw new InvalidOperationException("nothing on screen"), field)
				?? throw new InvalidOperationException($"no field '{field}' on screen");
			view.DispatchKeyEvent(new Android.Views.KeyEvent(Android.Views.KeyEventActions.Down, Android.Views.Keycode.Del));
		});

		public void Type(string field, string text) => Type(field + " " + text);

		// The back key closes the context actions a long press shows, else goes to the app.
		public void Back()
		{
			if (!OnMain(() => { var open = Shown() is Page page && Held(page) != null; held = null; return open; }))
				DeviceHost.Back();
		}

		// A Firebase message arrives (its data as a JSON object of strings).
		public void Push(string json)
		{
			var data = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
			OnMain(() => Firebase.Messaging.FirebaseMessaging.Deliver(data));
		}

		// Home button, then back to the app.
		public void Stop() => DeviceHost.Background();

		public void Start() => DeviceHost.Foreground();

		// Runs one command line of the device; returns false on quit.
		public bool Execute(string line)
		{
			line = line.Trim();
			var space = line.IndexOf(' ');
			var command = space < 0 ? line : line.Substring(0, space);
			var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
			switch (command)
			{
				case "tap": Tap(rest); break;
				case "type": Type(rest); break;
				case "hold": Hold(rest); break;
				case "del": Delete(rest); break;
				case "back": Back(); break;
				case "push": Push(rest); break;
				case "stop": Stop(); break;
				case "start": Start(); break;
				case "wait": Thread.Sleep(int.Parse(rest)); break;
				case "quit": DeviceHost.Shutdown(); return false;
				case "": break;
				default: throw new InvalidOperationException("commands: tap <text>, hold <row>, type <field> [text], del <field>, back, push <json>, stop, start, wait <ms>, quit");
			}
			return true;
		}
	}
}
