/*
 * Shows a checkbox list in two states. When collapsed it shows the first initialItemsCount
 * entries, and when expanded it shows all of them. UpdateVisibleList rebuilds VisibleList and
 * raises the footer and button flags whenever the collection changes or the state toggles. The
 * remaining methods read or reset selection, replace click actions on all current entries, and
 * clone the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Member.NativeApp.ViewModels.General
{
    /// <summary>
    /// A checkbox list that shows its first initialItemsCount entries until "more" is tapped.
    /// VisibleList is rebuilt on every change of ItemsList.
    /// </summary>
    public class ExpandableListViewModel : BaseViewModel, ICloneable
    {
        private readonly int initialItemsCount;
        /// <summary>
        /// This starts false, so a new list or a clone opens collapsed.
        /// </summary>
        private bool isExpanded;
        private List<CheckBoxViewModel> visibleList;

        public ExpandableListViewModel(IEnumerable<CheckBoxViewModel> items, int initialItemsCount)
        {
            this.initialItemsCount = initialItemsCount;
            ItemsList = new ObservableCollection<CheckBoxViewModel>(items);
            // Only adding, removing or replacing entries triggers a rebuild. Changing IsSelected
            // on an entry does not.
            ItemsList.CollectionChanged += (sender, e) => UpdateVisibleList();
            ViewMoreButtonCommand = new RelayCommand(() =>
            {
                // Toggling means a second tap collapses the list again.
                isExpanded = !isExpanded;
                UpdateVisibleList();
            });
            // The first build runs here so VisibleList is not null when the view binds.
            UpdateVisibleList();
        }

        public ObservableCollection<CheckBoxViewModel> ItemsList { get; }

        public List<CheckBoxViewModel> VisibleList
        {
            get => visibleList;
            private set
            {
                visibleList = value;
                OnPropertyChanged(nameof(VisibleList));
            }
        }

        /// <summary>
        /// For example, with 5 entries and an initial count of 3, the footer shows, the collapsed
        /// view lists 3 entries, and the expanded view lists 5.
        /// </summary>
        public bool IsFooterVisible => ItemsList.Count > initialItemsCount;

        public bool IsMoreButtonVisible => !isExpanded;

        public RelayCommand ViewMoreButtonCommand { get; }

        /// <summary>
        /// The codes (AdditionalInfo) of the selected entries.
        /// </summary>
        public IEnumerable<string> GetSelectedItems()
        {
            // ToList takes a snapshot, so later selection changes don't alter the returned
            // sequence.
            return ItemsList.Where(i => i.IsSelected).Select(i => i.AdditionalInfo).ToList();
        }

        public void ClearSelection()
        {
            foreach (var item in ItemsList)
            {
                item.IsSelected = false;
            }
        }

        public void AddSelectedClickActionToAllItems(Action action)
        {
            foreach (var item in ItemsList)
            {
                // This overwrites any action given at construction. Entries added afterwards keep
                // their own actions.
                item.SelectedClickAction = action;
            }
        }

        public void AddDeselectedClickActionToAllItems(Action action)
        {
            foreach (var item in ItemsList)
            {
                item.DeselectedClickAction = action;
            }
        }

        public object Clone()
        {
            // Each entry is cloned with its selection and actions, but the expanded state is not
            // copied.
            return new ExpandableListViewModel(ItemsList.Select(i => (CheckBoxViewModel)i.Clone()), initialItemsCount);
        }

        private void UpdateVisibleList()
        {
            // If initialItemsCount exceeds the count, Take returns every entry.
            VisibleList = isExpanded ? ItemsList.ToList() : ItemsList.Take(initialItemsCount).ToList();
            OnPropertyChanged(nameof(IsFooterVisible));
            OnPropertyChanged(nameof(IsMoreButtonVisible));
        }
    }
}
