/*
 * Bridges a Forms TokenField to a native RecipientTokenView. Tokens from Element.Tokens are added
 * to the native view, and their ids are kept in Control.ObjectMirror. Token removals and changes
 * to the typed non-token text flow back to the element. Changes to the element's list, collection
 * or label drive refreshes and the prefix shown in the native view.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Melvidex.Mobile.Resources;
using Android.Runtime;
using Android.Widget;
using TokenAutoComplete;

namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
	public class TokenFieldRenderer : ViewRenderer<TokenField, RecipientTokenView>, TokenCompleteTextView.ITokenListener
	{
		/// <summary>
		/// Holds the native view of the most recently created renderer.
		/// </summary>
		public static RecipientTokenView CurrentTokenField { get; set; }

		public TokenFieldRenderer(Context context) : base(context) { }

		string _previousNonTokenText = "";

		/// <summary>
		/// Used as the split character that separates tokens in the native text.
		/// </summary>
		public const char MySplitChar = '§';

		protected override void OnElementChanged(ElementChangedEventArgs<TokenField> e)
		{
			base.OnElementChanged(e);

			if (e.NewElement != null)
			{
				var ctv = new RecipientTokenView(Context);
				// The same callback handles both insertion and selection action modes, so neither
				// context menu appears.
				var disableContextActions = new DisableContextActions();
				ctv.CustomInsertionActionModeCallback = disableContextActions;
				ctv.CustomSelectionActionModeCallback = disableContextActions;

				ctv.SetSplitChar(MySplitChar);
				ctv.SetBackgroundColor(Color.Transparent.ToAndroid());
				ctv.SetTextColor(ColorResources.DarkText.ToAndroid());
				ctv.SetDeletionStyle(TokenCompleteTextView.TokenDeleteStyle.Clear);
				ctv.SetTokenClickStyle(TokenCompleteTextView.TokenClickStyle.SelectDeselect);
				ctv.AllowCollapse(false);
				ctv.PerformBestGuess(false);

				ctv.SetTokenListener(this);
				ctv.LongClickable = true;
				ctv.Click += TokenField_Click;
				SetNativeControl(ctv);
				CurrentTokenField = ctv;

				// Hide the cursor behind the token
				try
				{
					// Get the field id
					IntPtr javaClass = JNIEnv.FindClass(typeof(TextView));
					// Writing 0 into TextView's private cursor-drawable field is done via JNI. If
					// the lookup throws, setup simply continues.
					IntPtr idField = JNIEnv.GetFieldID(javaClass, "mCursorDrawableRes", "I");
					JNIEnv.SetField(Control.Handle, idField, 0);
				}
				catch (Exception e1)
				{
				}

				ctv.BeforeTextChanged += TokenField_BeforeTextChanged;
				ctv.TextChanged += TokenField_TextChanged;

				// Handlers are attached only after the native control exists, because they use
				// Control.
				Element.LabelChanged += Element_LabelChanged;
				Element.ListChanged += Element_ListChanged;
				Element.CollectionChanged += Element_CollectionChanged;


				RefreshTokens();
			}
		}

		void TokenField_Click(object sender, EventArgs e)
		{
			(sender as RecipientTokenView).PerformClick(Element);
		}

		public void OnTokenAdded(Java.Lang.Object token)
		{
			Element.NativeRefreshSize();
		}

		public void OnTokenRemoved(Java.Lang.Object token)
		{
			Element.NativeRefreshSize();

			// The id is removed from the mirror, so a later RefreshTokens re-adds the token if the
			// element still lists it.
			var tokenIdToDelete = ((RecipientTokenJava)token).Id;
			Control.ObjectMirror.Remove(tokenIdToDelete);
			Element.NotifyDeleteTokenWithId(tokenIdToDelete);
		}

		string _beforeText;

		void TokenField_BeforeTextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
		{
			_beforeText = Control.Text;
		}

		void TokenField_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
		{
			// Only changes to the untokenized text are reported. Adding a token while the typed
			// text stays "ab" sends nothing.
			var nonTokenText = Control.EnteredNonTokenText;
			if (_previousNonTokenText != nonTokenText)
			{
				_previousNonTokenText = nonTokenText;
				Element.DidChangeText(nonTokenText);
			}
		}

		/// <summary>
		/// Tokens are only added, never removed. A token is skipped when its id is already in
		/// ObjectMirror, so repeated refreshes do not duplicate it.
		/// </summary>
		private void RefreshTokens()
		{
			// Make sure all tokens are added, that are in the list
			if (Element.Tokens != null)
			{
				foreach (var token in Element.Tokens)
				{
					var tokenFound = false;

					foreach (var guid in Control.ObjectMirror)
					{
						if (guid == token.Id)
						{
							tokenFound = true;
							break;
						}
					}

					if (!tokenFound)
					{
						Control.AddObject(new RecipientTokenJava(token.DisplayName, token.Id, token.IsNonRecipient, token.IsDNDEnabled));
					}
				}

				// After a refresh the element is told that the typed text is empty.
				Element.DidChangeText("");

				if (Element.IsVisible && Element.IsEnabled)
				{
					Element.Focus();
				}
			}
		}

		void Element_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			RefreshTokens();
		}

		void Element_ListChanged(object sender, EventArgs e)
		{
			RefreshTokens();
		}

		void Element_LabelChanged(object sender, LabelChangedEventArgs e)
		{
			// The label becomes the prefix text shown in the native view.
			Control.SetPrefix(e.Label);
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
		}
	}
}
