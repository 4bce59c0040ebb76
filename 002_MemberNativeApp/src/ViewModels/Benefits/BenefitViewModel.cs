/*
 * Builds the benefits screen state from the eligibility profile. It picks the signed-in member by
 * suffix, decides whether the plan is an individual plan, and fills four category models (medical,
 * prescription, dental and vision) with one coverage row per family member. The constructor sets
 * CurrentMember first and then calls ResetBenefitInfo to create empty models. It then runs
 * UpdateCoverageInformation once per member without a reset, so every member accumulates into the
 * same models. AddCoverageInformation turns each available eligibility whose category parses into
 * a coverage row, skipping repeats for the same person. The treatment navigator command logs
 * analytics and opens the cost finder page.
 */
using Member.NativeApp.Models;
using Member.NativeApp.Models.RestModels;
using Member.NativeApp.ViewModels.Helpers;
using Member.NativeApp.Services;
using Member.NativeApp.Helpers;
using Member.NativeApp.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using SELREBEX.Foundation.Member.DataContracts.UserModels;
using Xamarin.Essentials;

namespace Member.NativeApp.ViewModels.Benefits
{
    using Member = SELREBEX.Foundation.Member.DataContracts.UserModels.Member;

    /// <summary>
    /// BenefitViewModel class
    /// </summary>
    public class BenefitViewModel : BaseViewModel
    {

        /// <summary>
        /// IDictionary containing all the benefit categories known names by CC
        /// </summary>
        private readonly IDictionary<BenefitCategory, string> benefitCategoriesNames = new Dictionary<BenefitCategory, string>()
        {
            { BenefitCategory.Medical, "Medical" },
            { BenefitCategory.Pharmacy, "Prescription"},
            { BenefitCategory.Dental, "Dental" },
            { BenefitCategory.Vision, "Vision" },
        };

        /// <summary>
        /// Benefit Category Known by the backend also know as "Cat"
        /// </summary>
        public enum BenefitCategory
        {
            /// <summary>
            /// Eligibility categories are matched by name after spaces are removed. For example,
            /// "Pediatric Dental" parses to PediatricDental. Enum.TryParse also accepts numeric
            /// strings such as "3".
            /// </summary>
            Medical = 1,
            Pharmacy = 2,
            Dental = 3,
            PediatricDental = 4,
            Vision = 5
        }

        /// <summary>
        /// Navigation Object, usually passed in to the ViewModel constructor from the code behind of the View.
        /// </summary>
        private readonly INavigation navigation;

        /// <summary>
        /// Set once in the constructor; it runs OpenTreatmentNavigatorAsync.
        /// </summary>
        private RelayCommand openTreatmentNavigatorCommand = null;
        /// <summary>
        /// Gets or sets OpenTreatmentNavigatorCommand value
        /// </summary>
        public RelayCommand OpenTreatmentNavigatorCommand
        {
            get
            {
                return openTreatmentNavigatorCommand;
            }
            set
            {
                // Each setter skips assigning an equal value, so bindings are only notified on a
                // real change.
                if (object.Equals(openTreatmentNavigatorCommand, value))
                {
                    return;
                }

                openTreatmentNavigatorCommand = value;
                this.OnPropertyChanged("OpenTreatmentNavigatorCommand");
            }
        }

        /// <summary>
        /// Whether the plan is an individual plan
        /// </summary>
        private bool isIndividualPlan = false;

        /// <summary>
        /// Gets or sets is IsIndividual Plan
        /// </summary>
        public bool IsIndividualPlan
        {
            get
            {
                return isIndividualPlan;
            }
            set
            {
                if (isIndividualPlan == value)
                {
                    return;
                }

                isIndividualPlan = value;
                this.OnPropertyChanged("IsIndividualPlan");
            }
        }

        /// <summary>
        /// Passed to EligibilityHelper.IsAvailable to filter eligibilities, and copied onto every
        /// coverage row that is created.
        /// </summary>
        private bool isPriorElig = false;

        /// <summary>
        /// Gets or sets is PriorElig
        /// </summary>
        public bool IsPriorElig
        {
            get
            {
                return isPriorElig;
            }
            set
            {
                if (isPriorElig == value)
                {
                    return;
                }

                isPriorElig = value;
                this.OnPropertyChanged("IsPriorElig");
            }
        }

        /// <summary>
        /// This and the other category models are replaced by UpdateCoverageInformation; the view
        /// binds to them through their properties.
        /// </summary>
        private BenefitModel medicalBenefit;

        /// <summary>
        /// Gets or sets the medical benefit information
        /// </summary>
        public BenefitModel MedicalBenefit
        {
            get
            {
                return medicalBenefit;
            }
            set
            {
                if (object.Equals(medicalBenefit, value))
                {
                    return;
                }
                medicalBenefit = value;
                OnPropertyChanged("MedicalBenefit");
            }
        }

        private BenefitModel prescriptionBenefit;

        /// <summary>
        /// Gets or sets the prescription benefit information
        /// </summary>
        public BenefitModel PrescriptionBenefit
        {
            get
            {
                return prescriptionBenefit;
            }
            set
            {
                if (object.Equals(prescriptionBenefit, value))
                {
                    return;
                }
                prescriptionBenefit = value;
                OnPropertyChanged("PrescriptionBenefit");
            }
        }

        /// <summary>
        /// Collects both Dental and PediatricDental eligibilities.
        /// </summary>
        private DentalBenefitModel dentalBenefit;

        /// <summary>
        /// Gets or sets the dental benefit information
        /// </summary>
        public DentalBenefitModel DentalBenefit
        {
            get
            {
                return dentalBenefit;
            }
            set
            {
                if (object.Equals(dentalBenefit, value))
                {
                    return;
                }
                dentalBenefit = value;
                OnPropertyChanged("DentalBenefit");
            }
        }

        private BenefitModel visionBenefit;

        /// <summary>
        /// Gets or sets the vision benefit information
        /// </summary>
        public BenefitModel VisionBenefit
        {
            get
            {
                return visionBenefit;
            }
            set
            {
                if (object.Equals(visionBenefit, value))
                {
                    return;
                }
                visionBenefit = value;
                OnPropertyChanged("VisionBenefit");
            }
        }

        /// <summary>
        /// Null when no member's suffix matches the profile's suffix, or when the member list is
        /// null. Every category model is built with this value.
        /// </summary>
        private Member currentMember = null;

        /// <summary>
        /// Gets or sets the Current MEmber
        /// </summary>
        public Member CurrentMember
        {
            get
            {
                return currentMember;
            }
            set
            {
                if (object.Equals(currentMember, value))
                {
                    return;
                }
                currentMember = value;
                OnPropertyChanged("CurrentMember");
            }
        }

        private IList<Member> members = null;

        /// <summary>
        /// Gets or sets the Members
        /// </summary>
        public IList<Member> Members
        {
            get
            {
                return members;
            }
            set
            {
                if (object.Equals(members, value))
                {
                    return;
                }
                members = value;
                OnPropertyChanged("Members");
            }
        }

        /// <summary>
        /// Constructor for the Benefit View Model, it initializes the benefit coverage information of the members
        /// </summary>
        public BenefitViewModel(INavigation navigation, BasicUserProfile basicProfile, ExtendedProfile extendedProfile, bool isPriorElig)
        {
            this.navigation = navigation;
            this.OpenTreatmentNavigatorCommand = new RelayCommand(async () =>
            {
                await this.OpenTreatmentNavigatorAsync();
            });

            PlanType planType;
            // If the plan type string does not parse as a PlanType, IsIndividualPlan keeps its
            // default of false.
            if (Enum.TryParse(extendedProfile.CoreEligibility.Plan.PlanType, out planType))
            {
                this.IsIndividualPlan = PlanTypes.IndividualPlans.Contains(planType);
            }
            

            Title = UserProvider.Current.IsMedicalProductAvailable ? DictionaryProvider["benefits.titleWithActiveMedicalProduct"] : DictionaryProvider["benefits.titleWithoutActiveMedicalProduct"];

            // The member list is null-conditional here, so a missing list leaves CurrentMember and
            // Members null instead of throwing.
            this.CurrentMember = extendedProfile.CoreEligibility.Members?.FirstOrDefault(m => m.Suffix == basicProfile.MemberRelatedAccount.Suffix);
            this.Members = extendedProfile.CoreEligibility.Members?.ToList();
            this.IsPriorElig = isPriorElig;
            // Must run after CurrentMember is set, because the models are built with it. It must
            // also run before the loop, because UpdateCoverageInformation with withReset false
            // appends to the existing models and would otherwise find them null.
            this.ResetBenefitInfo();
            if (this.Members != null && this.Members.Any())
            {
                // Passing false makes every member add rows to the same four models instead of
                // replacing them per member.
                foreach (Member member in this.Members)
                    this.UpdateCoverageInformation(member, false);
            }
        }

        /// <summary>
        /// Creates four empty models with their display subtitles from benefitCategoriesNames.
        /// </summary>
        private void ResetBenefitInfo()
        {
            this.MedicalBenefit = new BenefitModel(this.CurrentMember)
            {
                Subtitle = benefitCategoriesNames[BenefitCategory.Medical]
            };
            this.PrescriptionBenefit = new BenefitModel(this.CurrentMember)
            {
                Subtitle = benefitCategoriesNames[BenefitCategory.Pharmacy]
            };
            this.DentalBenefit = new DentalBenefitModel(this.CurrentMember)
            {
                Subtitle = benefitCategoriesNames[BenefitCategory.Dental]
            };
            this.VisionBenefit = new BenefitModel(this.CurrentMember)
            {
                Subtitle = benefitCategoriesNames[BenefitCategory.Vision]
            };
        }

        /// <summary>
        /// With withReset true, the rows go into fresh models and the previous rows are discarded.
        /// With false, they are added to the current models.
        /// </summary>
        private void UpdateCoverageInformation(Member member, bool withReset = true)
        {
            var medical = withReset ? new BenefitModel(this.CurrentMember)
            {
                Subtitle = benefitCategoriesNames[BenefitCategory.Medical]
            } : this.MedicalBenefit;
            var prescription = withReset ? new BenefitModel(this.CurrentMember)
            {
                Subtitle = benefitCategoriesNames[BenefitCategory.Pharmacy]
            } : this.PrescriptionBenefit;
            var dental = withReset ? new DentalBenefitModel(this.CurrentMember)
            {
                Subtitle = benefitCategoriesNames[BenefitCategory.Dental]
            } : this.DentalBenefit;
            var vision = withReset ? new BenefitModel(this.CurrentMember)
            {
                Subtitle = benefitCategoriesNames[BenefitCategory.Vision]

            } : this.VisionBenefit;

            // The categories of each eligibility decide which model receives the member's row.
            foreach (Eligibility eligibility in member.Eligibility)
            {
                // Eligibilities that EligibilityHelper reports as unavailable for the
                // prior-eligibility mode produce no row.
                if (!EligibilityHelper.IsAvailable(eligibility, IsPriorElig)) continue;

                BenefitCategory eligibilityCategory;
                // Category text that does not match an enum name or number is ignored.
                if (!Enum.TryParse<BenefitCategory>(eligibility.Cat.Replace(" ", string.Empty), out eligibilityCategory)) continue;

                switch (eligibilityCategory)
                {
                    case BenefitCategory.Medical:
                        this.AddCoverageInformation(medical, member, eligibility);
                        break;
                    case BenefitCategory.Pharmacy:
                        this.AddCoverageInformation(prescription, member, eligibility);
                        break;
                    case BenefitCategory.Dental:
                    // Both dental kinds share one model. Because rows are deduplicated per person,
                    // a member with both gets only the row from whichever comes first.
                    case BenefitCategory.PediatricDental:
                        this.AddCoverageInformation(dental, member, eligibility);
                        break;
                    case BenefitCategory.Vision:
                        this.AddCoverageInformation(vision, member, eligibility);
                        break;
                    // Reached when Cat is a number outside the defined values, such as "9", which
                    // TryParse still accepts.
                    default:
                        break;
                }

            }

            // Without a reset, these are the same instances already held, so the setters raise no
            // property change for them.
            this.MedicalBenefit = medical;
            this.PrescriptionBenefit = prescription;
            this.DentalBenefit = dental;
            this.VisionBenefit = vision;
        }

        /// <summary>
        /// Adds one row per person per category. A person is identified by suffix, first name and
        /// middle initial, so later eligibilities for the same person in that model are skipped.
        /// </summary>
        private void AddCoverageInformation(BenefitModel model, Member member, Eligibility eligibility)
        {
            // IsCovered needs the eligibility flag and a term date on or after today. A term date
            // of today counts as covered, and a missing term date counts as not covered.
            if (!model.CoverageInformation.Any(c => c.Suffix == member.Suffix && c.FirstName == member.FName && c.MidleName == member.MidInitial))
                model.CoverageInformation.Add(new BenefitCoverageInformation()
                {
                    FirstName = member.FName,
                    MidleName = member.MidInitial,
                    StartDate = eligibility.EffDt,
                    EndDate = eligibility.TermDt,
                    IsCovered = eligibility.EligInd && eligibility.TermDt.HasValue && DateTime.Now.Date <= eligibility.TermDt.Value.Date,
                    Suffix = member.Suffix,
                    IsPriorEligibilityUser = IsPriorElig
                });
        }


        /// <summary>
        /// Opens the Treatment Cost Finder page
        /// </summary>
        private async Task OpenTreatmentNavigatorAsync()
        {
            // Any failure is written to the console and swallowed, so the command never surfaces
            // an exception.
            try
            {
                // The screen view is logged before navigating. The event below is only logged if
                // navigation does not throw.
                AnalyticProvider.Current.LogScreenView("MedicalCost");
                await NavigationHelper.RedirectToPage(typeof(TreatmentCostSelectPage));
                AnalyticProvider.Current.LogEvent("medical_cost_benefits");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }
}
