namespace Member.NativeApp.ViewModels
{
    /// <summary>
    /// The settings ViewModel.
    /// </summary>
    public class SettingsViewModel : BaseViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsViewModel"/> class.
        /// </summary>
        public SettingsViewModel()
        {
        }
    }
}
