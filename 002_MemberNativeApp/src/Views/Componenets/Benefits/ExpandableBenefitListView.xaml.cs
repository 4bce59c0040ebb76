/*
 * Builds, in code, a list of benefits whose rows expand to show each place of service with what
 * the member pays. InitializeComponent fills the view's own Resources with converters and styles,
 * then binds a Repeater to the BindingContext itself, so that context must be the benefit
 * collection. Each benefit item gets a cell from CreateBenefitCell, whose details panel nests a
 * second Repeater of place-of-service cells from LoadPlaceOfServiceTemplate. Tapping an
 * explanation link opens a modal tooltip whose text is read from the content dictionaries, and
 * InNetwork picks which tooltip set a newly built cell wires up.
 */
using System;
using System.Collections.Generic;
using Member.NativeApp.Behaviors;
using Member.NativeApp.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Member.NativeApp.Helpers;
using Member.NativeApp.Models;
using Member.NativeApp.Content;
using Member.NativeApp.ViewModels;
using Member.NativeApp.Views.Controls;
using Member.NativeApp.Views.Tooltips;

namespace Member.NativeApp.Views.Componenets.Benefits
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpandableBenefitListView : ContentView
    {
        /// <summary>
        /// Prefix shared by every tooltip key; e.g. "allowedAmountTooltipTitle" is looked up as
        /// "benefits.expandableBenefitsListView.popups.allowedAmountTooltipTitle".
        /// </summary>
        private const string TooltipsRoot = "benefits.expandableBenefitsListView.popups.";
        /// <summary>
        /// Taken from ContentProvider.Current when the view is created, before the constructor body
        /// runs; the tooltip handlers read titles and descriptions from it on each tap.
        /// </summary>
        private readonly DictionaryProvider dictionariesProvider = ContentProvider.Current.Dictionaries;

        /// <summary>
        /// Backing store for InNetwork; it starts false, so the parameterless constructor's
        /// assignment of false raises no change notification.
        /// </summary>
        bool inNetwork;

        public static bool IsCopayNew { get; set; }

        public ExpandableBenefitListView() : this(inNetwork: false)
        {
        }

        public ExpandableBenefitListView(bool inNetwork)
        {
            InitializeComponent();
            // Set after InitializeComponent; place-of-service cells read InNetwork only when they
            // are built, so the value in effect at that moment decides their tooltip handlers.
            InNetwork = inNetwork;
        }

        public bool InNetwork
        {
            get => this.inNetwork;
            set
            {
                // Equal values return early so PropertyChanged fires only on a real change.
                if (this.inNetwork == value)
                {
                    return;
                }

                this.inNetwork = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each tooltip handler builds a new DescriptionTooltip from a description key and a title
        /// key and opens it as a modal; the handlers differ only in the keys they read. As async
        /// void event handlers, they cannot be awaited by the gesture that raises them.
        /// </summary>
        async void ValueAmountInNetworkLabel_Tapped(object sender, EventArgs e)
        {
            await NavigationHelper.OpenModal(
                new DescriptionTooltip(dictionariesProvider[TooltipsRoot + "valueOfAllowedAmountInNetworkTooltipDescription"], null, "CLOSE")
                {
                    Title = dictionariesProvider[TooltipsRoot + "valueOfAllowedAmountInNetworkTooltipTitle"]
                }
            );
        }

        async void PercentAmountInNetworkLabel_Tapped(object sender, EventArgs e)
        {
            await NavigationHelper.OpenModal(
                new DescriptionTooltip(dictionariesProvider[TooltipsRoot + "percentOfAllowedAmountInNetworkTooltipDescription"], null, "CLOSE")
                {
                    Title = dictionariesProvider[TooltipsRoot + "percentOfAllowedAmountInNetworkTooltipTitle"]
                }
            );
        }

        async void ValueAmountOutOfNetworkLabel_Tapped(object sender, EventArgs e)
        {
            await NavigationHelper.OpenModal(
                new DescriptionTooltip(dictionariesProvider[TooltipsRoot + "valueOfAllowedAmountOutOfNetworkDescription"], null, "CLOSE")
                {
                    Title = dictionariesProvider[TooltipsRoot + "valueOfAllowedAmountOutOfNetworkTooltipTitle"]
                }
            );
        }

        async void PercentAllowedAmountOutOfNetworkLabel_Tapped(object sender, EventArgs e)
        {
            await NavigationHelper.OpenModal(
                new DescriptionTooltip(dictionariesProvider[TooltipsRoot + "percentOfAllowedAmountOutOfNetworkTooltipDescription"], null, "CLOSE")
                {
                    Title = dictionariesProvider[TooltipsRoot + "percentOfAllowedAmountOutOfNetworkTooltipTitle"]
                }
            );
        }

        /// <summary>
        /// Wired to the tooltip icon of every place-of-service cell, whatever InNetwork is.
        /// </summary>
        async void AllowedAmountTooltip_Tapped(object sender, EventArgs e)
        {
            await NavigationHelper.OpenModal(
                new DescriptionTooltip(dictionariesProvider[TooltipsRoot + "allowedAmountTooltipDescription"], null, "CLOSE")
                {
                    Title = dictionariesProvider[TooltipsRoot + "allowedAmountTooltipTitle"]
                }
            );
        }

        /// <summary>
        /// Both are assigned in InitializeComponent, and BenefitList becomes the view's whole
        /// Content.
        /// </summary>
        ExpandableBenefitListView View;
        Repeater BenefitList;

        public static readonly BindableProperty InNetworkProperty = BindableProperty.Create(nameof(InNetwork), typeof(bool), typeof(ExpandableBenefitListView),false);

        /// <summary>
        /// Resources is assigned before the Repeater gets its template because every template
        /// fetches converters and styles through GetStaticResource, which reads this dictionary
        /// first. SemiBoldLabel, LinkColor, SeparatorColor and BasicBackgroundColor are not added
        /// here, so they must exist in the application's resources; the LinkColor and
        /// SeparatorColor lookups use the indexer and throw if the key is absent.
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

        /// <summary>
        /// Builds one benefit row: a separator, then a tappable block with a header and a details
        /// panel shown while the item's IsExpanded is true. It binds to the item's Model.Label,
        /// IsBusy, IsExpanded, Expand and Details.PlacesOfServices.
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

            var expandTap = new TapGestureRecognizer();
            // A tap on the content block runs the item's Expand command.
            expandTap.SetBinding(TapGestureRecognizer.CommandProperty, "Expand");
            content.GestureRecognizers.Add(expandTap);

            // Label, spinner and arrow share the grid's single cell; the label truncates its tail
            // and keeps a right margin because the other two sit over its end.
            var header = new Grid { Margin = new Thickness(0, 0, 0, 5) };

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
            // The spinner runs and shows while IsBusy is true, and the arrow is shown exactly when
            // it is false, so only one of them occupies the end of the header.
            arrow.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsBusy", converter: (IValueConverter)GetStaticResource("NegateBooleanConverter")));

            // While IsExpanded matches "True" the arrow switches to arrowHide; once it no longer
            // matches, the setter is undone and Source returns to arrowExpand.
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
            details.SetBinding(VisualElement.IsVisibleProperty, "IsExpanded");

            var placesOfServices = new Repeater
            {
                Margin = new Thickness(0),
                BackgroundColor = (Color)GetStaticResource("BasicBackgroundColor")
            };
            // Nested list of the item's places of service, each built by
            // LoadPlaceOfServiceTemplate, with separators between entries.
            placesOfServices.SetBinding(Repeater.ItemsSourceProperty, "Details.PlacesOfServices");
            placesOfServices.SetValue(Repeater.WithSeparatorProperty, true);
            placesOfServices.SetValue(Repeater.ItemTemplateProperty, new DataTemplate(LoadPlaceOfServiceTemplate));
            details.Children.Add(placesOfServices);

            content.Children.Add(details);
            container.Children.Add(content);

            cell.View = container;
            return cell;
        }

        private object GetStaticResource(string key)
        {
            object value;
            // Lookup order is this view's dictionary, then the application's, so a key in both
            // resolves to the local one. A missing key throws instead of returning null, so a
            // template fails while it is being built rather than rendering with no style or
            // converter.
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

        /// <summary>
        /// Factory handed to the DataTemplate; the Repeater calls it to get a fresh cell for a
        /// benefit item.
        /// </summary>
        private object LoadBenefitTemplate()
        {
            return CreateBenefitCell();
        }

        /// <summary>
        /// One place of service of an expanded benefit: its name, what the member pays, the
        /// explanation links for a percentage or a fixed value, and its limits and notes.
        /// </summary>
        private object LoadPlaceOfServiceTemplate()
        {
            var layout = new StackLayout { Padding = new Thickness(0, 10, 0, 10), Spacing = 2 };

            var name = new Label { FontSize = 16, Style = (Style)GetStaticResource("SemiBoldLabel") };
            // The Id is turned into a display name by PlaceOfServicesConverter.
            name.SetBinding(Label.TextProperty, new Binding("Id", converter: (IValueConverter)GetStaticResource("PlaceOfServicesConverter")));
            layout.Children.Add(name);

            var value = new Label { FontSize = 24, HorizontalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center };
            value.SetBinding(Label.TextProperty, "Value");
            layout.Children.Add(value);

            // The delegate is chosen here, so a cell keeps the in-network or out-of-network
            // handlers it was built with even if InNetwork changes later. The allowed-amount link
            // carries the mark "%" and the copay link carries "$".
            layout.Children.Add(CreateDescriptionLink("of allowed amount", "%", InNetwork ? (EventHandler)PercentAmountInNetworkLabel_Tapped : PercentAllowedAmountOutOfNetworkLabel_Tapped));
            layout.Children.Add(CreateDescriptionLink("copay", "$", InNetwork ? (EventHandler)ValueAmountInNetworkLabel_Tapped : ValueAmountOutOfNetworkLabel_Tapped));

            var limitation = new Label { Style = (Style)GetStaticResource("SubscriptionStyle") };
            limitation.SetBinding(Label.TextProperty, new Binding("Limitations", converter: (IValueConverter)GetStaticResource("BenefitLimitationConverter")));
            // Visibility tests the raw Limitations value, while the text shown goes through
            // BenefitLimitationConverter.
            limitation.SetBinding(VisualElement.IsVisibleProperty, new Binding("Limitations", converter: (IValueConverter)GetStaticResource("HasValueConverter")));
            layout.Children.Add(limitation);

            var notes = new Label { Style = (Style)GetStaticResource("SubscriptionStyle") };
            notes.SetBinding(Label.TextProperty, new Binding("Notes", converter: (IValueConverter)GetStaticResource("BenefitNotesConverter")));
            // Unlike the limitation label, visibility follows the label's own converted Text, so
            // it depends on what BenefitNotesConverter produces rather than on the raw Notes.
            notes.SetBinding(VisualElement.IsVisibleProperty, new Binding("Text", source: notes, converter: (IValueConverter)GetStaticResource("HasValueConverter")));
            layout.Children.Add(notes);

            var allowedAmount = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center, Spacing = 5 };
            // This caption is fixed English text, unlike the tooltip texts, which come from the
            // dictionaries.
            allowedAmount.Children.Add(new Label { Text = "Allowed amount", FontSize = 12, VerticalOptions = LayoutOptions.Center });
            var tooltip = new TooltipIcon { VerticalOptions = LayoutOptions.Center };
            var tooltipTap = new TapGestureRecognizer();
            tooltipTap.Tapped += AllowedAmountTooltip_Tapped;
            tooltip.GestureRecognizers.Add(tooltipTap);
            allowedAmount.Children.Add(tooltip);
            layout.Children.Add(allowedAmount);

            return new ViewCell { View = layout };
        }

        /// <summary>
        /// A link shown only when the value holds the given mark, e.g. "%" for a coinsurance.
        /// </summary>
        private Label CreateDescriptionLink(string text, string mark, EventHandler tapped)
        {
            // The LabelWithDescription style starts the link hidden and gives it the link color.
            var link = new Label { Text = text, Style = (Style)GetStaticResource("LabelWithDescription") };
            // While ContainsValueConverter, given Value and the mark, returns true, the setter
            // shows the link; otherwise the trigger is inactive and the style's hidden state
            // applies again.
            var trigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("Value", converter: (IValueConverter)GetStaticResource("ContainsValueConverter"), converterParameter: mark),
                Value = true
            };
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            link.Triggers.Add(trigger);
            var tap = new TapGestureRecognizer();
            // The caller's handler is attached directly, so the caller decides which tooltip this
            // link opens.
            tap.Tapped += tapped;
            link.GestureRecognizers.Add(tap);
            return link;
        }
    }
}
