/*
 * Builds in code a white card: a header strip, a localized title, a repeater of procedure items
 * bound to ProcedureList, and an add button bound to AddNewProcedureCommand. The button's click
 * also scrolls the view toward the repeater's bottom.
 */
using System;

using Member.NativeApp.Behaviors;
using Member.NativeApp.Converters;
using Member.NativeApp.Triggers;
using Member.NativeApp.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Claims.MedicalClaims.PageDataTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProceduresView : ContentView
    {
        public ProceduresView()
        {
            InitializeComponent();
        }
        void Button_Clicked(object sender, EventArgs e)
        {
            // Uses the repeater's height at click time; a height of 500 scrolls, animated, to y
            // 458.
            MainLayout.ScrollToAsync(0, Repeater.Height - 42, true);
        }

        ScrollView MainLayout;
        Repeater Repeater;

        /// <summary>
        /// Local resources are set before any lookup, so style and color keys fall through to the
        /// application.
        /// </summary>
        private void InitializeComponent()
        {
            var scrollView = new ScrollView();
            var repeater = new Repeater();
            var itemTemplate = new DataTemplate();
            var contentLayout = new StackLayout();
            var mainLayout = new StackLayout();
            var frame = new ExtendedFrame();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("MainLayout", scrollView);
            if (scrollView.StyleId == null)
            {
                scrollView.StyleId = "MainLayout";
            }
            nameScope.RegisterName("Repeater", repeater);
            if (repeater.StyleId == null)
            {
                repeater.StyleId = "Repeater";
            }
            MainLayout = scrollView;
            Repeater = repeater;

            Resources = new ResourceDictionary
            {
                { "CurrencyBehavior", new CurrencyBehavior() },
                { "MaxLengthCounterConverter", new MaxLengthCounterConverter() },
                { "MaxLengthReachedConverter", new MaxLengthReachedConverter() },
                { "CurrencyTriggerAction", new CurrencyTriggerAction() }
            };

            frame.BackgroundColor = Color.White;
            mainLayout.BackgroundColor = Color.White;
            mainLayout.Orientation = StackOrientation.Vertical;

            var headerLine = new BoxView
            {
                BackgroundColor = (Color)FindResource("SectionHeaderColor"),
                HeightRequest = 4
            };
            mainLayout.Children.Add(headerLine);

            contentLayout.Padding = new Thickness(24, 32, 24, 32);
            contentLayout.Spacing = 0;

            var titleLabel = new Label
            {
                Style = (Style)FindResource("HeaderCarouselLabel"),
                VerticalOptions = LayoutOptions.Center
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding(".",
                converter: (IValueConverter)FindResource("DictionaryConverter"),
                converterParameter: "claims.medicalClaimsForm.proceduresTab.title"));
            contentLayout.Children.Add(titleLabel);

            var separator = new Separator
            {
                Margin = new Thickness(0, 10, 0, 0)
            };
            contentLayout.Children.Add(separator);

            repeater.SetBinding(Repeater.ItemsSourceProperty, new Binding("ProcedureList"));
            repeater.SetValue(Repeater.WithSeparatorProperty, true);
            ((IDataTemplate)itemTemplate).LoadTemplate = new ProcedureTemplateLoader
            {
                parentValues = new object[] { itemTemplate, repeater, contentLayout, scrollView, mainLayout, frame, this },
                root = this
            }.LoadDataTemplate;
            repeater.SetValue(Repeater.ItemTemplateProperty, itemTemplate);
            contentLayout.Children.Add(repeater);

            var addButton = new Button
            {
                Margin = new Thickness(20, 0, 20, 20),
                BackgroundColor = Color.Transparent,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = (Style)FindResource("SemiBoldLabel"),
                TextColor = (Color)FindResource("ButtonTextColor"),
                TextTransform = TextTransform.None
            };
            addButton.Clicked += Button_Clicked;
            addButton.SetBinding(Button.CommandProperty, new Binding("AddNewProcedureCommand"));
            addButton.SetBinding(Button.TextProperty, new Binding(".",
                converter: (IValueConverter)FindResource("DictionaryConverter"),
                converterParameter: "claims.medicalClaimsForm.proceduresTab.addProcedureButton"));
            contentLayout.Children.Add(addButton);

            scrollView.Content = contentLayout;
            mainLayout.Children.Add(scrollView);
            frame.Content = mainLayout;
            Content = frame;
        }

        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            // Falls back to the application dictionary and its merged dictionaries; null when the key is
            // missing there too or no application runs.
            return Application.Current != null && Application.Current.Resources.TryGetValue(key, out value) ? value : null;
        }
    }
}
