/*
 * Handles the Next tap on the member ID page. It validates the form, checks connectivity, then
 * posts the member ID, suffix and email to the account match endpoint. A match opens the
 * confirmation page; otherwise the view model's Status becomes 1 for no match or -1 for an
 * exception.
 */
using Autofac;
using System;
using System.Net.Http;
using Member.NativeApp.RestClient;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Member.NativeApp.DataContracts.Request.AccountController;
using Rg.Plugins.Popup.Services;
using Plugin.Connectivity;
using Member.NativeApp.Constants;
using Member.NativeApp.Services;
using Member.NativeApp.Views.ContentPages;
using SELREBEX.Foundation.Member.DataContracts.Account;

namespace Member.NativeApp.Views
{
    public partial class EnterMemberIdPage : MemberBasePage
    {
        async void Handle_NextButtonClick(object sender, System.EventArgs e)
        {
            // Reset to 0 so an earlier 1 or -1 result is cleared before this attempt.
            viewModel.Status = 0;
            if (!FormIsValid())
            {
                return;
            }

            // When offline, the reconnection popup shows and the method returns before IsBusy is
            // set, so there is nothing to undo.
            if (!CrossConnectivity.Current.IsConnected)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new RecconectionConnectionBar(), true);
                return;
            }

            viewModel.IsBusy = true;

            try
            {
                var restClient = App.Container.Resolve<IRestClient>();

                var response = await restClient.PostAsync(UrlConstants.Account.MatchProfileNadEmail, new { MemberId = viewModel.MemberId.Value, Suffix = viewModel.Suffix.Value, Email = email });

                // A non-success status skips this block, leaving Status at 0 with no navigation.
                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();

                    var result = JsonConvert.DeserializeObject<MatchUserAndEmailResponseModel>(json);

                    if (result.IsMatched)
                    {
                        await Navigation.PushAsync(new UsernameConfirmationSentPage());
                    }
                    else
                    {
                        viewModel.Status = 1;
                    }
                }
            }
            catch (Exception exception)
            {
                Services.ErrorHandlerService.ShowExceptionStackTrace(exception, null);
                viewModel.Status = -1;
            }
            finally
            {
                // This runs after a match, a mismatch or an exception alike.
                viewModel.IsBusy = false;
            }
        }
    }
}
