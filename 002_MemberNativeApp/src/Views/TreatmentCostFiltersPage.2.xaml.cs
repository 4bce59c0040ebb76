using Member.NativeApp.ViewModels;
using Member.NativeApp.Views.Componenets.MedicalCostEstimate;
using Xamarin.Forms;

namespace Member.NativeApp.Views
{
    public partial class TreatmentCostFiltersPage : MemberBasePage
    {
        DataTemplate CreateSelectableNameTemplate ()
        {
            return new DataTemplate (() => {
                var label = new Label {
                    Padding = new Thickness (8),
                    BackgroundColor = Color.Transparent,
                    TextColor = (Color)LookupResource ("DefaultTextColor")
                };
                label.SetBinding (Label.TextProperty, "GetFName");

                // The trigger Value is the string "True"; Xamarin.Forms converts it to the bound
                // property's type before comparing, so a bool IsSelected matches.
                var selectedTrigger = new DataTrigger (typeof (Label)) {
                    Binding = new Binding ("IsSelected"),
                    Value = "True"
                };
                selectedTrigger.Setters.Add (new Setter { Property = VisualElement.BackgroundColorProperty, Value = LookupResource ("VioletLabelColor") });
                selectedTrigger.Setters.Add (new Setter { Property = Label.TextColorProperty, Value = Color.White });
                label.Triggers.Add (selectedTrigger);

                // The unselected trigger sets colors explicitly so a recycled cell loses the
                // highlight when IsSelected turns false.
                var unselectedTrigger = new DataTrigger (typeof (Label)) {
                    Binding = new Binding ("IsSelected"),
                    Value = "False"
                };
                unselectedTrigger.Setters.Add (new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
                unselectedTrigger.Setters.Add (new Setter { Property = Label.TextColorProperty, Value = LookupResource ("DefaultTextColor") });
                label.Triggers.Add (unselectedTrigger);

                // Padding of 1 on a transparent frame leaves a one-unit border around the label
                // that keeps showing when the label is highlighted.
                var frame = new Frame {
                    Margin = new Thickness (0, 0, 0, 8),
                    Padding = new Thickness (1),
                    BackgroundColor = Color.Transparent,
                    BorderColor = (Color)LookupResource ("ProgressBarBackgroundColor"),
                    Content = label
                };

                // ContentView wraps the frame so the frame's bottom margin applies inside the
                // cell.
                return new ViewCell {
                    View = new ContentView { Content = frame }
                };
            });
        }

        DataTemplate CreateCheckBoxLabelItemTemplate ()
        {
            return new DataTemplate (() => new CheckBoxLabelItemView ());
        }

        /// <summary>
        /// Page resources take precedence over application resources. A key found in neither makes
        /// the application dictionary's indexer throw.
        /// </summary>
        object LookupResource (string key)
        {
            if (Resources != null && Resources.TryGetValue (key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
