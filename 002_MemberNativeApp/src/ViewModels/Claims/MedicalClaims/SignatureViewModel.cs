namespace Member.NativeApp.ViewModels.Claims.MedicalClaims
{
    /// <summary>
    /// Claim step at index 4: the member certifies the claim before it can be confirmed.
    /// </summary>
    public class SignatureViewModel : BaseMedicalClaimPageViewModel
    {
        bool isConfirmed;

        public SignatureViewModel(int pageIndex) : base(pageIndex)
        {
        }

        public bool IsConfirmed
        {
            get => isConfirmed;
            set => SetProperty(ref isConfirmed, value);
        }

        public override bool IsValid()
        {
            return IsConfirmed;
        }
    }
}
