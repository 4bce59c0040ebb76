/*
 * Posts a medical claim form as multipart data through the REST client resolved from the app
 * container, and turns the reply into a success flag. A success-status reply is parsed as JSON and
 * counts as success only when it reports the form submitted and no attachment failed. Any other
 * status is logged and raised as an exception carrying the response body.
 */
using System;
using System.Diagnostics;
using System.Reactive.Linq;
using System.Threading.Tasks;

using Akavache;

using Autofac;

using SELREBEX.Foundation.Member.DataContracts.Claims;

using Member.NativeApp.Constants;
using Member.NativeApp.RestClient;

namespace Member.NativeApp.Services.Claims
{
    using System.Net.Http;

    using Member.NativeApp.Helpers;
    using Member.NativeApp.Models.RestModels;

    using Newtonsoft.Json;

    public class ClaimsService : IClaimsService
    {
        private readonly IRestClient client;

        public ClaimsService()
        {
            // The client comes from App.Container at construction, so the container must be built
            // before this service is created.
            this.client = App.Container.Resolve<IRestClient>();
        }

        public async Task<bool> SubmitMedicalClaimFormAsync(MultipartFormDataContent content)
        {
            try
            {
                var response = await client.PostFormDataAsync(UrlConstants.FundingAccount.SubmitMedicalClaimForm, content);
                return await CheckMedicalClaimsFormResponse(response);
            }
            catch (Exception ex)
            {
                Debugger.Break();
                ErrorHandlerService.ShowExceptionStackTrace(ex);
                ex.Rethrow();
                throw;
            }
        }


        private async Task<bool> CheckMedicalClaimsFormResponse(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                var responseDate = JsonConvert.DeserializeObject<SubmitResponseModel>(await response.Content.ReadAsStringAsync());
                // For example, IsSubmitted true with IsAttachFailed true returns false.
                return (!responseDate.IsAttachFailed) && responseDate.IsSubmitted;
            }


            string error = await response.Content.ReadAsStringAsync();
            ErrorHandlerService.ShowExceptionStackTrace(new Exception(error));


            // The response is disposed only on this failure path, before the body text is thrown
            // as the exception message.
            response.Dispose();
            throw new Exception(error);
        }

    }
}
