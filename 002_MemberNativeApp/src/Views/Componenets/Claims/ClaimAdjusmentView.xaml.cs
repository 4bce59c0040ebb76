/*
 * Builds a claim-adjustment card entirely in code. InitializeComponent registers converters and
 * styles on the view, then builds a frame whose grid shows an error message or the adjustment
 * details depending on DataIsUnavailable. Tapping the toggle flips IsExpandedInfo, which drives
 * data triggers on the sign and link text and the line-item Repeater's visibility.
 * CreateAdjustmentCell builds a ViewCell of label/value rows bound to the cell's item. Its styles
 * are resolved through FindResource, so the constructor must have run first. Tooltip icons open a
 * modal whose texts come from the content dictionary.
 */
using System;
using Member.NativeApp.Converters;
using Member.NativeApp.Helpers;
using Member.NativeApp.Views.Controls;
using Member.NativeApp.Views.Tooltips;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Claims
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimAdjusmentView : ContentView
    {
        /// <summary>
        /// Shown in place of a value when the bound value is null or the binding cannot resolve its
        /// path.
        /// </summary>
        private const string EmptyValue = "―";
        /// <summary>
        /// Standard currency format in the current culture, so 125.5 renders as "$125.50" under
        /// en-US.
        /// </summary>
        private const string CurrencyFormat = "{0:C}";

        public ClaimAdjusmentView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds five rows in order: ID, date adjusted, amount billed, allowed amount and your
        /// responsibility. There is a separator after each row except the last, and every value
        /// label sits in column 1.
        /// </summary>
        internal ViewCell CreateAdjustmentCell()
        {
            var stack = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 10)
            };

            var idRow = CreateInfoRow();
            idRow.Children.Add(CreateRowLabel("claims.claimDetailsPage.adjusmentSection.adjustedIDLabel"));
            idRow.Children.Add(CreateValueLabel(new Binding("ClaimId")));
            stack.Children.Add(idRow);
            stack.Children.Add(CreateSeparator());

            var dateRow = CreateInfoRow();
            dateRow.Children.Add(CreateRowLabel("claims.claimDetailsPage.adjusmentSection.dateAdjustedLabel"));
            dateRow.Children.Add(CreateValueLabel(new Binding("DateAdjustedFormated")
            {
                TargetNullValue = EmptyValue,
                FallbackValue = EmptyValue
            }));
            stack.Children.Add(dateRow);
            stack.Children.Add(CreateSeparator());

            var billedRow = CreateInfoRow();
            var billedHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            // The horizontal header, not the label, occupies column 0 of the row grid.
            Grid.SetColumn(billedHeader, 0);
            var billedLabel = CreateRowLabel("claims.claimDetailsPage.adjusmentSection.amountBilledLabel");
            // CreateRowLabel puts every label in column 0. Here the label lives inside the header
            // stack, so that setting is removed.
            billedLabel.ClearValue(Grid.ColumnProperty);
            billedHeader.Children.Add(billedLabel);
            billedHeader.Children.Add(CreateTooltipIcon(BilledAmountTooltip_Tapped));
            billedRow.Children.Add(billedHeader);
            billedRow.Children.Add(CreateValueLabel(CreateCurrencyBinding("AmountBilled")));
            stack.Children.Add(billedRow);
            stack.Children.Add(CreateSeparator());

            var allowedRow = CreateInfoRow();
            var allowedHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetColumn(allowedHeader, 0);
            var allowedLabel = CreateRowLabel("claims.claimDetailsPage.adjusmentSection.allowedAmountLabel");
            allowedLabel.ClearValue(Grid.ColumnProperty);
            allowedHeader.Children.Add(allowedLabel);
            allowedHeader.Children.Add(CreateTooltipIcon(AllowedAmountTooltip_Tapped));
            allowedRow.Children.Add(allowedHeader);
            allowedRow.Children.Add(CreateValueLabel(CreateCurrencyBinding("AllowedAmount")));
            stack.Children.Add(allowedRow);
            stack.Children.Add(CreateSeparator());

            var responsibilityRow = CreateInfoRow();
            var responsibilityHeader = new FlexLayout();
            Grid.SetColumn(responsibilityHeader, 0);
            var responsibilityLabel = CreateRowLabel("claims.claimDetailsPage.adjusmentSection.yourResponsibilityLabel");
            responsibilityLabel.ClearValue(Grid.ColumnProperty);
            // Only the responsibility label overrides the style's colour.
            responsibilityLabel.TextColor = Color.Black;
            responsibilityHeader.Children.Add(responsibilityLabel);
            responsibilityHeader.Children.Add(CreateTooltipIcon(YourResponsibilityTooltip_Tapped));
            responsibilityRow.Children.Add(responsibilityHeader);
            responsibilityRow.Children.Add(CreateValueLabel(CreateCurrencyBinding("YourResponsibility")));
            stack.Children.Add(responsibilityRow);

            return new ViewCell
            {
                View = stack
            };
        }

        private ClaimDetailsInfoRow CreateInfoRow()
        {
            var row = new ClaimDetailsInfoRow();
            // Binding to "." makes the row's context follow the cell's item.
            row.SetBinding(BindingContextProperty, new Binding("."));
            row.Style = FindResource<Style>("RowClaimInfoStyle");
            return row;
        }

        private Label CreateRowLabel(string dictionaryKey)
        {
            var label = new Label();
            Grid.SetColumn(label, 0);
            label.Style = FindResource<Style>("RowLabelStyle");
            // The label text is not a path value: the converter receives the whole context plus
            // the dictionary key and supplies the text.
            label.SetBinding(Label.TextProperty, new Binding(".",
                converter: FindResource<IValueConverter>("DictionaryConverter"),
                converterParameter: dictionaryKey));
            return label;
        }

        private static Label CreateValueLabel(BindingBase textBinding)
        {
            var label = new Label
            {
                FontSize = 16,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(label, 1);
            label.SetBinding(Label.TextProperty, textBinding);
            return label;
        }

        private static Binding CreateCurrencyBinding(string path)
        {
            // Both fallbacks are set, so a missing or null amount shows the dash rather than an
            // empty label.
            return new Binding(path, stringFormat: CurrencyFormat)
            {
                FallbackValue = EmptyValue,
                TargetNullValue = EmptyValue
            };
        }

        private Separator CreateSeparator()
        {
            return new Separator
            {
                Style = FindResource<Style>("RowSeparartorStyle")
            };
        }

        private TooltipIcon CreateTooltipIcon(EventHandler tapped)
        {
            var icon = new TooltipIcon
            {
                Style = FindResource<Style>("TooltipIcon")
            };
            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            icon.GestureRecognizers.Add(tap);
            return icon;
        }

        /// <summary>
        /// Searches this element and then each parent's Resources, nearest first, and finally the
        /// application's. For example, "RowLabelStyle" is found on this view's own Resources,
        /// filled in InitializeComponent. A missing key yields default(T), which leaves Style null.
        /// A value of another type makes the cast throw.
        /// </summary>
        private T FindResource<T>(string key)
        {
            Element element = this;
            while (element != null)
            {
                if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
                {
                    return (T)value;
                }
                element = element.Parent;
            }

            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            {
                return (T)appValue;
            }

            return default(T);
        }

        ClaimAdjusmentView View;
        StackLayout Container;
        Image ExpandButtonForeground;
        /// <summary>
        /// Starts false, so the line items start hidden and the toggle shows "+" with the view-more
        /// text.
        /// </summary>
        bool isExpandedInfo;

        /// <summary>
        /// Whether the adjustment line items are shown; the toggle's sign and text follow it.
        /// </summary>
        public bool IsExpandedInfo
        {
            get => isExpandedInfo;
            set
            {
                // Returns early when the value is unchanged, so no PropertyChanged is raised and
                // the triggers do not re-run.
                if (isExpandedInfo == value)
                    return;
                isExpandedInfo = value;
                // The caller name supplies "IsExpandedInfo", which is the path the triggers and
                // the Repeater bind to with this view as the source.
                OnPropertyChanged();
            }
        }

        void ExpandView_Clicked(object sender, EventArgs e)
        {
            IsExpandedInfo = !IsExpandedInfo;
        }

        async void BilledAmountTooltip_Tapped(object sender, EventArgs e)
        {
            await OpenTooltip("amountBilled");
        }

        async void AllowedAmountTooltip_Tapped(object sender, EventArgs e)
        {
            await OpenTooltip("allowedAmount");
        }

        async void YourResponsibilityTooltip_Tapped(object sender, EventArgs e)
        {
            await OpenTooltip("yourResponsibility");
        }

        /// <summary>
        /// The texts come from the dictionary, e.g. "amountBilled" reads
        /// "claims.claimDetailsPage.adjusmentSection.tooltips.amountBilledTitle" and "...Description".
        /// </summary>
        private static System.Threading.Tasks.Task OpenTooltip(string name)
        {
            var dictionary = Member.NativeApp.Content.ContentProvider.Current.Dictionaries;
            var key = "claims.claimDetailsPage.adjusmentSection.tooltips." + name;
            // The returned task completes when NavigationHelper's modal call does, and each tap
            // handler awaits it.
            return NavigationHelper.OpenModal(new DescriptionTooltip(dictionary[key + "Description"], dictionary[key + "Title"], "CLOSE"));
        }

        /// <summary>
        /// Must run before any FindResource call, because it adds the converters and the style
        /// dictionary to this view's Resources. Both layouts occupy row 0, column 1 and toggle on
        /// DataIsUnavailable, one directly and one negated, so exactly one shows. The sign's
        /// constraints centre it on the 17-pixel ellipse. "+" sits at x = 8.5 - 4.5 = 4, and the
        /// expanded "-" moves to x = 5.5 and y = -3.5.
        /// </summary>
        private void InitializeComponent()
        {
            var dictionaryConverter = new DictionaryConverter();
            var stringToUpperConverter = new StringToUpperConverter();
            var negateBooleanConverter = new NegateBooleanConverter();

            var styles = new ResourceDictionary
            {
                new Style(typeof(Label))
                {
                    Setters =
                    {
                        new Setter { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.Center },
                        new Setter { Property = Label.HorizontalOptionsProperty, Value = LayoutOptions.Start }
                    }
                },
                new Style(typeof(StackLayout))
                {
                    Setters =
                    {
                        new Setter { Property = StackLayout.SpacingProperty, Value = 0d },
                        new Setter { Property = StackLayout.PaddingProperty, Value = new Thickness(0) },
                        new Setter { Property = StackLayout.MarginProperty, Value = new Thickness(0) }
                    }
                },
                {
                    "RowLabelStyle",
                    new Style(typeof(Label))
                    {
                        Setters =
                        {
                            new Setter { Property = Label.FontSizeProperty, Value = 16d },
                            new Setter { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.Center },
                            new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                            new Setter
                            {
                                Property = Label.FontFamilyProperty,
                                Value = (string)new OnPlatform<string>
                                {
                                    Android = "SourceSansPro-SemiBold.ttf#SourceSansPro-SemiBold",
                                    iOS = "SourceSansPro-SemiBold"
                                }
                            },
                            new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.TailTruncation }
                        }
                    }
                },
                {
                    "RowSeparartorStyle",
                    new Style(typeof(Separator))
                    {
                        Setters =
                        {
                            new Setter { Property = Xamarin.Forms.View.MarginProperty, Value = new Thickness(9, 14, 9, 14) }
                        }
                    }
                },
                {
                    "RowClaimInfoStyle",
                    new Style(typeof(ClaimDetailsInfoRow))
                    {
                        Setters =
                        {
                            new Setter { Property = Xamarin.Forms.View.MarginProperty, Value = new Thickness(9, 0, 9, 0) }
                        }
                    }
                },
                {
                    "TooltipIcon",
                    new Style(typeof(TooltipIcon))
                    {
                        Setters =
                        {
                            new Setter { Property = Xamarin.Forms.View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                            new Setter { Property = Xamarin.Forms.View.MarginProperty, Value = new Thickness(5, 3, 8, 0) }
                        }
                    }
                }
            };

            if (StyleId == null)
            {
                StyleId = "View";
            }
            View = this;

            Resources.Add("DictionaryConverter", dictionaryConverter);
            Resources.Add("StringToUpper", stringToUpperConverter);
            Resources.Add("NegateBoolean", negateBooleanConverter);
            Resources.Add(styles);

            var frame = new ExtendedFrame();
            var section = new SectionTemplate(false, 11);
            ((RowDefinitionCollection)section.GetValue(Grid.RowDefinitionsProperty)).Add(new RowDefinition());

            // Shown when the data is unavailable
            var unavailableLayout = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 10)
            };
            Grid.SetRow(unavailableLayout, 0);
            Grid.SetColumn(unavailableLayout, 1);
            unavailableLayout.SetBinding(IsVisibleProperty, new Binding("DataIsUnavailable"));

            var messageLayout = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 10),
                Padding = new Thickness(0, 15, 0, 18),
                BackgroundColor = GetApplicationResource<Color>("BasicBackgroundColor")
            };

            var messageLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            messageLabel.SetBinding(Label.TextProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "global.errorHandling.unexpectedErrorDescription"));

            messageLayout.Children.Add(messageLabel);
            unavailableLayout.Children.Add(messageLayout);
            section.Children.Add(unavailableLayout);

            // Adjustment details
            var detailsLayout = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 10)
            };
            Grid.SetRow(detailsLayout, 0);
            Grid.SetColumn(detailsLayout, 1);
            detailsLayout.SetBinding(IsVisibleProperty, new Binding("DataIsUnavailable", converter: negateBooleanConverter));

            var titleLabel = new Label
            {
                Margin = new Thickness(10),
                FontSize = 16,
                Style = GetApplicationResource<Style>("SemiBoldLabel"),
                TextColor = GetApplicationResource<Color>("VioletLabelColor")
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "claims.claimDetailsPage.adjusmentSection.title"));
            detailsLayout.Children.Add(titleLabel);

            var subtitleLabel = new Label
            {
                Margin = new Thickness(10, 6, 10, 10),
                FontSize = 16
            };
            subtitleLabel.SetBinding(Label.TextProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "claims.claimDetailsPage.adjusmentSection.subtitle"));
            detailsLayout.Children.Add(subtitleLabel);

            // Expand / collapse toggle
            var container = new StackLayout
            {
                Margin = new Thickness(9, 0, 9, 10),
                Orientation = StackOrientation.Horizontal,
                Spacing = 5
            };
            if (container.StyleId == null)
            {
                container.StyleId = "Container";
            }
            Container = container;
            container.SetBinding(BindingContextProperty, new Binding("Model"));

            var expandTap = new TapGestureRecognizer();
            expandTap.Tapped += ExpandView_Clicked;
            container.GestureRecognizers.Add(expandTap);

            var expandButton = new RelativeLayout
            {
                HeightRequest = 18,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 18
            };

            var expandButtonForeground = new Image
            {
                HeightRequest = 17,
                Source = "blueEllipse",
                WidthRequest = 17
            };
            if (expandButtonForeground.StyleId == null)
            {
                expandButtonForeground.StyleId = "ExpandButtonForeground";
            }
            ExpandButtonForeground = expandButtonForeground;
            ((System.Collections.Generic.ICollection<Xamarin.Forms.View>)expandButton.Children).Add(expandButtonForeground);

            var expandSign = new Label
            {
                FontSize = 16,
                Text = "+",
                TextColor = Color.White,
                FontFamily = new OnPlatform<string>
                {
                    Android = "SourceSansPro-Bold.ttf#SourceSansPro-Bold",
                    iOS = "SourceSansPro-Bold"
                }
            };
            RelativeLayout.SetXConstraint(expandSign, Constraint.RelativeToView(expandButtonForeground, (parent, view) => view.Width * 0.5 - 4.5));
            RelativeLayout.SetYConstraint(expandSign, Constraint.RelativeToView(expandButtonForeground, (parent, view) => view.Height * 0.5 - 11));

            expandSign.Triggers.Add(new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsExpandedInfo", source: this),
                Value = "True",
                Setters =
                {
                    new Setter { Property = Label.TextProperty, Value = "-" },
                    new Setter
                    {
                        Property = RelativeLayout.XConstraintProperty,
                        Value = Constraint.RelativeToView(expandButtonForeground, (parent, view) => view.Width * 0.5 - 3)
                    },
                    new Setter
                    {
                        Property = RelativeLayout.YConstraintProperty,
                        Value = Constraint.RelativeToView(expandButtonForeground, (parent, view) => view.Height * 0.5 - 12)
                    }
                }
            });

            ((System.Collections.Generic.ICollection<Xamarin.Forms.View>)expandButton.Children).Add(expandSign);
            container.Children.Add(expandButton);

            var viewMoreLabel = new Label
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Start,
                Style = GetApplicationResource<Style>("SemiBoldLabel"),
                TextColor = GetApplicationResource<Color>("LinkColor")
            };
            viewMoreLabel.SetBinding(Label.TextProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "claims.claimDetailsPage.viewMoreButtonText"));

            viewMoreLabel.Triggers.Add(new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsExpandedInfo", source: this),
                Value = "True",
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextProperty,
                        Value = new Binding(".", converter: dictionaryConverter, converterParameter: "claims.claimDetailsPage.viewLessButtonText")
                    }
                }
            });

            container.Children.Add(viewMoreLabel);
            detailsLayout.Children.Add(container);

            // Line items
            var lineItems = new Repeater();
            lineItems.SetBinding(BindingContextProperty, new Binding("Model"));
            lineItems.SetValue(Repeater.IsStripedProperty, true);
            lineItems.SetBinding(IsVisibleProperty, new Binding("IsExpandedInfo", source: this));
            lineItems.SetBinding(Repeater.ItemsSourceProperty, new Binding("LineItems"));
            lineItems.SetValue(StackLayout.SpacingProperty, 5d);

            var itemTemplate = new DataTemplate();
            var lineItemTemplate = new LineItemTemplate();
            lineItemTemplate.parentValues = new object[] { itemTemplate, lineItems, detailsLayout, section, frame, this };
            lineItemTemplate.root = this;
            ((IDataTemplate)itemTemplate).LoadTemplate = lineItemTemplate.LoadDataTemplate;
            lineItems.SetValue(Repeater.ItemTemplateProperty, itemTemplate);

            detailsLayout.Children.Add(lineItems);
            section.Children.Add(detailsLayout);

            frame.SetValue(ContentView.ContentProperty, section);
            Content = frame;
        }

        /// <summary>
        /// Unlike FindResource, this reads the application dictionary directly. It throws when the
        /// key is absent or Application.Current is null.
        /// </summary>
        private static T GetApplicationResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }
    }
}
