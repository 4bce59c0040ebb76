/*
 * A Xamarin.Forms view where a member enters provider search terms and a location before
 * searching. The constructor builds a view model with two required-field inputs, sets it as the
 * binding context, fills the specialty picker from it and starts loading specialty names from the
 * HealthSparq specialties endpoint. Those names are stored as a code-to-name dictionary. Tapping
 * the section expands it through the same view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Member.NativeApp.ViewModels.FindAProvider;
using Member.NativeApp.Content;
using Member.NativeApp.Validation;
using Member.NativeApp.Validation.Rules;
using Member.NativeApp.Services;
using Member.NativeApp.RestClient;
using Member.NativeApp.Constants;
using SELREBEX.Foundation.Member.DataContracts.HealthSparq;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Autofac;
using Member.NativeApp.Helpers;

using Member.NativeApp.Models;

namespace Member.NativeApp.Views.Componenets.FindProvider {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindProviderSearchTermsView : ContentView {

        /// <summary>
        /// Set once in the constructor as the BindingContext. Section_Tapped reads and changes it
        /// later, so the XAML bindings see its changes.
        /// </summary>
        private ViewModels.FindAProvider.FindProviderSearchViewModel viewModel;
        /// <summary>
        /// Maps specialty code to name. It is emptied at the start of every load, and only the
        /// first name for each code is kept.
        /// </summary>
        private Dictionary<string, string> itemSource = new Dictionary<string, string>();

        public FindProviderSearchTermsView() {
            this.InitializeComponent();

            var dictionary = ContentProvider.Current.Dictionaries;

            this.BindingContext = viewModel = new FindProviderSearchViewModel(submitCommand: () => { return; }) {
                Terms = new ValidatedInput<string>() {
                    ValidationRules = new List<IValidationRule<string>>() {
                        new IsRequired<string>() {
                            // Validation messages come from the content dictionary at construction
                            // time, so the entries show the localized text.
                            ValidationMessage = dictionary["findAProvider.searchTermsView.validationErrors.searchTermIsRequired"]
                        }
                    },
                    FocusOut = FormsValidationHelper.DefaultEntryFocusOut
                },
                Location = new ValidatedInput<string>() {
                    ValidationRules = new List<IValidationRule<string>>() {
                        new IsRequired<string>() {
                            ValidationMessage = dictionary["findAProvider.searchTermsView.validationErrors.locationIsRequired"]
                        }
                    },
                    FocusOut = FormsValidationHelper.DefaultEntryFocusOut
                }
            };

            SearchTypePicker.ItemsSource = viewModel.Specialties.ToList();
            SearchTypePicker.SelectedIndex = 0;

            // This call is not awaited, so the constructor returns before the request finishes and
            // itemSource fills in later.
            InitializeAutosuggestion("NY", 25);
        }

        private async Task InitializeAutosuggestion(string location, Int32 radius) {
            // Clearing first means a repeated call replaces the earlier results instead of merging
            // with them.
            itemSource?.Clear();

            var restClient = App.Container.Resolve<IRestClient>();
            try {
                var userProfile = UserProvider.Current.ExtendedProfile.CoreEligibility;
                var response = await restClient.PostAsync(UrlConstants.HealthSparq.GetSpecialties, new SpecialtiesRequestModel() {
                    Location = location,
                    Radius = radius,
                    PlanId = UserProvider.Current.ExtendedProfile.CoreEligibility.Plan.IdPlanName,
                    Sort = SortType.ALPHABETICAL
                });

                // A non-success status leaves itemSource empty and shows nothing to the user.
                if (response.IsSuccessStatusCode) {
                    var model = JsonConvert.DeserializeObject<SpecialtiesResponseModel>(await response.Content.ReadAsStringAsync());
                    if (model != null && model.Specialties != null && model.Specialties.Any()) {
                        foreach (var item in model.Specialties) {
                            // Dictionary.Add throws on a repeated key, so a duplicate code is
                            // skipped and its first name wins.
                            if (!this.itemSource.ContainsKey(item.Code)) {
                                this.itemSource.Add(item.Code, item.Name);
                            }

                        }

                    }
                }
            }
            catch (Exception e) {
                // Failures in the profile lookup, the request or the JSON parsing end here, and
                // the caller does not see them.
                ErrorHandlerService.ShowExceptionStackTrace(e);
            }
        }

        private void CustomEntry_Focused(object sender, FocusEventArgs e) {
           
        }

        private void Section_Tapped(object sender, EventArgs e) {

            // This handler only expands the section and never collapses it.
            if (this.viewModel.IsCollapsed) {
                this.viewModel.IsCollapsed = false;
            }

        }
    }
}
