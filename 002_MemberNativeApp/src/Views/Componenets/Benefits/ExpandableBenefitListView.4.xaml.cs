using System.Collections.Generic;
using Member.NativeApp.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Benefits
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpandableBenefitListView : ContentView
    {
        public ExpandableBenefitListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds one row in code. Every binding is relative to the cell's BindingContext, which
        /// must expose Expand, Model.Label, IsBusy, IsExpanded and Details.PlacesOfServices.
        /// </summary>
        private ViewCell CreateBenefitCell()
        {
            var cell = new ViewCell();

            var container = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Spacing = 0
            };

            var separator = new Separator { Margin = new Thickness(0) };
            container.Children.Add(separator);

            var content = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(20, 10, 20, 0),
                Spacing = 0
            };

            // The tap is attached to content, not container, so the separator is not tappable. The
            // expanded details sit inside content, so tapping them also fires Expand.
            var expandTap = new TapGestureRecognizer();
            expandTap.SetBinding(TapGestureRecognizer.CommandProperty, "Expand");
            content.GestureRecognizers.Add(expandTap);

            var header = new Grid { Margin = new Thickness(0, 0, 0, 5) };

            // Label, spinner and arrow share the grid's single cell. The 17 right margin keeps
            // long text, truncated at the tail, from running under the arrow.
            var label = new Label
            {
                Margin = new Thickness(0, 0, 17, 0),
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            label.SetBinding(Label.TextProperty, "Model.Label");
            header.Children.Add(label);

            var busyIndicator = new ActivityIndicator
            {
                Margin = new Thickness(20, 0, 6, 0),
                HeightRequest = 15,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 15
            };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            // IsRunning and IsVisible both follow IsBusy, so a hidden spinner does not keep
            // animating.
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            header.Children.Add(busyIndicator);

            var arrow = new Image
            {
                Margin = new Thickness(0, 0, 6, 0),
                HeightRequest = 7,
                HorizontalOptions = LayoutOptions.End,
                Source = "arrowExpand",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 13
            };
            // The arrow is shown only when IsBusy is false, so exactly one of spinner and arrow
            // occupies the right edge.
            arrow.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsBusy", converter: (IValueConverter)GetStaticResource("NegateBooleanConverter")));

            // While IsExpanded is true the arrow shows arrowHide. When it turns false the
            // trigger's setter is undone and the source returns to arrowExpand.
            var expandedTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsExpanded"),
                Value = "True"
            };
            expandedTrigger.Setters.Add(new Setter
            {
                Property = Image.SourceProperty,
                Value = ImageSource.FromFile("arrowHide")
            });
            arrow.Triggers.Add(expandedTrigger);
            header.Children.Add(arrow);

            content.Children.Add(header);

            var details = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(20),
                BackgroundColor = (Color)GetStaticResource("BasicBackgroundColor"),
                Spacing = 0
            };
            // Places of service are laid out only while the row is expanded.
            details.SetBinding(VisualElement.IsVisibleProperty, "IsExpanded");

            var placesOfServices = new Repeater
            {
                Margin = new Thickness(0),
                BackgroundColor = (Color)GetStaticResource("BasicBackgroundColor")
            };
            placesOfServices.SetBinding(Repeater.ItemsSourceProperty, "Details.PlacesOfServices");
            placesOfServices.SetValue(Repeater.WithSeparatorProperty, true);
            placesOfServices.SetValue(Repeater.ItemTemplateProperty, new DataTemplate(LoadPlaceOfServiceTemplate));
            details.Children.Add(placesOfServices);

            content.Children.Add(details);
            container.Children.Add(content);

            cell.View = container;
            return cell;
        }

        /// <summary>
        /// Looks in this view's resources first, then the application's. It throws instead of
        /// returning null, so a missing key fails here rather than at the cast.
        /// </summary>
        private object GetStaticResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }

            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
