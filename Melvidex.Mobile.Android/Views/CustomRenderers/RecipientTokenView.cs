/*
 * Provides an Android recipient token field that turns recipients into tokens and keeps a parallel
 * list of their ids in ObjectMirror. AddObject appends each token's id to that list, and
 * CleanUpObjectMirror replaces the list from a recipient collection. EnteredNonTokenText pulls out
 * the loose text typed after the prefix and the last delimiter. GetViewForObject draws each token,
 * and a tap on a token stores its text in the static SelectedTokenTitle, which every instance
 * shares. RecipientTokenJava wraps recipient data as a Java object so the Java-side view can hold
 * it.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Widget;
using Java.Lang;
using TokenAutoComplete;
using Xamarin.Forms;
using Melvidex.Mobile.Android.Services;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Views.CustomRenderers;
using System.Collections.Generic;
using Xamarin.Forms.Platform.Android;
using Android.Views;

namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
	public class RecipientTokenView : TokenCompleteTextView
	{
        protected IContainer MelvidexContainer { get { return DependencyService.Get<IContainer>(); } }
        protected ImageLoaderService ImageLoaderService { get { return (ImageLoaderService)MelvidexContainer.Resolve<IImageLoaderService>(); } }

        /// <summary>
        /// Hands the shared SelectedTokenTitle to the given field, so it reports whichever token
        /// was tapped most recently in any view.
        /// </summary>
        public void PerformClick(TokenField tokenField)
        {
            tokenField.NotifyClick(SelectedTokenTitle);
        }

        public static string SelectedTokenTitle { get; set; }

	    public List<Guid> ObjectMirror { get; private set; }

	    public int PrefixLength { get; set; }

	    /// <summary>
	    /// Example: if the text after the prefix is "Ann, bo" with the delimiter at index 3, then 3
	    /// + 2 = 5 &lt; 7 and the result is "bo". The + 2 skips the delimiter and the character
	    /// after it.
	    /// </summary>
	    public string EnteredNonTokenText {
	        get {
	            if (Text == null) {
	                return "";
	            }

	            try {
	                var nonPrefixText = Text.Substring(PrefixLength);
	                var lastDelimiterIndex = nonPrefixText.LastIndexOf(TokenFieldRenderer.MySplitChar);
	                
	                if (lastDelimiterIndex < 0) {
	                    return nonPrefixText;
	                }

	                // A delimiter in the last or second-to-last position means nothing has been
	                // typed yet, so the result is empty.
	                if (lastDelimiterIndex + 2 < nonPrefixText.Length) {
	                    // Only return enteredText if it's after a delimeter
	                    return nonPrefixText.Substring(lastDelimiterIndex + 2);
	                }

	                return "";
	            } catch (ArgumentOutOfRangeException) {
	                return "";
	            }
	        }
	    }

		public RecipientTokenView (Context context) : base (context)
		{
		    ObjectMirror = new List<Guid>();
		}

	    protected override void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter)
	    {
	        base.OnTextChanged(text, start, lengthBefore, lengthAfter);
	    }

	    public override void SetPrefix(ICharSequence prefix) {
	        // PrefixLength is recorded before the base call so EnteredNonTokenText can skip the
	        // prefix; a null prefix counts as length 0.
	        PrefixLength = prefix == null ? 0 : prefix.Length();
	        base.SetPrefix(prefix);
	    }

	    /// <summary>
	    /// Leaving this empty stops the base view from turning typed text into a token
	    /// automatically.
	    /// </summary>
	    public override void PerformCompletion()
	    {
            // Disable AutoComplete ordinary behavior 
	    }

	    public override void AddObject(Java.Lang.Object token)
	    {
	        ClearCompletionText();
	        // The cast throws for any token that is not a RecipientTokenJava, and in that case the
	        // base add is never reached.
	        ObjectMirror.Add(((RecipientTokenJava)token).Id);
	        base.AddObject(token);
	    }


	    /// <summary>
	    /// Replaces the whole list, so the order of ids follows the given recipients.
	    /// </summary>
	    public void CleanUpObjectMirror(IEnumerable<RecipientToken> recipients) {
	        ObjectMirror = recipients.Select(a => a.Recipient.Id).ToList();
	    }

        protected override Java.Lang.Object DefaultObject(string completionText)
        {
            return "";
        }
        protected override global::Android.Views.View GetViewForObject(Java.Lang.Object obj)
        {  
	        // Requires Context to be an Activity. The layout takes the parent's layout parameters
	        // but is not attached to the parent.
	        var view = (LinearLayout)((global::Android.App.Activity)Context).LayoutInflater.Inflate(Resource.Layout.TokenFieldItem, (ViewGroup)Parent, false);

	        view.FindViewById<TextView>(Resource.Id.displayValue).Text = ((RecipientTokenJava)obj).ToString();
	        view.FindViewById<TextView>(Resource.Id.InvisibleDelimiterText).Text = ",";

	        var objAsRecipientToken = obj as RecipientTokenJava;
	        var textView = view.FindViewById<TextView>(Resource.Id.displayValue);

            if (textView != null) {
                if (objAsRecipientToken != null) {
                    if (objAsRecipientToken.IsNonRecipient) {
                        // Non-recipient tokens get blue text and a blue border; other tokens keep
                        // the layout's default styling.
                        textView.SetTextColor(ColorResources.BackgroundBlue.ToAndroid());
                        textView.Background = Resources.GetDrawable(Resource.Drawable.BlueBorder);
                    }
                }
                var iconView = view.FindViewById<ImageView>(Resource.Id.icon);
                if (((RecipientTokenJava)obj).IsDNDEnabled) {
                    iconView.Visibility = ViewStates.Visible;
                } else {
                    iconView.Visibility = ViewStates.Gone;
                }
                
	            textView.Clickable = true;
	            // A new handler is attached to each view this method creates.
	            textView.Click += RecipientTokenView_Click;
	        }
            return view;
	    }
	
	    void RecipientTokenView_Click(object sender, EventArgs e)
	    {
	        SelectedTokenTitle = (sender as TextView).Text;
	        PerformClick();
	    }
	}


    public class RecipientTokenJava : Java.Lang.Object
    {
        public bool IsDNDEnabled { get; set; }
        public bool IsNonRecipient { get; set; }
        public string Name { get; set; }
        public Guid Id { get; set; }

        public RecipientTokenJava() {}

        public RecipientTokenJava(string name, Guid id, bool isNonRecipient, bool isDNDEnabled)
        {
            Name = name;
            Id = id;
            IsNonRecipient = isNonRecipient;
            IsDNDEnabled = isDNDEnabled;
        }

        public override string ToString()
        {
            // This name is the text shown on the token and the value read back into
            // SelectedTokenTitle.
            return Name;
        }

    }
}
