using Member.NativeApp.Services;
using Member.NativeApp.ViewModels;
using Member.NativeApp.Views.Componenets.Common;
using Member.NativeApp.Views.Controls;
using Member.NativeApp.Views.Interface;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Benefits {
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class ExpandableBenefitListView : ContentView {

        /// <summary>
        /// Defaults to false, so the list treats in-network benefits as not applying until a
        /// binding or setter sets InNetwork to true.
        /// </summary>
        public static readonly BindableProperty InNetworkProperty = BindableProperty.Create(nameof(InNetwork), typeof(bool), typeof(ExpandableBenefitListView),false);
    }
}
