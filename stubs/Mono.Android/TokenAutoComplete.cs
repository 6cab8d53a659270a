// Stand-in for the Java side of TokenAutoComplete's com.tokenautocomplete.TokenCompleteTextView, the library that 006
// binds (its .jar is not in the tree). The binding's JNI calls on a view land here (JNIEnv.CallJava) and work on the view's
// own text, with only the members 005's TokenFieldRenderer and RecipientTokenView call: the prefix stays at the head of
// the text; an object added is a token, the split char and a space in the text, shown as the view the app makes for it
// (getViewForObject); the completion text is what follows the prefix and the tokens; the token listener hears of each
// token added, and of each token removed when the user's typing breaks into it (whose rest of text goes with it).
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace Com.Tokenautocomplete
{
	public sealed class TokenCompleteTextView : Java.Lang.Object, ITextWatcher
	{
		internal const string ClassName = "com/tokenautocomplete/TokenCompleteTextView";
		static readonly ConditionalWeakTable<TextView, TokenCompleteTextView> sides = new ConditionalWeakTable<TextView, TokenCompleteTextView> ();

		readonly TextView view;
		readonly List<Token> tokens = new List<Token> ();
		string prefix = "", before = "";
		char splitChar = ',';
		Java.Lang.Object listener;
		bool editing;

		public sealed class Token
		{
			public Java.Lang.Object Object { get; internal set; }
			public View View { get; internal set; }
			public int Start { get; internal set; }
			public int End { get; internal set; }
		}

		TokenCompleteTextView (TextView view)
		{
			this.view = view;
			view.AddTextChangedListener (this);
		}

		// The Java side of the view.
		public static TokenCompleteTextView Of (TextView view) => sides.GetValue (view, v => new TokenCompleteTextView (v));

		public IEnumerable<Token> Tokens => tokens.OrderBy (t => t.Start);

		// Where the completion text (what the user types) begins.
		public int CompletionStart => tokens.Select (t => t.End).DefaultIfEmpty (prefix.Length).Max ();

		internal static void Call (TextView view, string method, JValue [] args)
		{
			var side = Of (view);
			switch (method) {
			case "setPrefix(Ljava/lang/CharSequence;)V":
				var old = side.prefix.Length;
				side.prefix = args [0].Value?.ToString () ?? "";
				side.Edit (0, old, side.prefix);
				break;
			case "setSplitChar(C)V":
				side.splitChar = (char) args [0].Value;
				break;
			case "setTokenListener(Lcom/tokenautocomplete/TokenCompleteTextView$TokenListener;)V":
				side.listener = args [0].Value as Java.Lang.Object;
				break;
			case "addObject(Ljava/lang/Object;)V":
				side.AddObject (args [0].Value as Java.Lang.Object, "");
				break;
			case "addObject(Ljava/lang/Object;Ljava/lang/CharSequence;)V":
				side.AddObject (args [0].Value as Java.Lang.Object, args [1].Value?.ToString () ?? "");
				break;
			case "clearCompletionText()V":
				side.Edit (side.CompletionStart, side.view.Text.Length, "");
				break;
			}
		}

		void AddObject (Java.Lang.Object obj, string sourceText)
		{
			if (obj == null)
				return;
			var shown = (View) JNIEnv.CallBack (view, "getViewForObject", "(Ljava/lang/Object;)Landroid/view/View;", obj);
			var text = sourceText + splitChar + " ";
			var at = view.Text.Length;
			Edit (at, at, text);
			tokens.Add (new Token { Object = obj, View = shown, Start = at, End = at + text.Length });
			JNIEnv.CallBack (listener, "onTokenAdded", "(Ljava/lang/Object;)V", obj);
		}

		// The view's own edit: the text from start to end becomes the given text, the tokens after it move with theirs.
		void Edit (int start, int end, string text)
		{
			var old = view.Text ?? "";
			Move (end, text.Length - (end - start));
			editing = true;
			try {
				view.Text = old.Substring (0, start) + text + old.Substring (end);
			} finally {
				editing = false;
			}
		}

		void Move (int from, int by)
		{
			foreach (var t in tokens.Where (t => t.Start >= from)) {
				t.Start += by;
				t.End += by;
			}
		}

		public void BeforeTextChanged (Java.Lang.ICharSequence s, int start, int count, int after) => before = s.ToString ();

		public void OnTextChanged (Java.Lang.ICharSequence s, int start, int before, int count) { }

		// The user's edit: what the old and new text don't share at either end. An edit into the prefix is undone; a token
		// it reaches into is removed, with the rest of its text.
		public void AfterTextChanged (IEditable s)
		{
			if (editing)
				return;
			string old = before, now = s.ToString ();
			int start = 0, kept = 0;
			while (start < old.Length && start < now.Length && old [start] == now [start])
				start++;
			while (kept < old.Length - start && kept < now.Length - start && old [old.Length - 1 - kept] == now [now.Length - 1 - kept])
				kept++;
			int end = old.Length - kept, by = now.Length - old.Length;
			if (start < prefix.Length) {
				editing = true;
				view.Text = old;
				editing = false;
				return;
			}
			var broken = tokens.Where (t => t.Start < end && t.End > start).OrderByDescending (t => t.Start).ToList ();
			tokens.RemoveAll (broken.Contains);
			Move (end, by);
			foreach (var t in broken) {
				if (t.End > end)
					Edit (end + by, t.End + by, "");
				if (t.Start < start)
					Edit (t.Start, start, "");
			}
			foreach (var t in broken)
				JNIEnv.CallBack (listener, "onTokenRemoved", "(Ljava/lang/Object;)V", t.Object);
		}
	}
}
