namespace Member.NativeApp.ViewModels
{
    using System.Collections.ObjectModel;

    using Member.NativeApp.Content;
    using Member.NativeApp.Models.Enum;

    /// <summary>
    /// Additional Menu ViewModel
    /// </summary>
    public class AdditionalMenuViewModel : BaseViewModel
    {
        /// <summary>
        /// The backing field for the MenuItems property.
        /// </summary>
        private ObservableCollection<SELREBEX.Foundation.Member.DataContracts.Content.MenuItem> menuItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdditionalMenuViewModel"/> class.
        /// </summary>
        public AdditionalMenuViewModel()
        {
            // The collection is a copy of the content provider's additional menu list, so adding
            // or removing items here does not change the source list. This needs
            // ContentProvider.Current and its Datasources to be set before the view model is
            // built.
            this.MenuItems = new ObservableCollection<SELREBEX.Foundation.Member.DataContracts.Content.MenuItem>(ContentProvider.Current.Datasources.AdditionalNavigationMenu);
        }

        /// <summary>
        /// Gets or sets the MenuItems.
        /// </summary>
        public ObservableCollection<SELREBEX.Foundation.Member.DataContracts.Content.MenuItem> MenuItems
        {
            get => this.menuItems;
            set
            {
                // Equality is by reference for the collection, so assigning the same instance
                // raises no change notification.
                if (object.Equals(this.menuItems, value))
                {
                    return;
                }

                this.menuItems = value;
                // The notified name must match the property name exactly or bindings will not
                // refresh.
                this.OnPropertyChanged("MenuItems");
            }
        }
    }
}
