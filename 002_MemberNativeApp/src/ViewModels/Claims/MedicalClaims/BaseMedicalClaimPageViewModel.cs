/*
 * Base class for each step of the medical claim wizard. It records the step's position, passed in
 * through the constructor, and offers a validation hook that the wizard calls before it advances.
 * Steps that need no checks keep the default, which always passes.
 */
using Member.NativeApp;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels.General;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;

namespace Member.NativeApp.ViewModels.Claims.MedicalClaims
{
    public class BaseMedicalClaimPageViewModel : BaseViewModel
    {
        #region - Constructor -

        public BaseMedicalClaimPageViewModel(int pageIndex)
        {
            PageNumber = pageIndex;
        }

        #endregion

        #region -Public Properties-

        int pageNumber = 0;
        public int PageNumber
        {
            get
            {
                return pageNumber;
            }

            set
            {
                if (pageNumber == value) return;
                pageNumber = value;
                OnPropertyChanged(nameof(PageNumber));
            }
        }


        #endregion

        #region -Public Methods -

        public virtual bool IsValid()
        {
            return true;
        }

        #endregion

    }
}
