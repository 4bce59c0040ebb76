/*
 * Backs the claim form step for the patient and the diagnosis. It builds the choosable household
 * members from the signed-in user's profile, preselects the user, and locks the choice when there
 * is nothing to pick. Commands validate the accident text, normalise the diagnosis code and open a
 * tooltip. IsValid reruns the accident check and then requires both a selected member and that
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Member.NativeApp.Helpers;
using Member.NativeApp.Services;
using Member.NativeApp.Views.Tooltips;

namespace Member.NativeApp.ViewModels.Claims.MedicalClaims
{
    /// <summary>
    /// Claim step at index 0: the patient, picked among the household members, and the accident or
    /// illness, which is required.
    /// </summary>
    public class PatientsDiagnisisViewModel : BaseMedicalClaimPageViewModel
    {
        List<MemberViewModel> members;
        /// <summary>
        /// A value of -1 means no member is selected, and SelectedMember then returns null.
        /// </summary>
        int selectedIndex = -1;
        bool isReadonlyName;
        string accidentorIllness;
        bool isEmptyAccident;
        string diagnosisCode;

        public PatientsDiagnisisViewModel(int pageIndex) : base(pageIndex)
        {
            // This sets the error flag from the current text, so whitespace alone counts as empty.
            ValidateAccidentBlockCommand = new RelayCommand(() => IsEmptyAccident = string.IsNullOrWhiteSpace(AccidentorIllness));
            // Trims and upper-cases the code, so " ab1 " becomes "AB1". A null code stays null.
            ValidateDiagnosisCodeCommand = new RelayCommand(() => DiagnosisCode = DiagnosisCode?.Trim().ToUpperInvariant());
            ShowDiagnosisCodeTooltipCommand = new RelayCommand(async () => await ShowDiagnosisCodeTooltipAsync());

            // Members whose Privacy flag is true, as on the claims page, sorted by first name; the
            // signed-in member is selected, and a single member or an individual plan leaves
            // nothing to choose.
            Members = UserProvider.Current.ExtendedProfile?.CoreEligibility?.Members?.Where(m => m.Privacy).Select(m => new MemberViewModel(m, false)).OrderBy(m => m.GetFName).ToList() ?? new List<MemberViewModel>();
            var currentMemeCk = UserProvider.Current.AdditionalProfile?.AdditionalElig?.MemberDet?.MemeCk;
            // FindIndex gives -1 when the user is not in the list, and Max then falls back to the
            // first member. With no members the result stays -1. For example, if the user is
            // second in the list, Max(1, 0) is 1.
            SelectedIndex = Math.Max(Members.FindIndex(m => m.MemeCk == currentMemeCk), Members.Any() ? 0 : -1);
            IsReadonlyName = UserProvider.Current.IsIndividualPlan || Members.Count <= 1;
        }

        public List<MemberViewModel> Members
        {
            get => members;
            set => SetProperty(ref members, value);
        }

        public int SelectedIndex
        {
            get => selectedIndex;
            // SelectedMember is computed from the index, so it has to be notified here.
            set => SetProperty(ref selectedIndex, value, onChanged: () => OnPropertyChanged(nameof(SelectedMember)));
        }

        /// <summary>
        /// An index outside the list yields null instead of throwing.
        /// </summary>
        public MemberViewModel SelectedMember => SelectedIndex >= 0 && SelectedIndex < Members.Count ? Members[SelectedIndex] : null;

        public bool IsReadonlyName
        {
            get => isReadonlyName;
            set => SetProperty(ref isReadonlyName, value);
        }

        public string AccidentorIllness
        {
            get => accidentorIllness;
            set => SetProperty(ref accidentorIllness, value);
        }

        public bool IsEmptyAccident
        {
            get => isEmptyAccident;
            set => SetProperty(ref isEmptyAccident, value);
        }

        public string DiagnosisCode
        {
            get => diagnosisCode;
            set => SetProperty(ref diagnosisCode, value);
        }

        public RelayCommand ValidateAccidentBlockCommand { get; }

        public RelayCommand ValidateDiagnosisCodeCommand { get; }

        public RelayCommand ShowDiagnosisCodeTooltipCommand { get; }

        public override bool IsValid()
        {
            // The check runs before the return so IsEmptyAccident matches the current text and the
            // view shows the error. The diagnosis code is not part of validity.
            ValidateAccidentBlockCommand.Execute(null);
            return SelectedMember != null && !IsEmptyAccident;
        }

        private async Task ShowDiagnosisCodeTooltipAsync()
        {
            // The text and title come from dictionary entries, and the button label is a fixed
            // literal.
            await NavigationHelper.OpenModal(new DescriptionTooltip(DictionaryProvider["claims.medicalClaimsForm.patientDiagnosisTab.diagnosisCodeTooltipText"],
                                                                    DictionaryProvider["claims.medicalClaimsForm.patientDiagnosisTab.diagnosisCodeTooltipTitle"],
                                                                    "CLOSE"));
        }
    }
}
