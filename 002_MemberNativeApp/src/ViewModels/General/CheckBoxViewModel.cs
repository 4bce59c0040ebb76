using System;

namespace Member.NativeApp.ViewModels.General
{
    /// <summary>
    /// One selectable filter entry. AdditionalInfo carries the code sent to the service; a sub-item
    /// is listed indented under its parent entry.
    /// </summary>
    public class CheckBoxViewModel : BaseViewModel, ICloneable
    {
        private bool isSelected;

        public CheckBoxViewModel(string text, string additionalInfo = null, Action selectedClickAction = null, Action deselectedClickAction = null, bool isSubitem = false)
        {
            Name = text;
            AdditionalInfo = additionalInfo;
            SelectedClickAction = selectedClickAction;
            DeselectedClickAction = deselectedClickAction;
            IsSubitem = isSubitem;
            SelectCommand = new RelayCommand(Toggle);
        }

        public string Name { get; }

        public string AdditionalInfo { get; set; }

        public bool IsSubitem { get; }

        public int Index { get; set; }

        public Action SelectedClickAction { get; set; }

        public Action DeselectedClickAction { get; set; }

        public RelayCommand SelectCommand { get; }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected == value)
                {
                    return;
                }

                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// The new state is set before the click action runs, so the action sees it.
        /// </summary>
        private void Toggle()
        {
            IsSelected = !IsSelected;
            (IsSelected ? SelectedClickAction : DeselectedClickAction)?.Invoke();
        }

        public object Clone()
        {
            return new CheckBoxViewModel(Name, AdditionalInfo, SelectedClickAction, DeselectedClickAction, IsSubitem)
            {
                Index = Index,
                IsSelected = IsSelected
            };
        }
    }
}
