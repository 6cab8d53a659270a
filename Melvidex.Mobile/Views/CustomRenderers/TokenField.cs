/*
 * A Xamarin.Forms view for a token input whose drawing and editing are done by a native renderer.
 * Shared state travels through bindable properties (Label, LabelTextColor, Tokens), and changes to
 * the label or the token collection are passed on as events. The renderer reports typing,
 * deletions and clicks back through the Did* and Notify* methods, which only raise events.
 * Subscribers decide what to do with them, for instance removing a token from Tokens. The Tag,
 * Role, RecipientToken and RoleUser classes wrap different models as tokens with a common
 * DisplayName.
 */
using System;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Models.Wizard;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Services;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class TokenField : View
    {
        /// <summary>
        /// Defaults to 72. It is a plain field, so changing it triggers no layout pass; call
        /// Remeasure afterwards.
        /// </summary>
        private int _maxHeightiOS = 72;
		
		public int MaxHeightiOS
		{
			get { return _maxHeightiOS; }
			set { _maxHeightiOS = value; }
		}

		/// <summary>
		/// InvalidateMeasure makes the layout measure this view again, for example after its
		/// content changed height.
		/// </summary>
		public void Remeasure()
		{
			InvalidateMeasure();
		}

        public TokenField()
        {
        }

        /// <summary>
        /// Raised by CollapseTokenView for the renderer to collapse its native view.
        /// </summary>
        public event EventHandler NativeCollapseView;
        public void CollapseTokenView()
        {
            if (NativeCollapseView != null)
                NativeCollapseView(this, EventArgs.Empty);
        }

        public event EventHandler OnRefreshSize;
        public void NativeRefreshSize()
        {
            OnRefreshSize?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A plain flag with no notification; nothing in this class sets it.
        /// </summary>
        public bool IsCollapsed { get; set; }

        /// <summary>
        /// Defaults to "To:". Xamarin.Forms calls the changed callback only when the new value
        /// differs from the old one, so setting the same label raises no LabelChanged.
        /// </summary>
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(
            propertyName: "Label",
            returnType: typeof(string),
            declaringType: typeof(TokenField),
            defaultValue: "To:",
            defaultBindingMode: BindingMode.Default,
            propertyChanged: HandleLabelChanged);

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        /// <summary>
        /// The cast holds because the property is declared on TokenField only.
        /// </summary>
        protected static void HandleLabelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((TokenField)bindable).HandleLabelChanged(oldValue, newValue);
        }

        protected void HandleLabelChanged(object oldValue, object newValue)
        {
            NotifyLabelChanged((string)newValue);
        }
        /// <summary>
        /// Has no changed callback, so none of this class's events reports a new colour.
        /// </summary>
        public static readonly BindableProperty LabelTextColorProperty = BindableProperty.Create(
            propertyName: "LabelTextColor",
            returnType: typeof(Color),
            declaringType: typeof(TokenField),
            defaultValue: ColorResources.LighterGreyText,
            defaultBindingMode: BindingMode.Default);

        public Color LabelTextColor
        {
            get { return (Color)GetValue(LabelTextColorProperty); }
            set { SetValue(LabelTextColorProperty, value); }
        }

        /// <summary>
        /// The default-value creator gives each instance its own collection and subscribes
        /// ItemCollectionChanged directly. This is needed because the propertyChanged callback does
        /// not run for a default value, so HandleItemsChanged would never attach to it. Once Tokens
        /// is replaced, HandleItemsChanged receives this default collection as oldValue and
        /// detaches from it.
        /// </summary>
        public static readonly BindableProperty TokensProperty = BindableProperty.Create(
            propertyName: "Tokens",
            returnType: typeof(ObservableCollection<TokenFieldToken>),
            declaringType: typeof(TokenField),
            defaultValueCreator: bindable =>
            {
                var tokens = new ObservableCollection<TokenFieldToken>();
                tokens.CollectionChanged += ((TokenField)bindable).ItemCollectionChanged;
                return tokens;
            },
            defaultBindingMode: BindingMode.Default,
            propertyChanged: HandleItemsChanged);

        public ObservableCollection<TokenFieldToken> Tokens
        {
            get { return (ObservableCollection<TokenFieldToken>)GetValue(TokensProperty); }
            set { SetValue(TokensProperty, value); }
        }

        protected static void HandleItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((TokenField)bindable).HandleItemsChanged(oldValue, newValue);
        }

        /// <summary>
        /// The casts hold because the property's type is ObservableCollection. Setting Tokens to
        /// null detaches from the old collection but raises no ListChanged.
        /// </summary>
        protected void HandleItemsChanged(object oldValue, object newValue)
        {
            // Remove handler from old value if old value was not null 
            if (oldValue != null)
                ((INotifyCollectionChanged)oldValue).CollectionChanged -= ItemCollectionChanged;

            // Add handler for new ItemSource if new value is not null 
            if (newValue != null)
            {
                ((INotifyCollectionChanged)newValue).CollectionChanged += ItemCollectionChanged;
                // Tells listeners the whole collection was swapped, as opposed to the per-item
                // changes sent through CollectionChanged.
                NotifyListChanged();
            }
        }

        public event EventHandler ListChanged;
        public void NotifyListChanged()
        {
            if (ListChanged != null)
                ListChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Passes each change to the current collection on with its original arguments, so
        /// listeners see the same action and indices.
        /// </summary>
        protected void ItemCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyItemsChanged(e);
        }

        public event EventHandler<LabelChangedEventArgs> LabelChanged;
        public void NotifyLabelChanged(string label)
        {
            if (LabelChanged != null)
                LabelChanged(this, new LabelChangedEventArgs(label));
        }

        public event EventHandler<NotifyCollectionChangedEventArgs> CollectionChanged;
        public void NotifyItemsChanged(NotifyCollectionChangedEventArgs args)
        {
            if (CollectionChanged != null)
                CollectionChanged(this, args);
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        /// <summary>
        /// Raises TextChanged with both the old and the new text.
        /// </summary>
        public void NotifyTextChanged(string oldText, string newText)
        {
            if (TextChanged != null)
                TextChanged(this, new TextChangedEventArgs(oldText, newText));
        }

        public event EventHandler<DeleteTokenEventArgs> DeleteAtIndex;
        public void NotifyDeleteTokenAtIndex(int indexToDelete)
        {
            if (DeleteAtIndex != null)
                DeleteAtIndex(this, new DeleteTokenEventArgs(indexToDelete));
        }

        public event EventHandler<DeleteTokenIdEventArgs> DeleteWithId;
        public void NotifyDeleteTokenWithId(Guid id)
        {
            if (DeleteWithId != null)
                DeleteWithId(this, new DeleteTokenIdEventArgs(id));
        }

        public event EventHandler<EventArgs> EnableFirstResponderiOS;
        void NotifyEnableFirstResponderiOS()
        {
            if (EnableFirstResponderiOS != null)
                EnableFirstResponderiOS(this, new EventArgs());
        }

        public event EventHandler<EventArgs> DisableFirstResponderiOS;
        void NotifyDisableFirstResponderiOS()
        {
            if (DisableFirstResponderiOS != null)
                DisableFirstResponderiOS(this, new EventArgs());
        }

        /// <summary>
        /// On iOS the renderer is asked through an event to make its native view the first
        /// responder; other platforms use the Forms Focus call.
        /// </summary>
        public void ForceFocus()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                NotifyEnableFirstResponderiOS();
            }
            else
            {
                Focus();
            }
        }

        public void ForceUnfocus()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                NotifyDisableFirstResponderiOS();
            }
            else
            {
                Unfocus();
            }
        }

        /// <summary>
        /// Null until DidChangeText is first called.
        /// </summary>
        private string _inputText;

        public string InputText { get { return _inputText; } }

        /// <summary>
        /// The previous text is kept before overwriting so both can be reported; on the first call
        /// the old text is null.
        /// </summary>
        public void DidChangeText(string text)
        {
            var oldText = _inputText;
            _inputText = text;

            NotifyTextChanged(oldText, _inputText);
        }

        /// <summary>
        /// Only raises the event; Tokens is left unchanged, so removal is up to the subscriber.
        /// </summary>
        public void DidDeleteTokenAtIndex(int index)
        {
            NotifyDeleteTokenAtIndex(index);
        }

        public void DidDeleteTokenWithId(Guid id)
        {
            NotifyDeleteTokenWithId(id);
        }

        /// <summary>
        /// Carries a token string supplied by the caller of NotifyClick.
        /// </summary>
        public event EventHandler<TokenClickEventArgs> Click;

        public void NotifyClick(string tokenString)
        {
            if (Click != null)
                Click(this, new TokenClickEventArgs(tokenString));
        }
    }

    public class TokenClickEventArgs : EventArgs
    {
        public string Token { get; set; }

        public TokenClickEventArgs(string token)
        {
            Token = token;
        }

    }
    /// <summary>
    /// The argument type of TokenFieldToken.Click, which passes an empty string.
    /// </summary>
    public class ClickEventArgs : EventArgs
    {
        public string Token { get; set; }

        public ClickEventArgs(string token)
        {
            Token = token;
        }
    }

    public class LabelChangedEventArgs : EventArgs
    {
        public string Label { get; set; }

        public LabelChangedEventArgs(string label)
        {
            Label = label;
        }
    }

    public class DeleteTokenEventArgs : EventArgs
    {
        public int IndexToDelete { get; set; }

        public DeleteTokenEventArgs(int index)
        {
            IndexToDelete = index;
        }
    }

    public class DeleteTokenIdEventArgs : EventArgs
    {
        public Guid IdToDelete { get; set; }

        public DeleteTokenIdEventArgs(Guid id)
        {
            IdToDelete = id;
        }
    }

    /// <summary>
    /// Base for every token kind. The two-argument constructor leaves IsNonRecipient and
    /// IsDNDEnabled false, and the parameterless one also leaves Id as Guid.Empty.
    /// </summary>
    public abstract class TokenFieldToken
    {
        public abstract string DisplayName { get; }

        public bool IsDNDEnabled { get; set; }
        public Guid Id { get; set; }
        public bool IsRequired { get; set; }
        public bool IsNonRecipient { get; set; }

        public TokenFieldToken(bool isRequired, Guid id)
        {
            IsRequired = isRequired;
            Id = id;
        }


        public TokenFieldToken(bool isRequired, Guid id, bool isNonRecipient, bool isDNDEnabled)
        {
            IsRequired = isRequired;
            Id = id;
            IsNonRecipient = isNonRecipient;
            IsDNDEnabled = isDNDEnabled;
        }

        public TokenFieldToken()
        {
        }

        public event EventHandler<ClickEventArgs> Click;

        /// <summary>
        /// Always sends an empty token string; subscribers identify the token through the sender.
        /// </summary>
        public void NotifyClick()
        {
            if (Click != null)
                Click(this, new ClickEventArgs(""));
        }
    }

    /// <summary>
    /// The constructor reads tagReadModel.Id while calling base, so a null model throws before
    /// anything is assigned.
    /// </summary>
    public class Tag : TokenFieldToken
    {
        public override string DisplayName { get { return TagReadModel.Name; } }

        public TagReadModel TagReadModel { get; private set; }

        public Tag(TagReadModel tagReadModel, bool isRequired) : base(isRequired, tagReadModel.Id)
        {
            TagReadModel = tagReadModel;
        }
    }

    public class Role : TokenFieldToken
    {
        public override string DisplayName
        {
            get
            {
                // Yields an empty name for the placeholder made by the three-argument constructor.
                return RoleItemReadModel != null ? RoleItemReadModel.DisplayName : "";
            }
        }

        public RoleItemReadModel RoleItemReadModel { get; private set; }

        public Role(RoleItemReadModel roleItemReadModel, bool isRequired) : base(isRequired, roleItemReadModel.Id)
        {
            RoleItemReadModel = roleItemReadModel;
        }

        /// <summary>
        /// Ignores all three arguments and builds a placeholder that is not required, has
        /// Guid.Empty as Id and has no model.
        /// </summary>
        public Role(bool dont, string use, bool thisConstuctor) : base(false, Guid.Empty)
        {
            RoleItemReadModel = null;
        }
    }

    public class RecipientToken : TokenFieldToken
    {
        public override string DisplayName
        {
            get
            {
                // Appends the resolver's text for the recipient to the name, and recomputes it on
                // every read.
                return Recipient.Name + FetchRecipientCountText(Recipient);
            }
        }

        string FetchRecipientCountText(RecipientForConversation recipient)
        {
            return Bootstraper.ObjectMappers.CustomResolvers.RecipientResolver.ResolveString(recipient);
        }

        public RecipientForConversation Recipient { get; private set; }

        /// <summary>
        /// IsNonRecipient is true only when Type is set and is not "Recipient". For example, Type
        /// "Group" gives true, while a null Type gives false. The recipient's DND flag becomes
        /// IsDNDEnabled.
        /// </summary>
        public RecipientToken(RecipientForConversation recipient, bool isRequired) : base(isRequired, recipient.Id, recipient.Type != null && !recipient.Type.Equals("Recipient") ? true : false, recipient.DND)
        {
            Recipient = recipient;
        }
    }

    /// <summary>
    /// Built through the parameterless base constructor, so Id stays Guid.Empty unless assigned.
    /// That Id is also what the avatar URL uses.
    /// </summary>
    public class RoleUser : TokenFieldToken
    {
        public override string DisplayName
        {
            get { return Name; }
        }

        public string Name { get; set; }

        public string Title { get; set; }

        public UriImageSource GravatarUri
        {
            get
            {
                // Each read builds a new URL and image source from Id and 40 converted to device
                // pixels. The result is cached for 30 seconds, and a malformed URL string makes
                // the Uri constructor throw.
                var stringURL = UrlService.GetUserAvatar(Id, DependencyService.Get<IPlatformService>().ConvertDPToPixels(40));
                //Convert dp to pixels to get resolution based on device so images are not low quality
                return new UriImageSource
                {
                    Uri = new Uri(stringURL),
                    CachingEnabled = true,
                    CacheValidity = new TimeSpan(0, 0, 30)
                };
            }

        }
    }
}
