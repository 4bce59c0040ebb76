/*
 * Drives a forgot-password screen: the submit command validates the username, asks the server
 * whether that account exists and is active, then requests a password reset and moves to the
 * temporary-password sign-in page. The view model's Status integer links the request code to the
 * UI: 0 means no problem, 1 user not found, 2 user inactive and -1 an exception, and each nonzero
 * value makes one alert control visible through the data triggers. CheckUsername writes Status
 * that the submit command then reads, so it must finish before the reset request is sent. IsBusy
 * is set around the whole submit flow and is always cleared in its finally block.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac;
using SELREBEX.Foundation.Member.DataContracts.Account;
using SELREBEX.Foundation.Member.DataContracts.Json;
using Member.NativeApp.Constants;
using Member.NativeApp.Content;
using Member.NativeApp.Converters;
using Member.NativeApp.RestClient;
using Member.NativeApp.Services;
using Member.NativeApp.Validation;
using Member.NativeApp.Validation.Rules;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Member.NativeApp.ViewModels;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotYourPaswordPage : MemberBasePage
    {
        /// <summary>
        /// Created once in the constructor and shared by the submit lambda, CheckUsername and the
        /// alert triggers, which bind to this exact instance.
        /// </summary>
        private ForgotPasswordViewModel viewModel;

        public ForgotYourPaswordPage()
        {
            InitializeComponent();

            // Keeps the iOS layout inside the safe area, away from the notch and home indicator.
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            AnalyticProvider.Current.LogScreenView("ForgotYourPassword");
            AnalyticProvider.Current.LogEvent("forgot_password");

            viewModel = new ForgotPasswordViewModel(async () =>
            {
                // Clears any alert from an earlier attempt so the triggers hide it before this
                // submit runs.
                viewModel.Status = 0;

                // Validate's result replaces the input, so IsValid below reflects this run of the
                // rules.
                viewModel.Username = ValidationHelper.Validate(viewModel.Username);
                // An empty username fails the IsRequired rule and stops here, before any analytics
                // or network call.
                if (!viewModel.Username.IsValid)
                    return;

                var eventAttributes = new Dictionary<string, string>()
                {
                    {"totalForgotPwdSubmits", "1"},
                    {"totalFormSubmissions", "1" }
                };
                AnalyticProvider.Current.LogEvent("submit_forgot_password_form", eventAttributes);

                viewModel.IsBusy = true;

                try
                {
                    // The trimmed name is used for both server calls and for the saved property,
                    // so " bob " and "bob" are treated the same.
                    var trimUserName = viewModel.Username.Value.Trim();

                    // Sets Status to 1, 2 or -1 when the account cannot be reset. It leaves Status
                    // at 0 for an UnSuccessful or other status, or for a non-success response.
                    await CheckUsername(trimUserName);

                    viewModel.IsBusy = true;

                    // Any nonzero Status already shows its alert, so the reset request is skipped.
                    if (viewModel.Status != 0) {

                        viewModel.IsBusy = false;
                        return;
                        
                    }

                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        // With no connection, a reconnection popup is shown and the finally block
                        // still clears IsBusy.
                        await PopupNavigation.Instance.PushAsync(new RecconectionConnectionBar(), true);
                        return;
                    }

                    var restClient = App.Container.Resolve<IRestClient>();
                    var response = await restClient.PostAsync(UrlConstants.Account.ResetPassword, new { username = trimUserName });
                    // A non-success HTTP response falls through silently, as does a body whose
                    // IsPasswordReset is false, and no alert is shown.
                    if (response.IsSuccessStatusCode)
                    {
                        var responseContent = await response.Content.ReadAsStringAsync();
                        var resetPasswordResponseModel = JsonConvert.DeserializeObject<ResetPasswordResponseModel>(responseContent);
                        // The status code is read from the JSON body, not from the HTTP response.
                        // Throwing routes control to the catch block, which sets Status to -1 and
                        // shows the exception alert.
                        if (resetPasswordResponseModel.StatusCode == HttpStatusCode.ServiceUnavailable)
                        {
                            throw new Exception("Server is unavailable");
                        }
                        else
                        {
                            if (resetPasswordResponseModel.IsPasswordReset)
                            {
                                // Save saveUsername to be used immediately after login
                                Xamarin.Forms.Application.Current.Properties[UserSettingsConstants.UsernameForPasswordReset] = trimUserName;

                                viewModel.IsBusy = true;
                                // IsBusy stays true while navigating, and the finally block clears
                                // it once the push completes.
                                await Navigation.PushAsync(new SignInWithTemporaryPasswordPage());
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    ErrorHandlerService.ShowExceptionStackTrace(e);
                    viewModel.Status = -1;

                    ErrorHandlerService.ShowExceptionStackTrace(e);
                }
                finally
                {
                    viewModel.IsBusy = false;
                }
            })
            {
                Username = new ValidatedInput<string>()
                {
                    FocusOut = EntryFocusOut(),
                    ValidationRules = new List<IValidationRule<string>>
                    {
                        new IsRequired<string>
                        {
                            ValidationMessage = ContentProvider.Current.Dictionaries?["forgotYourPasswordPage.validationErrors.usernameIsRequiredMessage"] ?? "Username is required",
                        }
                    }
                }

            };

            // Binding must come after the view model is built, because the XAML bindings and the
            // triggers read from it.
            BindingContext = viewModel;

            // Pressing return in the username entry submits the form, the same as the submit
            // command.
            UsernameInput.Completed += (s, e) =>
            {
                viewModel.SubmitCommand.Execute(null);
            };

            // Runs after viewModel is assigned, since every trigger binding uses it as its source.
            InitializeAlertTriggers();
        }

        protected override bool OnBackButtonPressed()
        {
            // The push is not awaited. Returning true stops the default back navigation, so back
            // always leads to a new LoginPage.
            Navigation.PushAsync(new LoginPage(false));
            return true;
        }

        /// <summary>
        /// Each input gets its own command, and the command validates whatever ValidatedInput is
        /// passed as its parameter when focus leaves the entry.
        /// </summary>
        ICommand EntryFocusOut()
        {
            return new Command(async (e) =>
            {
                ValidationHelper.Validate(e as ValidatedInput<string>);
            });
        }

        private async Task CheckUsername(string username)
        {
            try
            {
                var restClient = App.Container.Resolve<IRestClient>();
                var response = await restClient.PostAsync(UrlConstants.Account.CheckUsername, new { username });
                if (response.IsSuccessStatusCode)
                {
                    var responseContent = await response.Content.ReadAsStringAsync();
                    var checkUsernameResponseModel = JsonConvert.DeserializeObject<CheckUsernameResponseModel>(responseContent);
                    if (checkUsernameResponseModel.Status == LoginStatus.UnSuccessful)
                    {
                        viewModel.Status = 0;  

                    }
                    else if (checkUsernameResponseModel.Status == LoginStatus.UserNotFound)
                    {
                        viewModel.Status = 1;

                    }
                    else if (checkUsernameResponseModel.Status == LoginStatus.UserIsInactive)
                    {
                        viewModel.Status = 2;

                    }

                }
            }
            catch (Exception e)
            {
                // Any failure in the check, such as a network or parse error, becomes Status -1,
                // so the submit flow stops before the reset request.
                viewModel.Status = -1;
                ErrorHandlerService.ShowExceptionStackTrace(e);

            }
        }

        /// <summary>
        /// Each trigger sets its AlertMessage visible only while Status equals its value. When
        /// Status changes, the trigger's setter is undone, so at most one of these three alerts
        /// shows at a time.
        /// </summary>
        private void InitializeAlertTriggers()
        {
            var errorTrigger = new DataTrigger(typeof(Controls.AlertMessage))
            {
                Binding = new Binding("Status", source: viewModel),
                Value = -1
            };

            errorTrigger.Setters.Add(new Setter
            {
                Property = IsVisibleProperty,
                Value = true
            });

            var notFoundTrigger = new DataTrigger(typeof(Controls.AlertMessage))
            {
                Binding = new Binding("Status", source: viewModel),
                Value = 1
            };

            notFoundTrigger.Setters.Add(new Setter
            {
                Property = IsVisibleProperty,
                Value = true
            });

            var inactiveTrigger = new DataTrigger(typeof(Controls.AlertMessage))
            {
                Binding = new Binding("Status", source: viewModel),
                Value = 2
            };

            inactiveTrigger.Setters.Add(new Setter
            {
                Property = IsVisibleProperty,
                Value = true
            });

            Alert_Exception.Triggers.Add(errorTrigger);
            Alert_UserIsNotFound.Triggers.Add(notFoundTrigger);
            Alert_UserIsInactive.Triggers.Add(inactiveTrigger);
        }
    }
}
