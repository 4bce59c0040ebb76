using Member.NativeApp.Behaviors;
using Member.NativeApp.Converters;
using Member.NativeApp.ViewModels.Componenets.Benefits;
using Member.NativeApp.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Benefits {
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class ExpandableBenefitListView: ContentView {
        public ExpandableBenefitListView() {
            InitializeComponent();
        }

        /// <summary>
        /// Application.Current must already hold LinkColor and SeparatorColor, and Resources is set
        /// before the repeater so its template finds these keys.
        /// </summary>
        private void InitializeComponent() {
            View = this;

            var resources = new ResourceDictionary();
            resources.Add( "EventToCommandBehavior", new EventToCommandBehavior() );
            resources.Add( "BenefitNotesConverter", new BenefitNotesConverter() );
            resources.Add( "MultipleConverter", new MultipleConverter() );
            resources.Add( "NegateBooleanConverter", new NegateBooleanConverter() );
            resources.Add( "HasValueConverter", new HasValueConverter() );
            resources.Add( "LiablitiesConverter", new BenefitLiablitiesLabelConverter() );
            resources.Add( "BenefitLiablitiesCostShareConverter", new BenefitLiablitiesCostShareConverter() );
            resources.Add( "PlaceOfServicesConverter", new BenefitPlaceOfServicesLabelConverter() );
            resources.Add( "DictionaryConverter", new DictionaryConverter() );
            resources.Add( "ContainsValueConverter", new ContainsValueConverter() );
            resources.Add( "BenefitLimitationConverter", new BenefitLimitationConverter() );
            resources.Add( "StringToUpperConverter", new StringToUpperConverter() );

            var listViewStyle = new Style( typeof( ListView ) );
            listViewStyle.Setters.Add( new Setter { Property = ListView.SelectionModeProperty, Value = ListViewSelectionMode.None } );
            listViewStyle.Setters.Add( new Setter { Property = ListView.HorizontalScrollBarVisibilityProperty, Value = ScrollBarVisibility.Never } );
            listViewStyle.Setters.Add( new Setter { Property = ListView.VerticalScrollBarVisibilityProperty, Value = ScrollBarVisibility.Never } );
            listViewStyle.Setters.Add( new Setter { Property = ListView.HasUnevenRowsProperty, Value = true } );
            listViewStyle.Setters.Add( new Setter { Property = ListView.SeparatorVisibilityProperty, Value = SeparatorVisibility.None } );
            listViewStyle.Setters.Add( new Setter { Property = Xamarin.Forms.View.MarginProperty, Value = new Thickness( 0 ) } );
            resources.Add( listViewStyle );

            var labelWithDescriptionStyle = new Style( typeof( Label ) );
            labelWithDescriptionStyle.Setters.Add( new Setter { Property = Label.TextColorProperty, Value = Application.Current.Resources[ "LinkColor" ] } );
            labelWithDescriptionStyle.Setters.Add( new Setter { Property = Xamarin.Forms.View.HorizontalOptionsProperty, Value = LayoutOptions.Center } );
            labelWithDescriptionStyle.Setters.Add( new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center } );
            labelWithDescriptionStyle.Setters.Add( new Setter { Property = VisualElement.IsVisibleProperty, Value = false } );
            labelWithDescriptionStyle.Setters.Add( new Setter { Property = Xamarin.Forms.View.MarginProperty, Value = new Thickness( 0, 5, 0, 5 ) } );
            resources.Add( "LabelWithDescription", labelWithDescriptionStyle );

            string subscriptionFontFamily = null;
            if( Device.RuntimePlatform == Device.Android ) {
                subscriptionFontFamily = "SourceSansPro-Regular.ttf#SourceSansPro-Regular";
            } else if( Device.RuntimePlatform == Device.iOS ) {
                subscriptionFontFamily = "SourceSansPro-Regular";
            }

            var subscriptionStyle = new Style( typeof( Label ) );
            subscriptionStyle.Setters.Add( new Setter { Property = Label.FontSizeProperty, Value = 12d } );
            subscriptionStyle.Setters.Add( new Setter { Property = Xamarin.Forms.View.HorizontalOptionsProperty, Value = LayoutOptions.Center } );
            subscriptionStyle.Setters.Add( new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center } );
            subscriptionStyle.Setters.Add( new Setter { Property = Label.FontFamilyProperty, Value = subscriptionFontFamily } );
            resources.Add( "SubscriptionStyle", subscriptionStyle );

            var expandedSeparatorStyle = new Style( typeof( Separator ) );
            expandedSeparatorStyle.Setters.Add( new Setter { Property = VisualElement.BackgroundColorProperty, Value = Application.Current.Resources[ "SeparatorColor" ] } );
            resources.Add( "ExpandedSeparator", expandedSeparatorStyle );

            Resources = resources;

            BenefitList = new Repeater();
            BenefitList.Margin = new Thickness( 0 );
            BenefitList.SetBinding( Repeater.ItemsSourceProperty, new Binding( "." ) );
            BenefitList.SetValue( Repeater.ItemTemplateProperty, new DataTemplate( LoadBenefitTemplate ) );

            Content = BenefitList;
        }
    }
}
