/*
 * Builds the treatment cost filter screen and hands user input to a view model that Autofac
 * resolves with the incoming filter request, response callback and address info. The page then
 * queues three radio button items for the filter choices. While the page is visible, it watches
 * three list views for ItemsSource changes and sizes each one to fit all its rows plus its footer.
 * Zip code, provider and tooltip events pass validation and lookups to the view model. Code-built
 * item templates look up colors in page resources first and then in app resources.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autofac;
using SELREBEX.Foundation.Member.DataContracts.Account;
using Member.NativeApp.Content;
using Member.NativeApp.Helpers;
using Member.NativeApp.Models;
using Member.NativeApp.ViewModels;
using PanCardView.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using VisualElement = Xamarin.Forms.VisualElement;
using Application = Xamarin.Forms.Application;
using XPage = Xamarin.Forms.Page;
using ListView = Xamarin.Forms.ListView;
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
        /// <summary>
        /// Set once in the constructor and also used as the BindingContext, so the bindings and
        /// every handler share this one instance.
        /// </summary>
        readonly ViewModels.TreatmentCost.TreatmentCostFiltersViewModel viewModel;

        /// <summary>
        /// Assigned inside the action that CreateRadioButton queues to the main thread, so these
        /// stay null until that action runs, which is after the constructor returns.
        /// </summary>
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
            // Autofac matches each NamedParameter to a constructor parameter by name, so these
            // strings must match the view model's parameter names. Navigation is passed so the
            // view model can use this page's navigation stack.
            BindingContext = viewModel = App.Container.Resolve<ViewModels.TreatmentCost.TreatmentCostFiltersViewModel>(
                new NamedParameter("navigation", Navigation),
                new NamedParameter("filtersRequest", filtersRequest),
                new NamedParameter("filtersResponse", filtersResponse),
                new NamedParameter("addressInfoResponseModel", addressInfoResponseModel));

            // Must come after viewModel is assigned, because the queued action reads the view
            // model's three filter objects.
            CreateRadioButton();

        }
        #endregion

        #region Overrides
        protected override void OnAppearing()
        {
            // Subscribing here and unsubscribing in OnDisappearing keeps one handler per list
            // across repeated appearances. The direct UpdateListHeight calls cover sources that
            // were already set, because PropertyChanged only reports later changes.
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

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Mirrors the subscriptions in OnAppearing so hidden pages do not resize lists.
            DomesticNetworkListView.PropertyChanged -= List_PropertyChanged;
            SpecilitiesListView.PropertyChanged -= List_PropertyChanged;
            PlaceByTypeListView.PropertyChanged -= List_PropertyChanged;
        }
        #endregion

        #region Events
        private async void Repeater_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps on items that are not MemberViewModel are ignored. The member is selected by
            // its MemeCk, with null as the second argument.
            var item = e.Item as MemberViewModel;
            if (item != null)
            {
                await viewModel.UpdateSelectedMember(item.MemeCk, null);
            }
        }

        private void ZipCodeEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Under five characters clears the counties, so a partial zip such as "1234" shows no
            // county choices until it is complete.
            if (viewModel.ZipCode.Length < 5)
            {
                viewModel.CountiesList = new List<string>();
            }
        }

        private async void ZipCodeEntry_Unfocused(object sender, FocusEventArgs e)
        {
            viewModel.ValidateZipCode();
            // The state lookup runs only when validation left no error, and IsBusy brackets the
            // awaited call.
            if (!viewModel.ZipCodeHasError)
            {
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
            // Tooltip title and body come from the content dictionaries by key. The modal is
            // opened on the main thread.
            Device.BeginInvokeOnMainThread(async () => await NavigationHelper.OpenModal(new Tooltips.DescriptionTooltip(
                dictionariesProvider["averageCost.filters.qualityAndDiscountNetworksTooltipText"],
                dictionariesProvider["averageCost.filters.qualityAndDiscountNetworksTooltipTitle"],
                "CLOSE")));
        }

        private void List_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ItemsSource changes trigger a resize. Other property changes on the list are
            // ignored.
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
            // Running on the main thread adds the items after construction. The Add order sets the
            // display order: all, then providers, then places.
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
                // The footer must be an ExpandableListFooter or null; a footer of another type
                // makes this cast throw.
                var footer = (ExpandableListFooter)listView.Footer;
                if (footer != null)
                {
                    // A negative Height means the footer has not been measured yet, so one row
                    // height is used instead.
                    footerHeight = footer.Height < 0 ? listView.RowHeight : (int)footer.Height;
                }

                // Height is item count times RowHeight plus the footer height. For example, 4
                // items at RowHeight 50 with an unmeasured footer give 4*50+50 = 250.
                Device.BeginInvokeOnMainThread(async () => listView.HeightRequest = listView.ItemsSource.Count() * listView.RowHeight + footerHeight);
            }

        }

        #endregion

        DataTemplate CreateSelectableNameTemplate ()
        {
            // Each cell is a Label bound to GetFName, wrapped in a Frame and a ContentView, with
            // triggers that recolor it when selected.
            return new DataTemplate (() => {
                var label = new Label {
                    Padding = new Thickness (8),
                    BackgroundColor = Color.Transparent,
                    TextColor = (Color)LookupResource ("DefaultTextColor")
                };
                label.SetBinding (Label.TextProperty, "GetFName");

                // Two DataTriggers on IsSelected, one for "True" and one for "False", each set
                // both the background and the text color, so neither state keeps the other's
                // colors.
                var selectedTrigger = new DataTrigger (typeof (Label)) {
                    Binding = new Binding ("IsSelected"),
                    Value = "True"
                };
                selectedTrigger.Setters.Add (new Setter { Property = VisualElement.BackgroundColorProperty, Value = LookupResource ("VioletLabelColor") });
                selectedTrigger.Setters.Add (new Setter { Property = Label.TextColorProperty, Value = Color.White });
                label.Triggers.Add (selectedTrigger);

                var unselectedTrigger = new DataTrigger (typeof (Label)) {
                    Binding = new Binding ("IsSelected"),
                    Value = "False"
                };
                unselectedTrigger.Setters.Add (new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
                unselectedTrigger.Setters.Add (new Setter { Property = Label.TextColorProperty, Value = LookupResource ("DefaultTextColor") });
                label.Triggers.Add (unselectedTrigger);

                // A one-unit padding with BorderColor draws a thin outline around the label, and
                // the bottom margin spaces the cells apart.
                var frame = new Frame {
                    Margin = new Thickness (0, 0, 0, 8),
                    Padding = new Thickness (1),
                    BackgroundColor = Color.Transparent,
                    BorderColor = (Color)LookupResource ("ProgressBarBackgroundColor"),
                    Content = label
                };

                return new ViewCell {
                    View = new ContentView { Content = frame }
                };
            });
        }

        DataTemplate CreateCheckBoxLabelItemTemplate ()
        {
            // Each item gets a new CheckBoxLabelItemView; its bindings come from that view's own
            // code.
            return new DataTemplate (() => new CheckBoxLabelItemView ());
        }

        object LookupResource (string key)
        {
            // Page resources take precedence over application resources for the same key. The
            // templates cast some results to Color, so those keys must hold Color values.
            if (Resources != null && Resources.TryGetValue (key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
