/*
 * A Xamarin.Forms view that uses itself as its binding context, exposing a replaceable collection
 * of treatment results and the pagination element from its XAML.
 */
using System.Collections.ObjectModel;
using Member.NativeApp.ViewModels.TreatmentCost;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.TreatmentCost
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreatmentCostResultsList : ContentView
    {
        private ObservableCollection<TreatmentEntityViewModel> _results = new ObservableCollection<TreatmentEntityViewModel>();

        /// <summary>
        /// Gives outside code access to the PaginationControl element declared in the XAML.
        /// </summary>
        public Common.PaginationComponent PageControl => PaginationControl;

        public ObservableCollection<TreatmentEntityViewModel> Results
        {
            get => _results;
            set
            {
                // Assigning the same collection instance skips notification, so bindings re-read
                // Results only when it is replaced.
                if (Equals(_results, value))
                {
                    return;
                }

                _results = value;
                OnPropertyChanged(nameof(Results));
            }
        }

        public TreatmentCostResultsList()
        {
            InitializeComponent();
            // Lets the XAML bindings resolve against this view's own members, such as Results.
            BindingContext = this;
        } 
    }
}
