/*
 * Hosts the form for adding a gym reimbursement for a member, with iOS safe-area insets enabled.
 * The constructor binds a new AddGymViewModel and only then adds the alert trigger, because that
 * trigger uses the view model as its binding source. The entry handler accepts only non-zero
 * integers.
 */
using Member.NativeApp.ViewModels;
using Member.NativeApp.ViewModels.Fitness;
using Member.NativeApp.Views.Componenets.Claims.MedicalClaims;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Entry = Xamarin.Forms.Entry;

namespace Member.NativeApp.Views
{
    public partial class GymReimbursementAddPage : MemberBasePage
    {
        readonly AddGymViewModel viewModel;

        public GymReimbursementAddPage(MemberViewModel member)
        {
            InitializeComponent();
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            // The field must be set before InitializeAlertTriggers, which reads it.
            BindingContext = viewModel = new AddGymViewModel(member);
            InitializeAlertTriggers();
        }

        /// <summary>
        /// The error alert is shown only while the upload view model's ShowNoFileException is true;
        /// the binding path is built from nameof so it follows renames.
        /// </summary>
        void InitializeAlertTriggers()
            => GenericError.Triggers.Add(
                new DataTrigger(typeof(Controls.AlertMessage))
                {
                    Binding = new Binding(nameof(viewModel.UploadViewModel) + "." + nameof(viewModel.UploadViewModel.ShowNoFileException), BindingMode.Default, source: viewModel),
                    Value = true,
                    Setters = { new Setter { Property = IsVisibleProperty, Value = true } }
                });

        /// <summary>
        /// Traced: "0" clears the entry, "1a" restores the previous text, and "-3" is kept because
        /// int.TryParse accepts negative numbers.
        /// </summary>
        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // A null new value is stored as an empty string.
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                ((Entry)sender).Text = string.Empty;
                return;
            }

            var isNumber = int.TryParse(e.NewTextValue, out var triggerCountValue);
            if (!isNumber || triggerCountValue == 0)
            {
                // Zero parses, so it clears the entry instead of restoring the old text.
                if (isNumber)
                {
                    ((Entry)sender).Text = string.Empty;
                    return;
                }

                ((Entry)sender).Text = e.OldTextValue;
            }
        }

        public DataTemplate UploadImageItemTemplate
        {
            // Each read returns a new template.
            get { return new DataTemplate(() => new UploadImageItemView()); }
        }
    }
}
