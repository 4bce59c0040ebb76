using Member.NativeApp.Converters;
using Member.NativeApp.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Member.NativeApp.Views.Componenets.Claims
{
    public partial class ClaimAdjusmentView : ContentView
    {
        /// <summary>
        /// Builds the view in code; both layouts share row 0, column 1, and DataIsUnavailable's
        /// visibility bindings keep exactly one shown.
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
            expandButton.Children.Add(expandButtonForeground);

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

            expandButton.Children.Add(expandSign);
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

        private static T GetApplicationResource<T>(string key)
        {
            // Throws if the key is missing from application resources or holds another type.
            return (T)Application.Current.Resources[key];
        }
    }
}
