/*
 * Builds a dental-benefit panel: on construction it decides which dental program applies, lists
 * family members who have available dental coverage as styled labels, picks one of three content
 * templates and renders that template's bullet list. Bound properties raise change notifications
 * so the XAML can react to them, and tapping the link button opens the chosen template's link.
 */
using System;
using System.Linq;
using SELREBEX.Foundation.Member.DataContracts.Content;
using SELREBEX.Foundation.Member.DataContracts.UserModels;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels.Benefits;
using Member.NativeApp.Views.Controls;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Member.NativeApp.ViewModels.Helpers;
using Member.NativeApp.Content;
using Member.NativeApp.Constants;
using TemplatedView = SELREBEX.Foundation.Member.DataContracts.Content.TemplatedView;

namespace Member.NativeApp.Views.Componenets.Benefits
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeltaDentalView : ContentView
    {
        bool _deltaDentalIsCoverd;
        bool _isLibertyDental;
        TemplatedView _dentalView;

        public DeltaDentalView()
        {
            InitializeComponent();
            // InitializeView must follow InitializeComponent because it adds children to
            // CoveredMembers and BulletListContainer, which are named XAML elements.
            InitializeView();
        }

        public bool DeltaDentalIsCoverd
        {
            get => _deltaDentalIsCoverd;
            set
            {
                if (_deltaDentalIsCoverd == value)
                    return;

                _deltaDentalIsCoverd = value;
                OnPropertyChanged(nameof(DeltaDentalIsCoverd));
            }
        }

        public bool DeltaDentalSSOLinkIsAvailable
        {
            get
            {
                // A null SSOLinks collection makes the result null, so the property reports false
                // instead of throwing.
                var result = UserProvider.Current.SSOLinks?.FirstOrDefault(link => link.Id == "Delta_Dental");

                return result != null;
            }
        }


        public bool IsLibertyDental
        {
            get => _isLibertyDental;
            set
            {
                if (_isLibertyDental == value)
                    return;

                _isLibertyDental = value;
                OnPropertyChanged(nameof(IsLibertyDental));
            }
        }


        public TemplatedView DentalView
        {
            get => _dentalView;
            set
            {
                // Equals suppresses the notification when the same template is assigned again.
                if (Equals(_dentalView, value))
                    return;

                _dentalView = value;
                OnPropertyChanged(nameof(DentalView));
            }
        }

        void InitializeView()
        {
            // The view model is built here only to read IsIndividualPlan and Members.
            var viewModel = new BenefitViewModel(Navigation, UserProvider.Current.BasicProfile, UserProvider.Current.ExtendedProfile, UserProvider.Current.IsPriorEligibility);

            IsLibertyDental = GetLibertyDental();

            // For a non-individual plan, this keeps members with at least one dental eligibility,
            // sorts them by first name and formats each as the first name plus the first letter of
            // the middle initial. For example, "Ana" with "Marie" becomes "Ana M." An individual
            // plan yields null, so no labels are added and DeltaDentalIsCoverd becomes false.
            var coveredMembers = !viewModel.IsIndividualPlan ? viewModel.Members?.Where(m => m.Eligibility.Any(e => CheckDentalEligibility(e))).OrderBy(m => m.FName).Select(x => x.FName + (string.IsNullOrWhiteSpace(x.MidInitial) ? string.Empty :
                " " + x.MidInitial?.Substring(0, 1) + ".")) : null;
            if (coveredMembers != null && coveredMembers.Any()) {
                foreach (var member in coveredMembers) {
                    var label = new Xamarin.Forms.ContentView { Padding = new Thickness(8, 5, 8, 5), Margin = new Thickness(0, 5, 0, 5), BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["BasicBackgroundColor"] };
                    label.Content = new Label { Text = member, FontSize = 14, FontFamily = StyleConstants.DefaultFontFamily("SemiBold"), VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center };

                    CoveredMembers.Children.Add(label);
                }
                // This is set true only after at least one member label has been added.
                DeltaDentalIsCoverd = true;
            } else
                DeltaDentalIsCoverd = false;
            // The Liberty template takes priority, then the Delta Dental template when its SSO
            // link exists, otherwise the reimbursement template. Each can be null when Datasources
            // is null.
            var dentalView = IsLibertyDental ? ContentProvider.Current.Datasources?.LibertyDentalView : DeltaDentalSSOLinkIsAvailable ? ContentProvider.Current.Datasources?.DeltaDentalView : ContentProvider.Current.Datasources?.DentalReimbursementView;

            if (dentalView?.Bullet_List != null)
            {
                foreach (var item in dentalView.Bullet_List)
                {
                    var bulleListItem = new BulletListItemView();
                    var listItemText = new Label { Text = item, Margin = new Thickness(0, 0, 0, 4), FontFamily = StyleConstants.DefaultFontFamily("Regular") };
                    // This puts the text in column 1 of the bullet item's layout.
                    Grid.SetColumn(listItemText, 1);
                    bulleListItem.Children.Add(listItemText);
                    BulletListContainer.Children.Add(bulleListItem);
                }
            }

            // DentalView is assigned last, after the bullets are built, so the template is
            // published only once the view is complete.
            DentalView = dentalView;
        }

        bool CheckDentalEligibility(Eligibility eligibility)
        {
            // Spaces are stripped before parsing, so a category such as "Pediatric Dental" matches
            // PediatricDental. A category that fails to parse counts as not dental.
            return EligibilityHelper.IsAvailable(eligibility, false) &&
            Enum.TryParse(eligibility.Cat.Replace(" ", string.Empty), out BenefitViewModel.BenefitCategory category) &&
            (category == BenefitViewModel.BenefitCategory.Dental || category == BenefitViewModel.BenefitCategory.PediatricDental);
        }

        bool GetLibertyDental()
        {
            // This finds the first additional eligibility named PROGRAM, ignoring case.
            var additionalEligibility = UserProvider.Current.AdditionalProfile.AdditionalElig.Eligibility.FirstOrDefault(e => e.Name.Equals("PROGRAM", StringComparison.InvariantCultureIgnoreCase));

            if (additionalEligibility != null) {
                // Returns true when any property keyed STATENISLAND has the value "true" in any
                // letter case.
                return additionalEligibility.Properties.Where(p => p.Key.Equals("STATENISLAND", StringComparison.InvariantCultureIgnoreCase)).
                  Any(p => p.Val.Equals("true", StringComparison.InvariantCultureIgnoreCase));
            }    
            return false;
        }

        void ButtonLink_Tapped(object sender, EventArgs e)
        {
            // This opens the Button_Link of whichever template InitializeView selected.
            Launcher.OpenAsync(new Uri(DentalView?.Button_Link)); 
        }
    }
}
