using System;
using System.Linq;
using Autofac;
using SELREBEX.Foundation.Member.DataContracts.Benefits;
using Member.NativeApp.Constants;
using Member.NativeApp.Models.RestModels;
using Member.NativeApp.RestClient;
using Member.NativeApp.ViewModels.Benefits;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrescriptionDrugCoverageView : ContentView
	{
        public PrescriptionDrugCoverageView()
		{
			InitializeComponent();
            ViewModel = new DrugCoverageViewModel()
            {
                IsBusy = true,
            };
            BindingContext = ViewModel;
            InitializeModel();
        }

        /// <summary>
        /// Called from the constructor without awaiting, so the constructor returns before the data
        /// arrives. The view model stays busy until Initialize runs or the catch below flags the
        /// data as unavailable.
        /// </summary>
        public async void InitializeModel()
        {
            var iRestClient = App.Container.Resolve<IRestClient>();

            try
            {
                // A null profile, eligibility or members chain throws here, inside the try, so it
                // shows as unavailable data.
                var coreMembers = Services.UserProvider.Current.ExtendedProfile.CoreEligibility.Members;
                var memberCks = coreMembers?.Select((m) => m.MemeCk);

                // The window runs one year back to the current local time. DateTime.Now is read
                // twice, so the two ends can differ by a few ticks.
                var rxResponse = await iRestClient.PostAsync(UrlConstants.Benefits.GetTierInformation, new ClaimsListRequestModel
                {
                    StartDate = DateTime.Now.AddYears(-1),
                    EndDate = DateTime.Now,
                    MemeCks = memberCks
                });

                if (rxResponse.IsSuccessStatusCode)
                {
                    var rxContent = JsonConvert.DeserializeObject<RxInformationResponseModel>(await rxResponse.Content.ReadAsStringAsync());

                    ViewModel.Initialize(rxContent);
                }

            }
            catch (Exception ex)
            {
                ViewModel.DataIsUnavailable = true;
                Services.ErrorHandlerService.ShowExceptionStackTrace(ex);

            }
        }
        DrugCoverageViewModel _vm;
        public DrugCoverageViewModel ViewModel
        {
            get { return _vm; }
            set
            {
                // Skips PropertyChanged when the same instance is assigned again.
                if (object.Equals(_vm, value))
                    return;
                _vm = value;
                OnPropertyChanged();
            }
        }

        void FormularyUpdates_Tapped(object sender, EventArgs e)
        {
            Services.AnalyticProvider.Current.LogEvent("link_formulary_updates", new System.Collections.Generic.Dictionary<string, string>
                {
                { "totalFormularyUpdates", "1" },
                { "totalExitLinks", "1" }
                });
            Launcher.OpenAsync(new Uri(NativeApp.Content.ContentProvider.Current.Dictionaries["benefits.prescriptionDrugCoverageView.formularyUpdatesButtonURL"]));
        }
	}
}
