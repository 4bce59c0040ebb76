/*
 * Fetches and shows one member's cost estimate for a treatment at a single provider or facility,
 * and compares it with an average out-of-pocket amount. The constructor builds the commands and
 * starts GetCostEstimatesAsync on a background task. That method sends the one provider to the
 * treatment cost service, picks the compared provider's summary and fills the formatted charge and
 * out-of-pocket strings. The raw out-of-pocket value is kept in personalOutOfPocket.
 * UpdateComparison runs both when the estimate arrives and whenever AverageTotalOutOfPocketAmount
 * is set, so the deviation note appears once both values exist, whichever comes first. The stored
 * response is later handed to the breakdown page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Member.NativeApp.Helpers;
using Member.NativeApp.Services;
using Member.NativeApp.Services.TreatmentCost;
using Member.NativeApp.Views;
using Member.NativeApp.Views.Tooltips;
using Autofac;
using SELREBEX.Foundation.Member.DataContracts.TCN.Request;
using SELREBEX.Foundation.Member.DataContracts.TCN.Response;
using Xamarin.Forms;

namespace Member.NativeApp.ViewModels.TreatmentCost
{
    /// <summary>
    /// The member's estimate at one provider, compared with the in-network average for the searched
    /// ZIP. The personal estimate is the summary of the compared provider (its PhysicianID or
    /// FacilityID is set).
    /// </summary>
    public class TreatmentCostDetailsViewModel : BaseViewModel
    {
        private readonly ITreatmentCostService treatmentCostService;
        /// <summary>
        /// The whole response from the last estimate call, kept so the breakdown page can be opened
        /// with it; null until the call returns.
        /// </summary>
        private GetCostEstimatesResponseModel costEstimates;
        /// <summary>
        /// Out-of-pocket amount including any positive HRA auto-payment, used for the comparison;
        /// stays null when the estimate is missing or has claim errors, which keeps the note
        /// hidden.
        /// </summary>
        private decimal? personalOutOfPocket;
        private MemberViewModel member;
        private SummaryViewModel treatment;
        private decimal? averageTotalOutOfPocketAmount;
        private string personalTotalChargeAmount;
        private string personalTotalOutOfPocketAmount;
        private bool getCostEstimatesApiAnyClaimError;
        private bool breakdownComponentVisibility;
        private bool isNoteVisibility;
        private bool isNegativeResult;
        private string deviationText;
        private Color deviationColor;
        private string comparisonZipText;

        public TreatmentCostDetailsViewModel(SummaryViewModel treatment, TreatmentEntityViewModel entity)
        {
            // The service comes from the app container rather than the constructor, so callers
            // pass only the treatment and the provider row.
            treatmentCostService = App.Container.Resolve<ITreatmentCostService>();
            Treatment = treatment;
            Entity = entity;
            var location = entity.SelectedLocation;
            // Without a selected practice location only the searched ZIP is shown; otherwise city,
            // state and ZIP are joined, with no county passed.
            Address = location == null ? entity.Zip : TextHelper.CountyCityStateZipCodeJoiner(null, location.City, location.State, location.ZipCode);

            OpenTooltipCommand = new RelayCommand(() => OpenTooltip("averageCost.page.personalCost.tooltipText", "averageCost.page.personalCost.title"));
            OpenEstimatedAmountTooltipCommand = new RelayCommand(() => OpenTooltip("averageCost.details.estimatedAmountTooltipText", "averageCost.details.estimatedAmount"));
            // The disclaimer tooltip has no title, so OpenTooltip receives null for the title key.
            OpenViewMoreCommand = new RelayCommand(() => OpenTooltip("medicalCostEstimate.page.disclaimerText", null));
            // Going back to the previous page is how the member picks another provider.
            FindAnotherProviderCommand = new RelayCommand(async () => await Application.Current.MainPage.Navigation.PopAsync());
            ViewEstimatedDetailsCommand = new RelayCommand(async () => await OpenBreakdownAsync());

            // The estimate is loaded without being awaited, so the constructor returns at once and
            // the properties fill in when the call finishes; IsBusy is true meanwhile.
            Task.Run(async () => await GetCostEstimatesAsync());
        }

        public TreatmentEntityViewModel Entity { get; }

        public string Address { get; }

        public RelayCommand OpenTooltipCommand { get; }

        public RelayCommand OpenEstimatedAmountTooltipCommand { get; }

        public RelayCommand OpenViewMoreCommand { get; }

        public RelayCommand FindAnotherProviderCommand { get; }

        public RelayCommand ViewEstimatedDetailsCommand { get; }

        public MemberViewModel Member
        {
            get => member;
            set
            {
                // Setting an equal value returns early so bindings get no redundant change
                // notification; most setters here follow the same pattern.
                if (Equals(member, value))
                {
                    return;
                }

                member = value;
                OnPropertyChanged(nameof(Member));
            }
        }

        public SummaryViewModel Treatment
        {
            get => treatment;
            set
            {
                if (Equals(treatment, value))
                {
                    return;
                }

                treatment = value;
                OnPropertyChanged(nameof(Treatment));
            }
        }

        public decimal? AverageTotalOutOfPocketAmount
        {
            get => averageTotalOutOfPocketAmount;
            set
            {
                // Unlike the other setters this one has no equality check, so each assignment
                // notifies and recomputes the comparison note.
                averageTotalOutOfPocketAmount = value;
                OnPropertyChanged(nameof(AverageTotalOutOfPocketAmount));
                UpdateComparison();
            }
        }

        public string PersonalTotalChargeAmount
        {
            get => personalTotalChargeAmount;
            set
            {
                if (string.Equals(personalTotalChargeAmount, value, StringComparison.Ordinal))
                {
                    return;
                }

                personalTotalChargeAmount = value;
                OnPropertyChanged(nameof(PersonalTotalChargeAmount));
            }
        }

        public string PersonalTotalOutOfPocketAmount
        {
            get => personalTotalOutOfPocketAmount;
            set
            {
                if (string.Equals(personalTotalOutOfPocketAmount, value, StringComparison.Ordinal))
                {
                    return;
                }

                personalTotalOutOfPocketAmount = value;
                OnPropertyChanged(nameof(PersonalTotalOutOfPocketAmount));
            }
        }

        public bool GetCostEstimatesApiAnyClaimError
        {
            get => getCostEstimatesApiAnyClaimError;
            set
            {
                if (getCostEstimatesApiAnyClaimError == value)
                {
                    return;
                }

                getCostEstimatesApiAnyClaimError = value;
                OnPropertyChanged(nameof(GetCostEstimatesApiAnyClaimError));
            }
        }

        public bool BreakdownComponentVisibility
        {
            get => breakdownComponentVisibility;
            set
            {
                if (breakdownComponentVisibility == value)
                {
                    return;
                }

                breakdownComponentVisibility = value;
                OnPropertyChanged(nameof(BreakdownComponentVisibility));
            }
        }

        public bool IsNoteVisibility
        {
            get => isNoteVisibility;
            set
            {
                if (isNoteVisibility == value)
                {
                    return;
                }

                isNoteVisibility = value;
                OnPropertyChanged(nameof(IsNoteVisibility));
            }
        }

        /// <summary>
        /// True when this provider costs the member more than the average.
        /// </summary>
        public bool IsNegativeResult
        {
            get => isNegativeResult;
            set
            {
                if (isNegativeResult == value)
                {
                    return;
                }

                isNegativeResult = value;
                OnPropertyChanged(nameof(IsNegativeResult));
            }
        }

        public string DeviationText
        {
            get => deviationText;
            set
            {
                if (string.Equals(deviationText, value, StringComparison.Ordinal))
                {
                    return;
                }

                deviationText = value;
                OnPropertyChanged(nameof(DeviationText));
            }
        }

        public Color DeviationColor
        {
            get => deviationColor;
            set
            {
                if (deviationColor == value)
                {
                    return;
                }

                deviationColor = value;
                OnPropertyChanged(nameof(DeviationColor));
            }
        }

        public string ComparisonZipText
        {
            get => comparisonZipText;
            set
            {
                if (string.Equals(comparisonZipText, value, StringComparison.Ordinal))
                {
                    return;
                }

                comparisonZipText = value;
                OnPropertyChanged(nameof(ComparisonZipText));
            }
        }

        private async Task GetCostEstimatesAsync()
        {
            try
            {
                IsBusy = true;
                // An entity code of "F", in any case, is sent as a facility with its ID and
                // network; every other code is sent as a physician.
                var providerInput = string.Equals(Entity.Model.EntityCode, "F", StringComparison.OrdinalIgnoreCase)
                    ? new ProviderInputVO { FacilityId = Entity.Model.Id, FacilityNetwork = Entity.Model.Network }
                    : new ProviderInputVO { PhysicianId = Entity.Model.Id, PhysicianNetwork = Entity.Model.Network };

                // The request compares exactly one provider; MemberKey is null when the entity
                // carries no member, and the claim override is sent as "Y" or as an empty string.
                var request = new GetCostEstimatesRequestModel
                {
                    TreatmentId = Treatment.Id,
                    MemberKey = Entity.Member?.MemeCk,
                    ZipCode = Entity.Zip,
                    ClaimOverrideValue = Entity.IsClaimOverride ? "Y" : string.Empty,
                    Providers = new Providers { ProvidersCompared = new List<Provider> { new Provider { ProviderInputVO = providerInput } } }
                };

                costEstimates = await treatmentCostService.GetCostEstimatesAsync(request);
                // A response flagged with errors is treated like one with no estimate, so the
                // not-available branch below runs.
                var estimate = costEstimates.HasErrors ? null : costEstimates.GetCostEstimatesReturn?.CostEstimate;
                // The first summary whose PhysicianID or FacilityID is non-empty is taken;
                // summaries with neither are passed over.
                var summary = estimate?.EstimateSummaries?.FirstOrDefault(s => !string.IsNullOrEmpty(s.PhysicianID) || !string.IsNullOrEmpty(s.FacilityID));

                // Any missing total, or any claim error on the summary or on the estimate as a
                // whole, makes the estimate unavailable; a null summary already satisfies the
                // first test, so estimate is non-null whenever its ClaimErrors is read.
                if (summary?.EstimateTotal?.TotalChargeAmount == null || summary.EstimateTotal.TotalOutOfPocketAmount == null
                    || (summary.ClaimErrors?.Any() ?? false) || (estimate.ClaimErrors?.Any() ?? false))
                {
                    GetCostEstimatesApiAnyClaimError = true;
                    IsContentAvailable = false;
                    // Both amount labels show the dictionary's not-available text instead of a
                    // number, and personalOutOfPocket is left null.
                    PersonalTotalChargeAmount = DictionaryProvider["averageCost.component.notAvailableText"];
                    PersonalTotalOutOfPocketAmount = DictionaryProvider["averageCost.component.notAvailableText"];
                }
                else
                {
                    // An HRA auto-payment is counted into the member's part, as on the results page.
                    var total = summary.EstimateTotal;
                    // Example: out-of-pocket 200 and HRA auto-payment 50 give 250; a null, zero or
                    // negative auto-payment adds nothing, so 200 stays 200.
                    personalOutOfPocket = total.TotalOutOfPocketAmount + (total.TotalHRAAutoPayment > 0 ? total.TotalHRAAutoPayment : 0);
                    // Amounts are formatted as currency with two decimals in the device culture,
                    // so 250 reads as $250.00 under en-US.
                    PersonalTotalChargeAmount = total.TotalChargeAmount.Value.ToString("C2", CultureInfo.CurrentCulture);
                    PersonalTotalOutOfPocketAmount = personalOutOfPocket.Value.ToString("C2", CultureInfo.CurrentCulture);
                    IsContentAvailable = true;
                }

                // The breakdown section is shown only when the estimate loaded without errors.
                BreakdownComponentVisibility = IsContentAvailable;
                // Called here as well as from the average's setter, so the note appears whether
                // the average was set before or after this point.
                UpdateComparison();
            }
            catch (Exception x)
            {
                // On an exception the amount labels and the breakdown visibility keep their
                // earlier values and only DataIsUnavailable is raised.
                ErrorHandlerService.ShowExceptionStackTrace(x);
                DataIsUnavailable = true;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The note shows how far the personal amount is from the average, in red when it is higher.
        /// </summary>
        private void UpdateComparison()
        {
            // The note stays hidden until both amounts are known, and also when they are equal,
            // since there is no difference to report.
            if (personalOutOfPocket == null || AverageTotalOutOfPocketAmount == null || personalOutOfPocket == AverageTotalOutOfPocketAmount)
            {
                IsNoteVisibility = false;
                return;
            }

            // Positive when this provider costs the member more than the average. Example:
            // personal 150 and average 120 give 30, marked negative with the "more" text; personal
            // 100 and average 120 give -20, shown as 20 with the "less" text.
            var deviation = personalOutOfPocket.Value - AverageTotalOutOfPocketAmount.Value;
            IsNegativeResult = deviation > 0;
            DeviationColor = IsNegativeResult ? Color.FromHex("#B01919") : Color.FromHex("#0CB185");
            // The text starts with a space and shows the absolute difference as currency followed
            // by the dictionary phrase, so it can follow other label text directly.
            DeviationText = $" {Math.Abs(deviation).ToString("C2", CultureInfo.CurrentCulture)} {DictionaryProvider[IsNegativeResult ? "averageCost.details.comparisonMore" : "averageCost.details.comparisonLess"]}";
            // The comparison names the ZIP the search was made for, not the provider's own
            // location.
            ComparisonZipText = $" {DictionaryProvider["averageCost.details.comparisonNoteLine2"]} {Entity.Zip}";
            IsNoteVisibility = true;
        }

        private async Task OpenBreakdownAsync()
        {
            try
            {
                // Does nothing until the estimate call has returned and produced usable content.
                if (costEstimates != null && IsContentAvailable)
                {
                    // The breakdown page receives the whole response together with the entity's
                    // domestic-network flag.
                    await Application.Current.MainPage.Navigation.PushAsync(new TreatmentCostBreakdownPage(costEstimates, Entity.IsDomesticNetwork));
                }
            }
            catch (Exception x)
            {
                ErrorHandlerService.ShowExceptionStackTrace(x);
            }
        }

        private void OpenTooltip(string textKey, string titleKey)
        {
            // The modal is opened on the main thread, and its exceptions are caught inside the
            // callback because BeginInvokeOnMainThread does not await it.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // Text and title are dictionary keys looked up here; a null title key gives a
                    // tooltip with no title, and the close button text is the literal "CLOSE".
                    await NavigationHelper.OpenModal(new DescriptionTooltip(DictionaryProvider[textKey], titleKey == null ? null : DictionaryProvider[titleKey], "CLOSE"));
                }
                catch (Exception x)
                {
                    ErrorHandlerService.ShowExceptionStackTrace(x);
                }
            });
        }
    }
}
