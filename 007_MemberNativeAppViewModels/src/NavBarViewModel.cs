namespace Member.NativeApp.ViewModels
{
    using System.Collections.ObjectModel;

    using Member.NativeApp.Content;
    using Member.NativeApp.Models.Enum;

    /// <summary>
    /// Bottom Nav Bar View Model.
    /// </summary>
    public class NavBarViewModel : BaseViewModel
    {
        /// <summary>
        /// The backing field for the NavigationMenu property.
        /// </summary>
        private ObservableCollection<SELREBEX.Foundation.Member.DataContracts.Content.MenuItem> navigationMenu;

        /// <summary>
        /// Initializes a new instance of the <see cref="NavBarViewModel"/> class.
        /// </summary>
        public NavBarViewModel()
        {
            // This copies the content provider's bottom menu, so ContentProvider.Current and its
            // Datasources must be set before this view model is built.
            this.NavigationMenu = new ObservableCollection<SELREBEX.Foundation.Member.DataContracts.Content.MenuItem>(ContentProvider.Current.Datasources.BottomNavigationMenu);
        }

        /// <summary>
        /// Gets or sets the NavigationMenu.
        /// </summary>
        public ObservableCollection<SELREBEX.Foundation.Member.DataContracts.Content.MenuItem> NavigationMenu
        {
            get => this.navigationMenu;
            set
            {
                // The collection is compared by reference; changes made inside the same collection
                // are reported by the collection itself, not here.
                if (object.Equals(this.navigationMenu, value))
                {
                    return;
                }

                this.navigationMenu = value;
                this.OnPropertyChanged("NavigationMenu");
            }
        }
    }
}
