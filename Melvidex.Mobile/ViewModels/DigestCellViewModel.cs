/*
 * Models the rows of a flat conversation digest list. Header cells hold each conversation's
 * collapse state, and spacer and message cells keep a reference to a header Parent and read its
 * state on demand rather than storing their own. The IsSpacer, IsHeader and IsMessageCell flags
 * let a view choose a row template from the cell's runtime type. Collapsing is driven only through
 * CollapseConvo on the header.
 */
using System;

namespace Melvidex.Mobile.ViewModels
{
    public abstract class DigestCellViewModel : BaseViewModel
    {
        public abstract Guid ConversationGuid { get; }
        public abstract bool IsCollapsed { get; }

        protected DigestCellViewModel() { }

        /// <summary>
        /// Each flag is a runtime type test, so a cell of any other subclass reports false for all
        /// three.
        /// </summary>
        public bool IsSpacer
        {
            get { return this is SpacerDigestCellViewModel; }
        }

        public bool IsHeader
        {
            get { return this is HeaderDigestCellViewModel; }
        }

        public bool IsMessageCell
        {
            get { return this is MessageDigestCellViewModel; }
        }
    }

    public class SpacerDigestCellViewModel : DigestCellViewModel
    {
        public SpacerDigestCellViewModel(HeaderDigestCellViewModel parent)
        {
            Parent = parent;
        }

        public override Guid ConversationGuid
        {
            // A spacer belongs to no conversation, so it reports Guid.Empty rather than its
            // parent's id.
            get { return Guid.Empty; }
        }

        public HeaderDigestCellViewModel Parent { get; private set; }

        public override bool IsCollapsed
        {
            // Parent must be non-null, since this dereferences it on every read.
            get { return Parent.IsCollapsed; }
        }
    }

    public class HeaderDigestCellViewModel : DigestCellViewModel
    {
        public const string IsNotCollapsedPropertyName = "IsNotCollapsed";
        bool _isCollapsed = false;

        public string Title
        {
            // Title and ConversationGuid both read Conversation, so it must be assigned before
            // either is read.
            get { return Conversation.Subject; }
        }
        
        public Models.PatientCensus.ConversationListItem Conversation
        {
            get;
            set;
        }

        public override Guid ConversationGuid
        {
            get { return Conversation.ConversationId;  }
        }
        
        public override bool IsCollapsed
        {
            get { return _isCollapsed; }
        }

        public void CollapseConvo(bool collapse)
        {
            // Children see the new state the next time they read it through Parent, because they
            // hold no copy of it.
            _isCollapsed = collapse;

            // Notices go out under the name CollapseConvo and under IsNotCollapsed; IsNotCollapsed
            // is derived from IsCollapsed and has no field of its own.
            RaisePropertyChanged("CollapseConvo");
            RaisePropertyChanged(IsNotCollapsedPropertyName);
        }

        public bool IsNotCollapsed
        {
            get { return !IsCollapsed; }
        }
    }

    public class MessageDigestCellViewModel : DigestCellViewModel
    {
        public MessageDigestCellViewModel(HeaderDigestCellViewModel parent)
        {
            Parent = parent;
        }

        public Models.Messages.DigestMessage Message
        {
            get;
            set;
        }

        public HeaderDigestCellViewModel Parent
        {
            get;
            private set;
        }

        public override Guid ConversationGuid
        {
            get { return Message.ConversationId; }
        }

        public override bool IsCollapsed
        {
            get { return Parent.IsCollapsed; }
        }
    }
}
