/*
 * Runs the five-step online medical claim wizard and sends the finished claim. The constructor
 * builds the patient, procedures, attachments, provider and signature step models with indexes 0
 * to 4 and keeps them in PageList. CurrentPageNumber selects the visible step, and the
 * button-visibility properties are computed from it. Next advances only when the current step's
 * IsValid passes, and it logs analytics for the step being entered. Submit shows a loading popup,
 * flattens every step's data and attached files into one multipart form, posts it through
 * IClaimsService and then opens a result modal.
 */
using Autofac;
using Member.NativeApp.Services;
using Member.NativeApp.Services.Claims;
using Member.NativeApp.ViewModels.General;
using Member.NativeApp.Views;
using Member.NativeApp.Views.Componenets.Claims.MedicalClaims;
using Member.NativeApp.Views.Controls;
using Member.NativeApp.Views.Popups;
using Microsoft.AppCenter.Analytics;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Member.NativeApp.ViewModels.Claims.MedicalClaims
{
    public class MedicalClaimOnlineViewModel : BaseViewModel
    {

        #region - Private Fields -
        /// <summary>
        /// Resolved once from App.Container in the constructor and used only by
        /// SubmitMedicalClaimForm to post the form.
        /// </summary>
        readonly IClaimsService claimsService;
        #endregion

        #region - Constructor -

        public MedicalClaimOnlineViewModel()
        {
            claimsService = App.Container.Resolve<IClaimsService>();

            // The index passed to each step matches its position in PageList below. DoNextCommand
            // indexes PageList by CurrentPageNumber and ConfirmButtonVisibility tests for 4, so
            // any reordering of the steps must keep the numbers, the list order and that test in
            // agreement.
            PatientPage = new PatientsDiagnisisViewModel(0);
            ProceduresPage = new ProceduresPageViewModel(1);
            AttachmentsPage = new AttachmentsPageViewModel(2);
            ProviderPage = new ProviderPageViewModel(3);
            SignaturePage = new SignatureViewModel(4);
            PageList = new List<BaseMedicalClaimPageViewModel>() { PatientPage, ProceduresPage, AttachmentsPage, ProviderPage, SignaturePage };

            // The currentPageNumber field already starts at 0, so this assignment meets the
            // equality check in the setter and raises no change notifications; the same holds for
            // Test.
            CurrentPageNumber = 0;
            Test = 0;
            // Next and Back run synchronously. The submit lambda awaits DoSubmitCommand, which
            // catches its own exceptions.
            NextButtonCommand = new RelayCommand(DoNextCommand);
            BackButtonCommand = new RelayCommand(DoBackCommand);
            SubmitButtonCommand = new RelayCommand(async () => await DoSubmitCommand());
        }

        #endregion

        #region -Public Properties-


        /// <summary>
        /// Holds the steps in display order; CurrentPageNumber is an index into this list.
        /// </summary>
        List<BaseMedicalClaimPageViewModel> pageList;
        public List<BaseMedicalClaimPageViewModel> PageList
        {
            get
            {
                return pageList;
            }

            set
            {
                if (Equals(pageList, value))
                {
                    return;
                }

                pageList = value;
                // NextButtonVisibility reads PageList.Count, so it is raised again whenever the
                // list is replaced.
                OnPropertyChanged(nameof(NextButtonVisibility));
                OnPropertyChanged(nameof(PageList));
            }
        }

        PatientsDiagnisisViewModel patientPage;
        public PatientsDiagnisisViewModel PatientPage
        {
            get
            {
                return patientPage;
            }

            set
            {
                if (Equals(patientPage, value))
                {
                    return;
                }

                patientPage = value;
                OnPropertyChanged(nameof(PatientPage));
            }
        }

        ProceduresPageViewModel proceduresPage;
        public ProceduresPageViewModel ProceduresPage
        {
            get
            {
                return proceduresPage;
            }

            set
            {
                if (Equals(proceduresPage, value))
                {
                    return;
                }

                proceduresPage = value;
                OnPropertyChanged(nameof(ProceduresPage));
            }
        }

        AttachmentsPageViewModel attachmentsPage;
        public AttachmentsPageViewModel AttachmentsPage
        {
            get
            {
                return attachmentsPage;
            }

            set
            {
                if (Equals(attachmentsPage, value))
                {
                    return;
                }

                attachmentsPage = value;
                OnPropertyChanged(nameof(AttachmentsPage));
            }
        }

        ProviderPageViewModel providerPage;
        public ProviderPageViewModel ProviderPage
        {
            get
            {
                return providerPage;
            }

            set
            {
                if (Equals(providerPage, value))
                {
                    return;
                }

                providerPage = value;
                OnPropertyChanged(nameof(ProviderPage));
            }
        }

        SignatureViewModel signaturePage;
        public SignatureViewModel SignaturePage
        {
            get
            {
                return signaturePage;
            }

            set
            {
                if (Equals(signaturePage, value))
                {
                    return;
                }

                signaturePage = value;
                // EnableConfirmButton reads SignaturePage.IsConfirmed, and this setter is the only
                // place in this class that announces a change to it.
                OnPropertyChanged(nameof(EnableConfirmButton));
                OnPropertyChanged(nameof(SignaturePage));
            }
        }

        int currentPageNumber = 0;
        public int CurrentPageNumber
        {
            get
            {
                return currentPageNumber;
            }

            set
            {
                if (currentPageNumber == value) return;
                currentPageNumber = value;
                // All three button-visibility properties are derived from the page number, so each
                // change of step raises them again before the number itself.
                OnPropertyChanged(nameof(NextButtonVisibility));
                OnPropertyChanged(nameof(BackButtonVisibility));
                OnPropertyChanged(nameof(ConfirmButtonVisibility));
                OnPropertyChanged(nameof(CurrentPageNumber));
            }
        }

        int test = 0;
        public int Test
        {
            get
            {
                return test;
            }

            set
            {
                if (test == value) return;
                test = value;
                OnPropertyChanged(nameof(Test));
            }
        }

        RelayCommand nextButtonCommand;
        public RelayCommand NextButtonCommand
        {
            get
            {
                return nextButtonCommand;
            }

            set
            {
                if (Equals(nextButtonCommand, value))
                {
                    return;
                }

                nextButtonCommand = value;
                OnPropertyChanged(nameof(NextButtonCommand));
            }
        }

        RelayCommand backButtonCommand;
        public RelayCommand BackButtonCommand
        {
            get
            {
                return backButtonCommand;
            }

            set
            {
                if (Equals(backButtonCommand, value))
                {
                    return;
                }

                backButtonCommand = value;
                OnPropertyChanged(nameof(BackButtonCommand));
            }
        }

        RelayCommand submitButtonCommand;
        public RelayCommand SubmitButtonCommand
        {
            get
            {
                return submitButtonCommand;
            }

            set
            {
                if (Equals(submitButtonCommand, value))
                {
                    return;
                }

                submitButtonCommand = value;
                OnPropertyChanged(nameof(SubmitButtonCommand));
            }
        }

        /// <summary>
        /// With five pages the last index is 4, so Next shows on pages 0 to 3 and hides on the
        /// signature page.
        /// </summary>
        public bool NextButtonVisibility
        {
            get { return CurrentPageNumber < PageList.Count - 1; }
        }

        public bool BackButtonVisibility
        {
            get { return CurrentPageNumber > 0; }
        }

        /// <summary>
        /// Fixed at index 4, the signature step's position in PageList, rather than derived from
        /// PageList.Count.
        /// </summary>
        public bool ConfirmButtonVisibility
        {
            get { return CurrentPageNumber == 4; }
        }

        public bool EnableConfirmButton
        {
            get { return SignaturePage.IsConfirmed; }
        }

        #endregion

        #region -Public Async Methods -

        /// <summary>
        /// Flattens the data the wizard collected into a multipart/form-data body, posts it through
        /// claimsService and returns the service's result. It returns false if building or sending
        /// throws at any point, for example when SelectedMember is null.
        /// </summary>
        public async Task<bool> SubmitMedicalClaimForm()
        {
            try
            {
                MultipartFormDataContent multipartForm = new MultipartFormDataContent
                {
                    Headers = { ContentType = { MediaType = "multipart/form-data" } }
                };

                // Patient and provider fields go first, with null values sent as empty strings.
                // The member id joins SbsbId and Suffix directly. The country is looked up in
                // CountryList by SelectedCountryIndex, so an index out of range throws and ends in
                // the catch below.
                List<KeyValuePair<string, string>> nameValueCollection = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("PatientMemberId",PatientPage.SelectedMember.SbsbId + PatientPage.SelectedMember.Suffix),
                    new KeyValuePair<string, string>("PatientName",PatientPage.SelectedMember.GetFullName ?? string.Empty),
                    new KeyValuePair<string, string>("DiagnosisCode",PatientPage.DiagnosisCode ?? string.Empty),
                    new KeyValuePair<string, string>("AccOrIllnessDesc",PatientPage.AccidentorIllness ?? string.Empty),
                    new KeyValuePair<string, string>("ProviderName",ProviderPage.ProviderName ?? string.Empty),
                    new KeyValuePair<string, string>("ProviderNPIorTIN",ProviderPage.TaxId ?? string.Empty),
                    new KeyValuePair<string, string>("ProviderAddr",ProviderPage.StreetAddress ?? string.Empty),
                    new KeyValuePair<string, string>("ProviderCity",ProviderPage.City ?? string.Empty),
                    new KeyValuePair<string, string>("ProviderZip",ProviderPage.ZipCode ?? string.Empty),
                    new KeyValuePair<string, string>("ProviderState",ProviderPage.State ?? string.Empty),
                    new KeyValuePair<string, string>("ProviderCountry", ProviderPage.CountryList[ProviderPage.SelectedCountryIndex] ?? string.Empty),
                    new KeyValuePair<string, string>("ProviderPhoneNum",ProviderPage.PhoneNumber ?? string.Empty)
                };

                // Each procedure adds six fields suffixed with its zero-based index. Two
                // procedures produce MemberDateOfServiceFrom0 through ProcDescription0, then the
                // same six names ending in 1.
                for (int i = 0; i < ProceduresPage.ProcedureList.Count; i++)
                {
                    // Dates are sent as MM/dd/yyyy text. StartDate and EndDate are nullable, and a
                    // null one makes Value throw, which the outer catch turns into false.
                    nameValueCollection.Add(new KeyValuePair<string, string>(string.Format("MemberDateOfServiceFrom{0}", i), ProceduresPage.ProcedureList[i].StartDate.Value.ToString("MM/dd/yyyy") ?? string.Empty));
                   
                    // A one-day procedure has no separate end, so its start date is sent as both
                    // the From date and the To date.
                    if(ProceduresPage.ProcedureList[i].IsOneDayProcedure)
                        nameValueCollection.Add(new KeyValuePair<string, string>(string.Format("MemberDateOfServiceTo{0}", i), ProceduresPage.ProcedureList[i].StartDate.Value.ToString("MM/dd/yyyy") ?? string.Empty));
                    else
                         nameValueCollection.Add(new KeyValuePair<string, string>(string.Format("MemberDateOfServiceTo{0}", i), ProceduresPage.ProcedureList[i].EndDate.Value.ToString("MM/dd/yyyy") ?? string.Empty));
                    
                    nameValueCollection.Add(new KeyValuePair<string, string>(string.Format("DateOfServiceSpan{0}", i), ProceduresPage.ProcedureList[i].DateOfServiceSpan));
                    nameValueCollection.Add(new KeyValuePair<string, string>(string.Format("ProcedureCode{0}", i), ProceduresPage.ProcedureList[i].ProcedureCode ?? string.Empty));
                    // Currency formatting is stripped before sending, so a Charges value of
                    // $1,250.00 goes out as 1250.00.
                    nameValueCollection.Add(new KeyValuePair<string, string>(string.Format("Charges{0}", i), ProceduresPage.ProcedureList[i].Charges.Replace("$", string.Empty).Replace(",", string.Empty) ?? string.Empty));
                    nameValueCollection.Add(new KeyValuePair<string, string>(string.Format("ProcDescription{0}", i), ProceduresPage.ProcedureList[i].ProcedureDescription ?? string.Empty));
                }

                // Each text field becomes its own part, whose form-data name is the key wrapped in
                // double quotes.
                foreach (KeyValuePair<string, string> nameValuePair in nameValueCollection)
                {
                    multipartForm.Add(new StringContent(nameValuePair.Value), string.Format("\"{0}\"", nameValuePair.Key));
                }

                for (int i = 0; i < AttachmentsPage.UploadViewModel.FileCollection.Count; i++)
                {
                    // Every file part uses the same form-data name, file, so the attachments
                    // arrive as repeated parts told apart by FileName. StreamContent reads the
                    // file's stream when the request is sent, so the stream has to stay readable
                    // until then.
                    StreamContent content = new StreamContent(AttachmentsPage.UploadViewModel.FileCollection[i].FileStream)
                    {
                        Headers =
                        {
                            ContentDisposition = new ContentDispositionHeaderValue("form-data")
                            {
                                Name = "file",
                                FileName = AttachmentsPage.UploadViewModel.FileCollection[i].Name
                            }
                        }
                    };

                    // The media type is chosen by an exact, case-sensitive match on FileType. .jpg
                    // and .jpeg share image/jpeg, and .tif and .tiff share image/tiff. Anything
                    // else, including an uppercase .PDF, is sent as application/octet-stream.
                    switch (AttachmentsPage.UploadViewModel.FileCollection[i].FileType)
                    {
                        case ".pdf":
                            content.Headers.ContentType = new MediaTypeHeaderValue("application/pdf");
                            break;
                        case ".xls":
                            content.Headers.ContentType = new MediaTypeHeaderValue("application/vnd.ms-excel");
                            break;
                        case ".xlsx":
                            content.Headers.ContentType = new MediaTypeHeaderValue("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
                            break;
                        case ".doc":
                            content.Headers.ContentType = new MediaTypeHeaderValue("application/msword");
                            break;
                        case ".docx":
                            content.Headers.ContentType = new MediaTypeHeaderValue("application/vnd.openxmlformats-officedocument.wordprocessingml.document");
                            break;
                        case ".jpg":
                            content.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
                            break;
                        case".jpeg":
                            content.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
                            break;
                        case ".tiff":
                            content.Headers.ContentType = new MediaTypeHeaderValue("image/tiff");
                            break;
                        case ".tif":
                            content.Headers.ContentType = new MediaTypeHeaderValue("image/tiff");
                            break;
                        default:
                            content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                            break;
                    }

                    multipartForm.Add(content);
                }

                // The assembled form is handed to the service, and its bool result is returned
                // unchanged.
                var isSubmitted = await claimsService.SubmitMedicalClaimFormAsync(multipartForm);

                return isSubmitted;

            }
            catch (Exception e)
            {
                // Any failure is reported through ErrorHandlerService and becomes false, so
                // DoSubmitCommand shows a failed result instead of receiving an exception.
                Member.NativeApp.Services.ErrorHandlerService.ShowExceptionStackTrace(e);
                return false;

            }
        }

        #endregion

        #region -Public Methods-
        /// <summary>
        /// Listens for the navigation bar's back message so it steps backwards through the wizard.
        /// Disappearing removes the subscription with the same sender type and message name, so the
        /// two calls must be kept paired.
        /// </summary>
        public void Appearing()
        {
            MessagingCenter.Subscribe<CarouselNavigationBarPanel>(this, "back", (sender) =>
            {
                DoNavBarBackCommand();
            });
        }

        public void Disappearing()
        {
            MessagingCenter.Unsubscribe<CarouselNavigationBarPanel>(this, "back");
        }
        #endregion

        #region- Events handler -

        public void DoNavBarBackCommand()
        {
            // On the first step there is no earlier step, so the whole page is popped. The 0.05
            // second timer runs the pop after this handler has returned, and returning false makes
            // the timer fire only once.
            if (CurrentPageNumber == 0)
            {
                Device.StartTimer(TimeSpan.FromSeconds(0.05), () =>
                {
                    Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();

                    return false;
                });
            }

            // The first branch leaves CurrentPageNumber at 0, so the pop and the decrement never
            // both happen in one call.
            if (CurrentPageNumber > 0)
            {
                CurrentPageNumber--;
            }
        }

        #endregion

        #region - private Methods -

        /// <summary>
        /// The in-page Back button only steps backwards. Unlike the navigation bar handler, it
        /// never leaves the page from step 0.
        /// </summary>
        private void DoBackCommand()
        {
            if (CurrentPageNumber > 0)
            {
                CurrentPageNumber--;
            }
        }

        /// <summary>
        /// Advances only when a later step exists and the current step's IsValid passes. On step 2,
        /// for example, the attachments step blocks until at least one file is listed. The switch
        /// logs the step being entered, chosen by the step being left. Step 4 has no case because
        /// the first condition already refuses to advance from it.
        /// </summary>
        private void DoNextCommand()
        {
            if ((CurrentPageNumber < PageList.Count - 1) && PageList[CurrentPageNumber].IsValid())
            {
                switch (CurrentPageNumber)
                {
                    case 0:
                        AnalyticProvider.Current.LogEvent("view_procedures", "totalMedicalClaimsStep2", "1");
                        AnalyticProvider.Current.LogScreenView("medical_claim_form_submission_procedures");
                        break;

                    case 1:
                        AnalyticProvider.Current.LogEvent("view_attachments", "totalMedicalClaimsStep3", "1");
                        AnalyticProvider.Current.LogScreenView("medical_claim_form_submission_uploadreceipt");
                        break;

                    case 2:
                        AnalyticProvider.Current.LogEvent("view_provider", "totalMedicalClaimsStep4", "1");
                        AnalyticProvider.Current.LogScreenView("medical_claim_form_submission_ProviderInfo");
                        break;

                    case 3:
                        AnalyticProvider.Current.LogEvent("view_signature", "totalMedicalClaimsStep5", "1");
                        AnalyticProvider.Current.LogScreenView("medical_claim_form_submission_electronic_sign");
                        break;
                }


                CurrentPageNumber++;
            }
        }

        private async Task DoSubmitCommand()
        {
            try
            {
                // The loading popup is pushed on the main thread and awaited before submitting, so
                // it stays on screen during the upload.
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    await PopupNavigation.Instance.PushAsync(new FormSubmissionLoading(), true);
                });

                var isSubmitted = await SubmitMedicalClaimForm();

                // The popup is only popped if the stack is not empty. The push above is awaited, so
                // it is on the stack when this check runs.
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await PopupNavigation.Instance?.PopAsync(true);
                    });
                }

                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The result modal is queued on the main thread after the popup pop. It
                    // receives the submission flag and the patient's GetFName value with ". "
                    // appended.
                    await Member.NativeApp.Helpers.NavigationHelper.OpenModal(new SubmissionResult(new SubmissionResultViewModel()
                    {
                        IsSubmitted = isSubmitted,
                        SelectedMember = PatientPage.SelectedMember.GetFName + ". "
                    }));
                });

            }

            catch (Exception e)
            {
                Member.NativeApp.Services.ErrorHandlerService.ShowExceptionStackTrace(e);
            }
        }

        #endregion
    }
}
