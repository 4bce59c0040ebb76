namespace Member.NativeApp.ViewModels.Claims
{
    /// <summary>
    /// One claim filter choice: a member filter has only a Title, a status filter also a Status.
    /// </summary>
    public class ClaimsFilterViewModel : BaseViewModel
    {
        string status;
        bool selected;

        public string Status
        {
            get => status;
            set => SetProperty(ref status, value);
        }

        public bool Selected
        {
            get => selected;
            set => SetProperty(ref selected, value);
        }
    }
}
