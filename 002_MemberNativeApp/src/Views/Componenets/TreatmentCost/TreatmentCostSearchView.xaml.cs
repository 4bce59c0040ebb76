/*
 * Hosts the treatment cost search inside a Xamarin.Forms ContentView. The view model is resolved
 * from the app's Autofac container and becomes the binding context. The CategoryFilter bindable
 * property is copied into that view model whenever it changes, whether through a binding or a
 * direct set. An event handler focuses the customer picker and reports any error instead of
 * throwing.
 */
using System;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Member.NativeApp.ViewModels.TreatmentCost;
using Member.NativeApp.Services;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using PickerIOS = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker;

namespace Member.NativeApp.Views.Componenets.TreatmentCost
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreatmentCostSearchView : ContentView
    {
        private readonly TreatmentCostSearchViewModel viewModel;

        public static readonly BindableProperty CategoryFilterProperty = BindableProperty.Create(nameof(CategoryFilter), typeof(string), typeof(TreatmentCostSearchViewModel), defaultValue: string.Empty, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnCategoryFilterChanged);

        /// <summary>
        /// Runs whenever the bindable property value changes, including changes made through
        /// bindings that skip the CLR setter.
        /// </summary>
        private static void OnCategoryFilterChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as TreatmentCostSearchView;
            // A value applied before the constructor assigns viewModel is not forwarded here; the
            // constructor copies a non-empty value afterwards.
            if (view != null && view.viewModel != null)
            {
                view.viewModel.CategoryFilter = (string)newValue;
            }
        }

        public string CategoryFilter
        {
            get
            {
                return (string)GetValue(CategoryFilterProperty);
            }
            set
            {
                // An unchanged value (ordinal match) returns early, so no SetValue and no
                // PropertyChanged is raised.
                if (string.Equals(CategoryFilter, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetValue(CategoryFilterProperty, value);
                if (viewModel != null)
                {
                    viewModel.CategoryFilter = value;
                }

                OnPropertyChanged();
            }
        }

        public TreatmentCostSearchView()
        {
            InitializeComponent();

            // The view model is assigned before the filter check below, so a filter already held
            // by the property can be passed on.
            BindingContext = viewModel = App.Container.Resolve<TreatmentCostSearchViewModel>();
            if (CategoryFilter != null && CategoryFilter != string.Empty)
            {
                viewModel.CategoryFilter = CategoryFilter;
            }
        }

        private void PickerFocus(object sender, EventArgs args)
        {
            // Any exception from Focus is shown through ErrorHandlerService instead of escaping
            // the event handler.
            try
            {
                CustomerPicker.Focus();
            }
            catch (Exception exception)
            {
                ErrorHandlerService.ShowExceptionStackTrace(exception);
            }
        }
    }
}
