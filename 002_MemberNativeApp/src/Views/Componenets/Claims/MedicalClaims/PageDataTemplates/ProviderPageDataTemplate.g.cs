namespace Member.NativeApp.Views.Componenets.Claims.MedicalClaims.PageDataTemplates {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProviderPageDataTemplate : DataTemplate {
        public ProviderPageDataTemplate() {
            InitializeComponent();
        }

        private void InitializeComponent() {
            ((Xamarin.Forms.Internals.IDataTemplate)this).LoadTemplate = LoadDataTemplate;
        }

        private object LoadDataTemplate() {
            var title = new Label {
                Text = "Searching . . .",
                FontSize = 14.5,
                TextColor = Color.FromRgb(44, 44, 44),
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Fill,
                FontAttributes = FontAttributes.Bold
            };

            var topDivider = new BoxView {
                BackgroundColor = Color.FromRgb(44, 44, 44),
                HeightRequest = 0.5,
                Margin = new Thickness(10, 0, 0, 0)
            };

            var name = new Label {
                FontSize = 12.5,
                TextColor = Color.FromRgb(44, 44, 44),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Fill
            };

            var nameGrid = new Grid();
            nameGrid.Children.Add(name, 0, 0);

            var bottomDivider = new BoxView {
                BackgroundColor = Color.FromRgb(44, 44, 44),
                HeightRequest = 0.5,
                Margin = new Thickness(10, 0, 0, 0)
            };

            var grid = new Grid {
                BackgroundColor = Color.White,
                RowSpacing = 3,
                Padding = 10,
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            grid.Children.Add(title, 0, 0);
            grid.Children.Add(topDivider, 0, 1);
            grid.Children.Add(nameGrid, 0, 2);
            grid.Children.Add(bottomDivider, 0, 3);

            return grid;
        }
    }
}
