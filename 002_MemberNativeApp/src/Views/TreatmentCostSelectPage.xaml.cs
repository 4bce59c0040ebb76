/*
 * A Xamarin.Forms page that resolves its view model from the Autofac container, binds to it, and
 * relays the view model's treatment-list change notifications. On each change it copies the view
 * model's IsVisible into HasValidResults and then raises its own TreatmentsListChanged so a host
 * can react. CategoryFilter and ResetValues pass through to the view model, and the filter setter
 * also replaces the page title.
 */
using System;
using Autofac;
using Member.NativeApp.Content;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels.TreatmentCost;
using Member.NativeApp.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using iOS = Xamarin.Forms.PlatformConfiguration.iOS;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreatmentCostSelectPage : MemberBasePage
    {
        /// <summary>
        /// Backing field that mirrors viewModel.IsVisible as of the last list-change notification;
        /// false until one arrives.
        /// </summary>
        private bool hasValidResults;
        private readonly TreatmentCostSelectViewModel viewModel;

        public TreatmentCostSelectPage()
        {
            InitializeComponent();

            On<iOS>().SetUseSafeArea(true);
            AnalyticProvider.Current.LogScreenView("TreatmentCostSummaryResult");

            Title = ContentProvider.Current.Dictionaries["medicalCostEstimate.page.title"];
            // The members below guard against a null view model, returning an empty filter or
            // doing nothing.
            BindingContext = viewModel = App.Container.Resolve<TreatmentCostSelectViewModel>();

            if (viewModel != null)
            {
                viewModel.TreatmentsListChanged += this.OnTreatmentsListChanged;
            }
        }

        public string CategoryFilter
        {
            get
            {
                return viewModel != null ? viewModel.CategoryFilter : string.Empty;
            }
            set
            {
                // Ordinal comparison with the current filter skips redundant updates; setting "X"
                // twice changes the title and notifies only once.
                if (string.Equals(this.CategoryFilter, value, StringComparison.Ordinal))
                {
                    return;
                }

                // The chosen filter overwrites the localized title set in the constructor.
                this.Title = value;

                if (viewModel != null)
                {
                    viewModel.CategoryFilter = value;
                }

                OnPropertyChanged();
            }
        }

        public bool HasValidResults
        {
            get => hasValidResults;
            set
            {
                if (hasValidResults == value)
                {
                    return;
                }

                hasValidResults = value;
                OnPropertyChanged();
            }
        }

        public event EventHandler TreatmentsListChanged;

        public void ResetValues()
        {
            if (viewModel != null)
            {
                viewModel.ResetValues();
            }
        }

        public void OnTreatmentsListChanged(object sender, EventArgs e)
        {
            if (viewModel != null)
            {
                HasValidResults = viewModel.IsVisible;
                // Raised after HasValidResults is updated, so handlers read the new value; the
                // sender is the page, not the view model.
                TreatmentsListChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void PickerFocus(object sender, EventArgs args)
        {
            // Exceptions from focusing the picker go to ErrorHandlerService instead of propagating
            // out of the event handler.
            try
            {
                this.CustomerPicker.Focus();
            }
            catch (Exception exc)
            {
                ErrorHandlerService.ShowExceptionStackTrace(exc);
            }
        }
    }
}
