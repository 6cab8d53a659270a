/*
 * View model for one tag category section of the wizard. It holds the tags chosen for the category
 * and asks the parent WizardViewModel to revalidate its Next button whenever the tags or the team
 * choice change. A team section shows yes/no radio buttons and hides its tags until yes is chosen;
 * choosing no clears the tags. Changes to the tag list raise notifications for Tags, TagTokens and
 * TagViewLabel, which are all built from the same underlying list. Tags are unique by
 * TagReadModel.Id, and the public methods never remove a required tag.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Melvidex.Mobile.Models.Wizard;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;

namespace Melvidex.Mobile.ViewModels
{
    public class TagCategorySection : MelvidexBaseViewModel
    {
        private WizardViewModel _parent;
        private bool _hasTeam;
        private bool _disableTeamToggle;
        private ObservableCollection<Tag> _tags = new ObservableCollection<Tag>();
        private const string ShowYesNoRadioButtonsPropertyName = "ShowYesNoRadioButtons";
        private const string IsVisiblePropertyName = "IsVisible";
        private const string HasTeamImageSourcePropertyName = "HasTeamImageSource";
        private const string HasNoTeamImageSourcePropertyName = "HasNoTeamImageSource";
        public const string TagViewLabelPropertyName = "TagViewLabel";
        private readonly ICommand _yesCommand;
        private readonly ICommand _noCommand;
        public const string TagsPropertyName = "Tags";
        public const string TagTokensPropertyName = "TagTokens";


        public bool IsTeam { get; private set; }

        /// <summary>
        /// The row is taller when the radio buttons show: 40 instead of 20.
        /// </summary>
        public GridLength YesNoHeight => new GridLength(ShowYesNoRadioButtons ? 40 : 20);

        public bool HasTeam
        {
            get { return _hasTeam; }
            set
            {
                _hasTeam = value;
                // Answering no discards any tags already chosen.
                if (!_hasTeam)
                {
                    ClearTags();
                }

                _parent.ValidateTagsNextButton();
                // IsVisible and the two image-source properties are computed from HasTeam, so
                // their change notifications are raised here as well.
                RaisePropertyChanged(nameof(HasTeam));
                RaisePropertyChanged(IsVisiblePropertyName);
                RaisePropertyChanged(HasTeamImageSourcePropertyName);
                RaisePropertyChanged(HasNoTeamImageSourcePropertyName);
            }
        }

        public bool DisableTeamToggle
        {
            get { return _disableTeamToggle; }
            set
            {
                _disableTeamToggle = value;
                RaisePropertyChanged(nameof(DisableTeamToggle));
                // ShowYesNoRadioButtons depends on this flag; IsTeam is set only in the
                // constructor, so no other setter needs to raise it.
                RaisePropertyChanged(ShowYesNoRadioButtonsPropertyName);
            }
        }

        public bool ShowYesNoRadioButtons => !DisableTeamToggle && IsTeam;

        /// <summary>
        /// Non-team sections are always visible; a team section becomes visible only after yes is
        /// chosen.
        /// </summary>
        public bool IsVisible => !IsTeam || (IsTeam && HasTeam);

        public string HasTeamImageSource => HasTeam ? "radio_btn_selected" : "radio_btn_deselected";

        public string HasNoTeamImageSource => HasTeam ? "radio_btn_deselected" : "radio_btn_selected";

        void YesClicked()
        {
            HasTeam = true;
        }

        void NoClicked()
        {
            HasTeam = false;
        }

        public string Title { get; private set; }

        public bool IsRequired { get; private set; }

        public FormattedString TagViewLabel
        {
            get
            {
                var formattedString = new FormattedString();
                if (_tags != null && _tags.Any())
                {
                    // Joins tag names in list order; for example, tags A and B give "A, B". With
                    // no tags, the label is an empty FormattedString.
                    var tagString = _tags.Select(a => a.TagReadModel.Name)
                        .Aggregate((current, next) => current + ", " + next);
                    formattedString.Spans.Add(ComposeMessageViewModel.MakeDarkGreySpan(tagString));
                }
                return formattedString;
            }
        }

        public ICommand YesCommand => _yesCommand;

        public ICommand NoCommand => _noCommand;

        /// <summary>
        /// Sections built from a read model are never team sections.
        /// </summary>
        public TagCategorySection(WizardViewModel parent, TagCategoryReadModel tagCategoryReadModel) :
            this(parent, tagCategoryReadModel.Name, tagCategoryReadModel.Required, false)
        {

        }

        public TagCategorySection(WizardViewModel parent, string name, bool isRequired, bool isTeam)
        {
            _yesCommand = new Command(YesClicked);
            _noCommand = new Command(NoClicked);


            _parent = parent;
            IsTeam = isTeam;
            // Team sections keep IsRequired false and a plain title. Other sections get "
            // (optional)" appended when not required, so "Tags" becomes "Tags (optional)".
            if (IsTeam)
            {
                Title = name;
            }
            else
            {
                IsRequired = isRequired;
                Title = name + (!IsRequired ? " (optional)" : "");
            }

            // Any add, remove or clear on the list notifies both collection properties, which are
            // rebuilt on every read.
            _tags.CollectionChanged += (sender, e) =>
            {
                RaisePropertyChanged(TagsPropertyName);
                RaisePropertyChanged(TagTokensPropertyName);
            };
        }

        /// <summary>
        /// Returns a new read-only wrapper over the same list on every access.
        /// </summary>
        public ReadOnlyObservableCollection<Tag> Tags => new ReadOnlyObservableCollection<Tag>(_tags);

        /// <summary>
        /// Returns a new copy of the current tags on every access, so edits to the copy do not
        /// change this section.
        /// </summary>
        public ObservableCollection<TokenFieldToken> TagTokens => new ObservableCollection<TokenFieldToken>(_tags);

        public void AddTag(TagReadModel tagModel)
        {
            AddTag(tagModel, false);
        }

        public void AddTag(Tag tag)
        {
            // A tag whose TagReadModel.Id is already present is ignored.
            if (_tags.Any(a => a.TagReadModel.Id == tag.TagReadModel.Id))
                return;
            _tags.Add(tag);
            RaisePropertyChanged(TagViewLabelPropertyName);
            RaiseParentNextButtonUpdate();
        }

        public void AddTag(TagReadModel tagModel, bool isRequired)
        {
            if (_tags.Any(a => a.TagReadModel.Id == tagModel.Id))
                return;
            // The model is wrapped in a new Tag that carries the given required flag.
            _tags.Add(new Tag(tagModel, isRequired));
            RaisePropertyChanged(TagViewLabelPropertyName);
            RaiseParentNextButtonUpdate();
        }

        public void ClearTags()
        {
            _tags.Clear();
            RaisePropertyChanged(TagViewLabelPropertyName);
            RaiseParentNextButtonUpdate();
        }

        public void RemoveTag(Guid id)
        {
            // Does nothing when no tag has this Id.
            var targetTag = (from a in _tags where a.TagReadModel.Id == id select a).FirstOrDefault();
            if (targetTag != null)
                RemoveTag(targetTag, false);
        }

        public void RemoveTag(Tag tag)
        {
            RemoveTag(tag, false);
        }

        void RemoveTag(Tag tag, bool canDeleteRequired)
        {
            // The tag must be in the list; otherwise IndexOf returns -1 and the indexer throws
            // ArgumentOutOfRangeException.
            var index = _tags.IndexOf(tag);
            RemoveTag(index, canDeleteRequired);
        }

        public void RemoveTag(int index)
        {
            RemoveTag(index, false);
        }

        void RemoveTag(int index, bool canDeleteRequired)
        {
            // The public overloads pass false, so a required tag stays in the list. The else
            // branch raises the collection notifications again, so bound views reread the
            // unchanged list.
            if (!_tags[index].IsRequired || canDeleteRequired)
            {
                _tags.RemoveAt(index);
            }
            else
            {
                RaisePropertyChanged(TagsPropertyName);
                RaisePropertyChanged(TagTokensPropertyName);
            }
            // The label and the parent's Next button are refreshed whether or not anything was
            // removed.
            RaisePropertyChanged(TagViewLabelPropertyName);
            RaiseParentNextButtonUpdate();
        }

        private void RaiseParentNextButtonUpdate()
        {
            _parent.ValidateTagsNextButton();
        }

        public override void Dispose()
        {
        }
    }
}
