/*
 * View model for one selectable option: a fixed title plus a selection flag that views can bind
 * to.
 */
namespace Melvidex.Mobile.ViewModels
{
    class RadioOptionViewModel : MelvidexBaseViewModel
    {
        public string Title { get; }

        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Notifies only on a real change, so the constructor's default false raises
                // nothing.
                if (value != _isSelected)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }

        public RadioOptionViewModel(string title, bool isSelected = false)
        {
            Title = title;
            IsSelected = isSelected;
        }

        public override void Dispose()
        {
        }
    }
}
