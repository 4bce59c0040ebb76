using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autofac;
using SELREBEX.Foundation.Member.DataContracts.Account;
using SELREBEX.Foundation.Member.DataContracts.MedicalCost;
using Member.NativeApp.ContentViews.TreatmentCost;
using Member.NativeApp.Helpers;
using Member.NativeApp.Models;
using Member.NativeApp.ViewModels;
using PanCardView.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using XPage = Xamarin.Forms.Page;
using Member.NativeApp.Services;
using Xamarin.Essentials;
using Member.NativeApp.Views.Controls;
using Member.NativeApp.Views.Componenets.MedicalCostEstimate;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreatmentCostFiltersPage : MemberBasePage
    {
        #region Fields
        readonly ViewModels.TreatmentCost.TreatmentCostFiltersViewModel viewModel;

        RadioButtonListItem allRadioButton;
        RadioButtonListItem providerRadioButton;
        RadioButtonListItem placeRadioButton;

        #endregion

        #region Constructors

        public TreatmentCostFiltersPage(AverageFiltersModel filtersRequest,
                                       Action<AverageFiltersModel> filtersResponse,
                                       RetriveAddressInfoResponseModel addressInfoResponseModel
                                       )
        {
            InitializeComponent();
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            AnalyticProvider.Current.LogScreenView("TreatmentCostFilters");
            // The view model is resolved with named parameters, so these names must match its
            // constructor parameter names. It is also used as the binding context.
            BindingContext = viewModel = App.Container.Resolve<ViewModels.TreatmentCost.TreatmentCostFiltersViewModel>(
                new NamedParameter("navigation", Navigation),
                new NamedParameter("filtersRequest", filtersRequest),
                new NamedParameter("filtersResponse", filtersResponse),
                new NamedParameter("addressInfoResponseModel", addressInfoResponseModel));

            CreateRadioButton();

        }
        #endregion

        #region Overrides
        protected override void OnAppearing()
        {
            // Handlers are attached on each appearing and detached in OnDisappearing, so every
            // subscription is paired with one unsubscription. After that, the initial heights are
            // set for lists that already have data.
            DomesticNetworkListView.PropertyChanged += List_PropertyChanged;
            if (viewModel.DomesticNetworks != null)
            {
                UpdateListHeight(DomesticNetworkListView);
            }
            SpecilitiesListView.PropertyChanged += List_PropertyChanged;
            PlaceByTypeListView.PropertyChanged += List_PropertyChanged;
            if (viewModel.SpecialtiesViewModel != null)
            {
                UpdateListHeight(SpecilitiesListView);
            }

            if (viewModel.PlacesViewModel != null)
            {
                UpdateListHeight(PlaceByTypeListView);
            }

            // base.OnAppearing runs after the handlers are attached and the heights are set.
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DomesticNetworkListView.PropertyChanged -= List_PropertyChanged;
            SpecilitiesListView.PropertyChanged -= List_PropertyChanged;
            PlaceByTypeListView.PropertyChanged -= List_PropertyChanged;
        }
        #endregion

        #region Events
        private async void Repeater_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Items that are not MemberViewModel are ignored.
            var item = e.Item as MemberViewModel;
            if (item != null)
            {
                await viewModel.UpdateSelectedMember(item.MemeCk, null);
            }
        }

        private void ZipCodeEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Counties are cleared while the zip is shorter than five characters, so a stale list
            // never stays beside a partial zip. This throws if ZipCode is null.
            if (viewModel.ZipCode.Length < 5)
            {
                viewModel.CountiesList = new List<string>();
            }
        }

        private async void ZipCodeEntry_Unfocused(object sender, FocusEventArgs e)
        {
            // Validation runs before the lookup, and states are fetched only for a zip with no
            // error.
            viewModel.ValidateZipCode();
            if (!viewModel.ZipCodeHasError)
            {
                // IsBusy is reset only if GetStatesByZipAsync completes without throwing.
                viewModel.IsBusy = true;
                await viewModel.GetStatesByZipAsync();
                viewModel.IsBusy = false;
            }
        }

        private void FilterByProviderEntry_Unfocused(object sender, FocusEventArgs e)
        {
            viewModel.ValidateFilterByProvider();
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var dictionariesProvider = ContentProvider.Current.Dictionaries;
            Device.BeginInvokeOnMainThread(async () => await NavigationHelper.OpenModal(new Tooltips.DescriptionTooltip(
                dictionariesProvider["averageCost.filters.qualityAndDiscountNetworksTooltipText"],
                dictionariesProvider["averageCost.filters.qualityAndDiscountNetworksTooltipTitle"],
                "CLOSE")));
        }

        private void List_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of ItemsSource changes the row count, so other property changes leave
            // the height as it is.
            if (e.PropertyName == nameof(ListView.ItemsSource))
            {
                ListView listView = (ListView)sender;
                UpdateListHeight(listView);
            }
        }

        #endregion

        #region methods

        void CreateRadioButton()
        {
            // The three filter options are added on the main thread in the order all, providers,
            // places, and that order is the order they appear in.
            Device.BeginInvokeOnMainThread(() =>
            {
                allRadioButton = new RadioButtonListItem(viewModel.AllProvidersAndPlacesFilter);
                providerRadioButton = new RadioButtonListItem(viewModel.ProvidersFilter);
                placeRadioButton = new RadioButtonListItem(viewModel.PlacesFilter);

                radio_buttons_block.Children.Add(allRadioButton);
                radio_buttons_block.Children.Add(providerRadioButton);
                radio_buttons_block.Children.Add(placeRadioButton);
                
            });

             
        }

        private void UpdateListHeight(ListView listView)
        {
            if (listView?.ItemsSource != null)
            {
                int footerHeight = 0;
                // This is a direct cast, so a footer of any type other than ExpandableListFooter
                // throws instead of being skipped.
                var footer = (ExpandableListFooter)listView.Footer;
                if (footer != null)
                {
                    // A negative footer Height means the footer has not been laid out yet, so one
                    // row height is used in its place.
                    footerHeight = footer.Height < 0 ? listView.RowHeight : (int)footer.Height;
                }

                // Row height times item count plus footer: 4 items at RowHeight 44 with a 44
                // footer gives 220. The height is set on the main thread, and ItemsSource is
                // enumerated there, not when this method is called.
                Device.BeginInvokeOnMainThread(async () => listView.HeightRequest = listView.ItemsSource.Count() * listView.RowHeight + footerHeight);
            }

        }

        #endregion

    }
}
