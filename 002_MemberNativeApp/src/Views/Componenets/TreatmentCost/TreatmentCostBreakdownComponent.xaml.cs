/*
 * Code-behind for a view that exposes one bindable string, IsNotDomesticNetwork, to its XAML and
 * to parent bindings.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.TreatmentCost
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class TreatmentCostBreakdownComponent : ContentView
  {
    /// <summary>
    /// Defaults to null and binds two-way, so values set here flow back to the bound source.
    /// </summary>
    public static readonly BindableProperty IsNotDomesticNetworkProperty =
      BindableProperty.Create("IsNotDomesticNetwork", typeof(string), typeof(TreatmentCostBreakdownComponent), null, BindingMode.TwoWay);

    public TreatmentCostBreakdownComponent()
    {
      InitializeComponent();
    }

    public string IsNotDomesticNetwork
    {
      get => (string)GetValue(IsNotDomesticNetworkProperty);
      set
      {
        // The ordinal comparison skips unchanged values, so setting "true" over "true" raises no
        // notification.
        if (!string.Equals(IsNotDomesticNetwork, value, StringComparison.Ordinal))
        {
          SetValue(IsNotDomesticNetworkProperty, value);
          OnPropertyChanged();
        }
      }
    }
  }
}
