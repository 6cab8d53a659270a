/*
 * Defines the rows of a filter description list. Each row kind sets exactly one of the header,
 * cell or sub-cell flags in its constructor, and the flags cannot be changed from outside.
 */
using System;

namespace Melvidex.Mobile.ViewModels.PatientCensus
{
    public abstract class FilterDescriptionListItemViewModel
    {
        public string Content { get; set; }
        public bool IsHeader { get; protected set; }
        public bool IsCell { get; protected set; }
        public bool IsSubCell { get; protected set; }
    }

    public class FilterDescriptionListItemHeaderViewModel : FilterDescriptionListItemViewModel
    {
        public FilterDescriptionListItemHeaderViewModel(string content)
        {
            IsHeader = true;
            // Header text is upper-cased with the invariant culture; null content stays null.
            Content = content?.ToUpperInvariant();
        }
    }

    public class FilterDescriptionListItemCellViewModel : FilterDescriptionListItemViewModel
    {
        public FilterDescriptionListItemCellViewModel(string content)
        {
            // Cells and sub-cells keep their text exactly as given.
            IsCell = true;
            Content = content;
        }
    }

    public class FilterDescriptionListItemSubCellViewModel : FilterDescriptionListItemViewModel
    {

        public FilterDescriptionListItemSubCellViewModel(string content)
        {
            IsSubCell = true;
            Content = content;
        }
    }
}
