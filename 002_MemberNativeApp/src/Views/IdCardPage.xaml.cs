/*
 * Shows the member's ID cards in a carousel. The constructor marks the view model busy, logs a
 * view event and starts loading without waiting for it. Loading posts to the ID-card endpoint,
 * turns each card's base64 front and back into image sources, keeps its PDF string, then sets the
 * card list and clears the busy flag. Flipping and sharing both look up a card by the carousel's
 * selected index, so they assume the list and carousel share one order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using SELREBEX.Foundation.Member.DataContracts.Account;
using Member.NativeApp.Constants;
using Member.NativeApp.Helpers;
using Member.NativeApp.Models;
using Member.NativeApp.RestClient;
using Member.NativeApp.Services;
using Member.NativeApp.Views.Controls;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IdCardPage : BaseMenuContainerPage
    {
        private IdCardViewModel viewModel;

        public IdCardPage()
        {
            InitializeComponent();

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

            SlideMenu = GetSlideMenuView();

            // IsBusy starts true and stays so until the finally block in InitializeModel clears
            // it.
            BindingContext = viewModel = new IdCardViewModel
            {
                IsBusy = true
            };

            var attributes = new Dictionary<string, string> { { "totalViewIDTabViews", "1" } };
            AnalyticProvider.Current.LogEvent("view_id_card", attributes);
            // This call is not awaited, so the constructor returns while the request is still
            // running; failures are caught inside the method.
            InitializeModel();
        }

        async System.Threading.Tasks.Task InitializeModel()
        {
            try
            {
                var listCards = new List<IdCardItemViewModel>();
                var request = await App.Container.Resolve<IRestClient>().PostAsync(UrlConstants.Account.GetIdCards, new
                {
                    ReloadCards = true,
                    HighQualityThumbnails = 2000
                });

                // On a failed status nothing is assigned, so Cards keeps its earlier value and
                // only the busy flag is cleared.
                if (request.IsSuccessStatusCode)
                {
                    var response = JsonConvert.DeserializeObject<IdCardsResponseModel>(await request.Content.ReadAsStringAsync());

                    foreach (var card in response.Cards)
                    {
                        var frontImage = new IdCardItemViewModel();

                        if (!string.IsNullOrEmpty(card.Base64Front))
                        {
                            var base64StreamFront = Convert.FromBase64String(card.Base64Front);
                            // The lambda captures the decoded bytes, so each time the image is
                            // loaded it gets a new stream over the same array.
                            ImageSource frontImageSource = ImageSource.FromStream(() => new MemoryStream(base64StreamFront));

                            frontImage.FrontImage = frontImageSource;
                        }

                        if (!string.IsNullOrEmpty(card.Base64Back))
                        {
                            var base64StreamBack = Convert.FromBase64String(card.Base64Back);
                            ImageSource backImageSource = ImageSource.FromStream(() => new MemoryStream(base64StreamBack));

                            frontImage.BackImage = backImageSource;
                        }

                        // The PDF stays as base64 here and is decoded only when the user shares
                        // it.
                        frontImage.Base64PDF = card.Pdf;

                        listCards.Add(frontImage);
                    }

                    viewModel.Cards = listCards;
                }
            }
            catch(Exception ex)
            {
                // Any failure, such as bad base64 or bad JSON, removes this page from the main
                // navigation stack before the error modal opens.
                await Application.Current.MainPage.Navigation.PopAsync();
                await NavigationHelper.OpenGlobalErrorModal();
                ErrorHandlerService.ShowExceptionStackTrace(ex);
            }
            finally
            {
                viewModel.IsBusy = false;
            }
        }

        void FlipCard_Tapped(object sender, EventArgs e)
        {
            // ToArray makes the cards indexable; for example, SelectedIndex 1 picks the second
            // card.
            var item = viewModel.Cards.ToArray()[CardsCarousel.SelectedIndex];
            item.IsFlipped = !item.IsFlipped;
        }

        async void ShareCard_Tapped(object sender, EventArgs e)
        {
            try
            {
                var item = viewModel.Cards.ToArray()[CardsCarousel.SelectedIndex];
                // Nothing happens when the user shares a card that has no PDF.
                if (!string.IsNullOrEmpty(item.Base64PDF))
                {
                    // The file name counts from one, so SelectedIndex 0 gives Card1.pdf.
                    // FileMode.Create replaces an earlier file with the same name.
                    var name = $"Card{CardsCarousel.SelectedIndex + 1}.pdf";
                    var filePath = Path.Combine(FileSystem.CacheDirectory, name);
                    var base64FrontDecoded = Convert.FromBase64String(item.Base64PDF);

                    // The using block closes the file before sharing, so the share target reads
                    // the whole PDF.
                    using (var str = new FileStream(filePath, FileMode.Create))
                    {
                        str.Write(base64FrontDecoded, 0, base64FrontDecoded.Length);
                        str.Flush();
                    }

                    var attributes = new Dictionary<string, string> {
                        { "totalShareIDCards", "1" },
                        { "totalDownloads", "1" }
                    };
                    AnalyticProvider.Current.LogEvent("share_idcard", attributes);

                    ExperimentalFeatures.Enable("ShareFileRequest_Experimental");
                    var shareRequest = new ShareFileRequest
                    {
                        Title = Title,
                        File = new ShareFile(filePath)
                    };

                    await Xamarin.Essentials.Share.RequestAsync(shareRequest);

                }
            }
            catch(Exception ex)
            {
                // Unlike a loading failure, a sharing error only reports the exception and leaves
                // the page open.
                ErrorHandlerService.ShowExceptionStackTrace(ex);
            }
        }
    }
}
