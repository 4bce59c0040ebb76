/*
 * Builds a medical and dental coverage panel from the signed-in user's profile and the content
 * datasources. The constructor collects the names of members with available Medical eligibility
 * and hands a benefit category list to a nested BenefitCoverageView. It then reads that view's
 * in-network benefits to decide whether to show the member names as a row of labels, and finally
 * places the nested view in the layout.
 */
using Member.NativeApp.Constants;
using Member.NativeApp.ViewModels.Helpers;
using Member.NativeApp.Services;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Member.NativeApp.Views.Componenets.Benefits {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicalDentalCoverageView : ContentView {
        private bool displayCoveredMembersList;
        /// <summary>
        /// Raises a change notification only when the value actually changes, so repeating the
        /// current value notifies no bindings.
        /// </summary>
        public bool DisplayCoveredMembersList {
            get {
                return displayCoveredMembersList;
            }
            set {
                if (displayCoveredMembersList == value) {
                    return;
                }
                displayCoveredMembersList = value;
                OnPropertyChanged("DisplayCoveredMembersList");
            }
        }
        public MedicalDentalCoverageView() {
            {
                InitializeComponent();
                // Keeps members whose first Medical eligibility entry is available, sorts them by
                // first name, and appends the first letter of the middle initial plus a period, so
                // FName "Ann" with MidInitial "Marie" becomes "Ann M.". The query is lazy, so each
                // Any, Count and foreach below runs it again.
                IEnumerable<string> coveredMemberNames = UserProvider.Current.ExtendedProfile.CoreEligibility.Members.Where((SELREBEX.Foundation.Member.DataContracts.UserModels.Member x) => EligibilityHelper.IsAvailable(x.Eligibility.FirstOrDefault((SELREBEX.Foundation.Member.DataContracts.UserModels.Eligibility e) => e.Cat.Equals("Medical")), false)).OrderBy((SELREBEX.Foundation.Member.DataContracts.UserModels.Member member) => member.FName).Select((SELREBEX.Foundation.Member.DataContracts.UserModels.Member x) => x.FName + (string.IsNullOrWhiteSpace(x.MidInitial) ? string.Empty : " " + x.MidInitial?.Substring(0, 1) + "."));
                // A missing datasource list becomes an empty list, so the four dental categories
                // are always added.
                List<string> dittoBenefits = Member.NativeApp.Content.ContentProvider.Current.Datasources.MedicalDentalBenefits?.ToList() ?? new List<string>();
                dittoBenefits.AddRange(new[] {
                    DentalBenefitsCategoryConstants.Dental,
                    DentalBenefitsCategoryConstants.PreventiveDental,
                    DentalBenefitsCategoryConstants.SpecialtyDental,
                    DentalBenefitsCategoryConstants.PediatricDental
                });
                // This category set is separate from the one passed to the view and is used only
                // for the in-network check below.
                string[] benefitCoverageCategories = {
                    DentalBenefitsCategoryConstants.Dental,
                    DentalBenefitsCategoryConstants.PreventiveDental,
                    DentalBenefitsCategoryConstants.SpecialtyDental,
                    DentalBenefitsCategoryConstants.DentalMedical,
                    DentalBenefitsCategoryConstants.DentalServices
                };
                // The first argument is true when at least one member has available Medical
                // eligibility.
                var dentalCoverageView = new BenefitCoverageView(coveredMemberNames != null
                    && coveredMemberNames.Any(),
                    dittoBenefits.ToArray());
                bool isNetworkBenefitAvailable = dentalCoverageView.ViewModel.INNBenefits.Any(b => benefitCoverageCategories.Contains(b.Model.Category));

                // Names are shown only for non-individual plans that have an in-network benefit in
                // those categories and two or more covered members. A single covered member gets
                // no list.
                DisplayCoveredMembersList = !UserProvider.Current.IsIndividualPlan && isNetworkBenefitAvailable && coveredMemberNames != null && coveredMemberNames.Count() > 1;

                if (DisplayCoveredMembersList) {
                    // Each name becomes a padded, centered label on the app's BasicBackgroundColor
                    // resource, added in sorted order.
                    foreach (var item in coveredMemberNames) {
                        ContentView cn = new ContentView();
                        cn.Padding = new Thickness(8, 5, 8, 5);
                        cn.Margin = new Thickness(0, 0, 5, 0);
                        cn.BackgroundColor = (Color)Application.Current.Resources["BasicBackgroundColor"];
                        Label l = new Label {
                            Text = item,
                            FontSize = 14,
                            FontFamily = StyleConstants.DefaultFontFamily("SemiBold"),
                            VerticalOptions = LayoutOptions.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            HorizontalTextAlignment = TextAlignment.Center
                        };
                        cn.Content = l;
                        MemberList.Children.Add(cn);
                    }
                }

                // BenefitCoverageView here is the layout element from the XAML, not the class of
                // the same name.
                BenefitCoverageView.Children.Add(dentalCoverageView);
            }
        }
    }
}
