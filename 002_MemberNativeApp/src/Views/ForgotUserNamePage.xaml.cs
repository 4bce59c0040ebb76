/*
 * Lets a member recover a username by email: the input is validated, posted to the forgot-username
 * endpoint, and the reply either navigates onward or sets a numeric status. The constructor builds
 * the view model around the submit delegate, connects the keyboard's Completed event to the same
 * command, and then registers the alert triggers. InitializeAlertTriggers must run after viewModel
 * is assigned, because each trigger binds to that instance as its explicit source. The submit
 * delegate and the triggers share state only through viewModel.Status.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Net.Http;
using Autofac;
using SELREBEX.Foundation.Member.DataContracts.Account;
using Member.NativeApp.Constants;
using Member.NativeApp.Helpers;
using Member.NativeApp.RestClient;
using Member.NativeApp.Services;
using Member.NativeApp.Validation;
using Member.NativeApp.Validation.Rules;
using Member.NativeApp.ViewModels;
using Member.NativeApp.Views.Controls;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotUserNamePage : MemberBasePage
    {
        private ForgotUserNameViewModel viewModel;
        /// <summary>
        /// Status values read by the alert triggers. None shows no alert, and each other value
        /// matches exactly one alert.
        /// </summary>
        private static class ForgotUserNameStatus { public const int None = 0, NotMatchingId = 1, NotEligible = 2, Error = -1; }
        public ForgotUserNamePage()
        {
            InitializeComponent();

            // Popups left open, such as the reconnection bar, are closed when this page is
            // created. The call is not awaited, so the constructor carries on while they close.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAllAsync(true);
            }

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            AnalyticProvider.Current.LogScreenView("ForgotUserName");
            BindingContext = viewModel = new ForgotUserNameViewModel(
                async () =>
                {
                    // Re-runs the Required and Email rules so that IsValid is current. Status is
                    // reset first, so any alert from an earlier attempt hides even if validation
                    // now fails.
                    viewModel.Email = ValidationHelper.Validate(viewModel.Email);
                    viewModel.Status = ForgotUserNameStatus.None;

                    if (!viewModel.Email.IsValid)
                    {
                        return;
                    }
                    // When offline, the reconnection popup is shown and the method returns before
                    // IsBusy is set, so no busy state is left behind.
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        await PopupNavigation.Instance.PushAsync(new RecconectionConnectionBar());
                        return;
                    }

                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("totalForgotUserNameSubmits", "1");
                    parameters.Add("totalFormSubmssions", "1");
                    AnalyticProvider.Current.LogEvent("submit_forgot_username_form", parameters);
            
                    // IsBusy is set just before the try so that the finally clears it on every
                    // path, including the early return from the catch.
                    viewModel.IsBusy = true;
                    try
                    {
                        var forgotUsernameApiClient = App.Container.Resolve<IRestClient>();
                        var httpResponseRest = await forgotUsernameApiClient.PostAsync(UrlConstants.Account.ForgotUsername, new
                        {
                            email = viewModel.Email.Value
                        });
                        // A non-success HTTP status falls through without setting Status, so no
                        // alert appears and only the busy indicator clears.
                        if (httpResponseRest.IsSuccessStatusCode)
                        {
                            var responseContent = JsonConvert.DeserializeObject<ForgotUserNameResponseModel>(await httpResponseRest.Content.ReadAsStringAsync());

                            // A ServiceUnavailable code inside the body is turned into an
                            // exception, so the catch treats it like any other failure and shows
                            // the Error alert.
                            if (responseContent.StatusCode == HttpStatusCode.ServiceUnavailable)
                            {
                                throw new Exception("Server is unavailable");
                            }
                            else if (!responseContent.HasMatchingId)
                            {
                                viewModel.Status = ForgotUserNameStatus.NotMatchingId;
                            }
                            else if (!responseContent.IsEligible)
                            {
                                viewModel.Status = ForgotUserNameStatus.NotEligible;
                            }
                            else
                            {
                                // Several member ids for one email lead to a page that asks which
                                // id to use, and it is given the email. A single id goes straight
                                // to the confirmation page.
                                if (responseContent.HasMultipleIds)
                                {
                                    await Navigation.PushAsync(new EnterMemberIdPage(viewModel.Email.Value));
                                }
                                else
                                {
                                    await Navigation.PushAsync(new UsernameConfirmationSentPage());
                                }
                            }
                        }
                    }
                    catch (Exception stackTrace)
                    {
                        // Network, deserialization and the service-unavailable exception all end
                        // here and set Error. The return still runs the finally.
                        ErrorHandlerService.ShowExceptionStackTrace(stackTrace);
                        viewModel.Status =  ForgotUserNameStatus.Error;
                    	return;
                    }
                    finally
                    {
                        viewModel.IsBusy = false;
                    }
                })
            {
                // The rules run in the order listed, so an empty value fails IsRequired before the
                // email format is checked.
                Email = new ValidatedInput<string>
                {
                    ValidationRules = new List<IValidationRule<string>>
                    {
                        new IsRequired<string>(),
                        new IsEmail()
                    },
                    FocusOut = FormsValidationHelper.DefaultEntryFocusOut
                }
            };
            
            // Pressing return in the email field submits the form just as the command's button
            // does.
            EmailInput.Completed += (s, e) => viewModel.SubmitCommand.Execute(null);
            InitializeAlertTriggers();
        }

        protected override bool OnBackButtonPressed()
        {
            // Back pushes a new LoginPage rather than popping this one. Returning true stops the
            // default back navigation.
            Navigation.PushAsync(new LoginPage(false));
            return true;
        }

        /// <summary>
        /// Allows for the control of each alert showing up based on the status of `Status` property
        /// </summary>
        private void InitializeAlertTriggers()
        {
            // A DataTrigger applies its setter only while Status equals its Value, so setting
            // Status back to None hides the alert again.
            Alert_Exception.Triggers.Add(
                new DataTrigger(typeof(AlertMessage))
                {
                    Binding = new Binding("Status", BindingMode.Default, null, null, null, viewModel),
                    Value = ForgotUserNameStatus.Error,
                    Setters = { new Setter { Property = IsVisibleProperty, Value = true }}
                }
            );
            Alert_UsernameCannotBeRetrieved.Triggers.Add(
                new DataTrigger(typeof(AlertMessage))
                {
                    Binding = new Binding("Status", BindingMode.Default, null, null, null, viewModel),
                    Value = ForgotUserNameStatus.NotEligible,
                    Setters = { new Setter { Property = IsVisibleProperty, Value = true }}
                }
            );
            Alert_EmailIsNotFound.Triggers.Add(
                new DataTrigger(typeof(AlertMessage))
                {
                    Binding = new Binding("Status", BindingMode.Default, null, null, null, viewModel),
                    Value = ForgotUserNameStatus.NotMatchingId,
                    Setters = { new Setter { Property = IsVisibleProperty, Value = true }}
                }
            );
        }
    }
}
