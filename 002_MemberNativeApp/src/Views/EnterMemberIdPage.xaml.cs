using Autofac;
using SELREBEX.Foundation.Member.DataContracts.Account;
using Member.NativeApp.Constants;
using Member.NativeApp.Content;
using Member.NativeApp.Helpers;
using Member.NativeApp.Models.Account;
using Member.NativeApp.RestClient;
using Member.NativeApp.ViewModels;
using Member.NativeApp.Views.Controls;
using Member.NativeApp.Views.Tooltips;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using System;
using Member.NativeApp.Validation.Rules;
using Member.NativeApp.Validation;
using System.Collections.Generic;
using static Xamarin.Essentials.Permissions;
using System.Text.RegularExpressions;
using Rg.Plugins.Popup.Services;
using Newtonsoft.Json;
using System.Net.Http;
using Member.NativeApp.Services;
using Microsoft.AppCenter.Crashes;
using Plugin.Connectivity;

namespace Member.NativeApp.Views
{
    /// <summary>
    /// Entering member id
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterMemberIdPage : MemberBasePage
    {
        #region Fields
        private EnterMemberIdPageViewModel viewModel;
        #endregion

        #region Constructors

        /// <summary>
        /// The email comes from the previous step and is sent unchanged with the member ID and
        /// suffix in the match request.
        /// </summary>
        public EnterMemberIdPage(string email)
        {
            InitializeComponent();

            Page.On<iOS>().SetUseSafeArea(true);

            var dictionary = ContentProvider.Current.Dictionaries;

            BindingContext = viewModel = new EnterMemberIdPageViewModel(async () =>
            {
                // Resetting to None first hides both alerts, so a stale mismatch or error alert
                // never stays visible during a retry.
                viewModel.Status = Status.None;

                if (!FormIsValid())
                {
                    return;
                }
                // Offline submissions stop here after the format check, so an invalid form never
                // shows the reconnection popup and no request is made.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await PopupNavigation.Instance.PushAsync(new RecconectionConnectionBar());

                    return;
                }

                // IsBusy is set only after the validity and connectivity checks, so it is true
                // only while the request is in flight.
                viewModel.IsBusy = true;

                try
                {
                    var response = await App.Container.Resolve<IRestClient>().PostAsync(UrlConstants.Account.MatchProfileNadEmail, 
                    new { MemberId = viewModel.MemberId.Value, Suffix = viewModel.Suffix.Value, Email = email });

                    // A non-success status sets no alert: the busy flag clears and the page stays
                    // as it was, with Status still None.
                    if (response.IsSuccessStatusCode)
                    {
                        var responseDao = JsonConvert.DeserializeObject<MatchUserAndEmailResponseModel>(await response.Content.ReadAsStringAsync());

                        // Only a true IsMatched moves on; the return skips the mismatch status,
                        // and the finally block still clears IsBusy.
                        if (responseDao.IsMatched)
                        {
                            await Navigation.PushAsync(new UsernameConfirmationSentPage());

                            return;
                        }

                        viewModel.Status = Status.EmailAddressAndMemberNotMatch;
                    }
                }
                catch (Exception ex)
                {
                    ErrorHandlerService.ShowExceptionStackTrace(ex);

                    viewModel.Status = Status.Exception;
                }
                finally
                {
                    viewModel.IsBusy = false;
                }
            })
            {
                // The member ID must be exactly nine ASCII letters or digits, e.g. "ABC123456";
                // IsRequired is listed before the pattern rule.
                MemberId = new ValidatedInput<string>()
                {
                    ValidationRules = new List<IValidationRule<string>>()
                    {
                        new IsRequired<string>(),

                        new MatchRegex(new Regex("^[a-zA-Z0-9]{9}$"))
                        {
                            ValidationMessage = dictionary["enterMemberIdPage.validationErrors.invalidMemberIDErrorMessage"]
                        }
                    },
                    FocusOut = FormsValidationHelper.DefaultEntryFocusOut
                },

                Suffix = new ValidatedInput<string>()
                {
                    ValidationRules = new List<IValidationRule<string>>()
                    {
                        new IsRequired<string>(),

                        new MatchRegex(new Regex("^[0-9]{2}$"))
                        {
                            ValidationMessage = dictionary["enterMemberIdPage.validationErrors.invalidSuffixErrorMessage"]
                        }
                    },
                    FocusOut = FormsValidationHelper.DefaultEntryFocusOut
                }
            };

            // Each alert is shown by a trigger on Status, so at most one of the two alerts is
            // visible at a time.
            Alert_MemberDoesNotMatchTheEmail.Triggers.Add(new DataTrigger(typeof(AlertMessage))
            {
                Binding = new Binding("Status", source: viewModel),
                Value = Status.EmailAddressAndMemberNotMatch,
                Setters =
                {
                    new Setter ()
                    {
                        Property = IsVisibleProperty,
                        Value = true
                    },
                }
            });

            Alert_Exception.Triggers.Add(new DataTrigger(typeof(AlertMessage))
            {
                Binding = new Binding("Status", source: viewModel),
                Value = Status.Exception,
                Setters =
                {
                    new Setter ()
                    {
                        Property = IsVisibleProperty,
                        Value = true
                    },
                }
            });
        }

        #endregion

        #region Methods
        protected override bool OnBackButtonPressed()
        {
            // Back always pushes a new login page rather than popping, and returning true
            // suppresses the default back navigation.
            Navigation.PushAsync(new LoginPage(false));

            return true;
        }

        private bool FormIsValid()
        {
            // The validated inputs are assigned back to the view model so the bound entries show
            // the new validation state; both fields are always validated, even when the first one
            // fails.
            viewModel.MemberId = ValidationHelper.Validate(viewModel.MemberId);
            viewModel.Suffix = ValidationHelper.Validate(viewModel.Suffix);

            return viewModel.MemberId.IsValid && viewModel.Suffix.IsValid;
        }

        #endregion

        #region Events

        private async void MemberIdTooltip_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new MemberIDCardTooltip());
        }

        private async void SuffixTooltip_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new SuffixCardTooltip());
        }
        #endregion
    }
}
