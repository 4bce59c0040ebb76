using Xamarin.Forms;

namespace Member.NativeApp.ViewModels.Claims.MedicalClaims
{
    /// <summary>
    /// Outcome of a claim submission; Ok closes the result and, after a success, the claim form.
    /// </summary>
    public class SubmissionResultViewModel : BaseViewModel
    {
        public SubmissionResultViewModel()
        {
            ConfirmButtonCommand = new RelayCommand(async () =>
            {
                var navigation = Application.Current.MainPage.Navigation;
                await navigation.PopModalAsync();
                if (IsSubmitted)
                    await navigation.PopAsync();
            });
        }

        public bool IsSubmitted { get; set; }

        public string SelectedMember { get; set; }

        public RelayCommand ConfirmButtonCommand { get; }
    }
}
