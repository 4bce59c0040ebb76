/*
 * Hosts a multi-step medical claim form as a carousel bound to the view model's page list and
 * current page number, with a row of thin bars showing progress. The constructor logs analytics,
 * binds the carousel and builds one bar per page with only the first lit. Appearing and
 * disappearing are forwarded to the view model and attach or detach the position handler, which
 * recolours the bars as the carousel moves.
 */
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels.Claims.MedicalClaims;
using Member.NativeApp.Views.Componenets.Claims.MedicalClaims;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicalClaimOnlinePage : ContentPage
    {
        MedicalClaimOnlineViewModel viewModel;
        Color activeItemColor;
        Color inactiveItemColor;

        public MedicalClaimOnlinePage()
        {
            AnalyticProvider.Current.LogScreenView("medical_claim_form_submission_intent");
            AnalyticProvider.Current.LogEvent("medical_claim_form_submission_intent", 
                "totalMedicalClaimsStep1",
                "1");            

            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            // The viewModel field must be set here because CreateProgressLayout reads its page
            // list.
            BindingContext = viewModel = new MedicalClaimOnlineViewModel();
                        
            // Bind positions and page list
            carousel.SetBinding(ItemsView.ItemsSourceProperty, nameof(MedicalClaimOnlineViewModel.PageList));
            carousel.SetBinding(CarouselView.PositionProperty, nameof(MedicalClaimOnlineViewModel.CurrentPageNumber));

            // Setup Colors
            activeItemColor = (Color)Xamarin.Forms.Application.Current.Resources["ActiveProgressItemColor"];
            inactiveItemColor = (Color)Xamarin.Forms.Application.Current.Resources["InactiveProgressItemColor"];

            // Runs after both colours are loaded, since each new bar takes one of them.
            CreateProgressLayout();
        }

        #region Page Events
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.Appearing();
            // Detached again in OnDisappearing, so returning to the page does not attach the
            // handler twice.
            carousel.PositionChanged += Carousel_PositionChanged;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            viewModel.Disappearing();
            carousel.PositionChanged -= Carousel_PositionChanged;
        }      

		protected override bool OnBackButtonPressed()
		{
			viewModel.DoNavBarBackCommand();
			// Returning true consumes the hardware back press, so only the view model's back
			// command handles it.
			return true;
		}

        void Carousel_PositionChanged(object sender, PositionChangedEventArgs e)
        {
            // Equal positions fall to DecreaseProgress.
            if (e.CurrentPosition > e.PreviousPosition)
            {
                IncreaseProgress();
            }
            else
            {
                DecreaseProgress();
            }
        }
        #endregion
        #region Progress Helpers
        void CreateProgressLayout()
        {
            var pageCount = viewModel.PageList.Count;
            // Splits the main page width, less a fixed 48 and the gaps, evenly; e.g. width 375, 4
            // pages, spacing 6 gives (375 - 48 - 18) / 4 = 77.25.
            var boxWidth = (Xamarin.Forms.Application.Current.MainPage.Width - 16 * 3 - (pageCount - 1) * progress_layout.Spacing) / pageCount;

            for (int i = 0; i < pageCount; ++i)
            {
                var children = progress_layout.Children;
                children.Add(new BoxView()
                {
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 3,
                    WidthRequest = boxWidth,
                    BackgroundColor = (i > 0) ? inactiveItemColor : activeItemColor,
                });
            }
        }

        void IncreaseProgress()
        {
            // Lights every bar up to and including the current position, so jumps of several pages
            // are covered.
            for (int i = 0; i <= carousel.Position; i++)
            {
                progress_layout.Children[i].BackgroundColor = activeItemColor;
            }        
        }

        void DecreaseProgress()
        {
            // Dims bars above the current position, counting down; with 4 pages at position 1 it
            // dims indices 3 and 2.
            for (int i = viewModel.PageList.Count - 1; i > carousel.Position; i--)
            {
                progress_layout.Children[i].BackgroundColor = inactiveItemColor;
            }
        }
        #endregion
    }
}
