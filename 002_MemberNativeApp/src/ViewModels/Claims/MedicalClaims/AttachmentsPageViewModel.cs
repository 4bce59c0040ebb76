/*
 * Wizard step that holds the list of files uploaded for a medical claim and stops the wizard from
 * moving on until at least one file is attached. It creates its own UploadViewModel. Its IsValid
 * override writes the error flag and message onto that model, so the upload view can show why the
 * step failed.
 */
using Member.NativeApp;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels.General;
using Microsoft.AppCenter.Analytics;
using System;
using Xamarin.Forms;

namespace Member.NativeApp.ViewModels.Claims.MedicalClaims
{
    public class AttachmentsPageViewModel : BaseMedicalClaimPageViewModel
    {
        #region - Constructor -

        public AttachmentsPageViewModel(int index) : base(index)
        {
            UploadViewModel = new UploadViewModel();
        }

        #endregion
        #region -Public Properties-

        UploadViewModel uploadViewModel;
        public UploadViewModel UploadViewModel
        {
            get
            {
                return uploadViewModel;
            }

            set
            {
                if (Equals(uploadViewModel, value))
                {
                    return;
                }

                uploadViewModel = value;
                OnPropertyChanged(nameof(UploadViewModel));
            }
        }

        #endregion

        public override bool IsValid()
        {
            // An empty FileCollection (count 0) sets ShowNoFileException, raises UploadError with
            // the localized minimum-upload message and returns false. One or more files return
            // true.
            UploadViewModel.ShowNoFileException = UploadViewModel.FileCollection.Count < 1;

            if (UploadViewModel.ShowNoFileException)
            {
                UploadViewModel.UploadError = true;
                UploadViewModel.ErrorMessage = DictionaryProvider["claims.medicalClaimsForm.uploadMinimumError"];
            }

            return !UploadViewModel.ShowNoFileException;              
        }
    }
}
