using Member.NativeApp.Behaviors;
using Member.NativeApp.Converters;
using Member.NativeApp.Views.Controls;
using Xamarin.Forms;

namespace Member.NativeApp.Views
{
    public partial class EnterMemberIdPage : MemberBasePage
    {
        private void InitializeComponent()
        {
            var negateBooleanConverter = new NegateBooleanConverter();
            var firstValidationErrorConverter = new FirstValidationErrorConverter();
            var dictionaryConverter = new DictionaryConverter();

            Page = this;
            if (StyleId == null)
            {
                StyleId = "Page";
            }

            var labelFontFamily = new OnPlatform<string>
            {
                Android = "SourceSansPro-SemiBold.ttf#SourceSansPro-SemiBold",
                iOS = "SourceSansPro-SemiBold"
            };

            var labelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = GetStaticResource("ColorAccent") },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label)) },
                    new Setter { Property = Label.FontFamilyProperty, Value = (string)labelFontFamily }
                }
            };

            Resources = new ResourceDictionary
            {
                { "NegateBooleanConverter", negateBooleanConverter },
                { "FirstValidationErrorConverter", firstValidationErrorConverter },
                { "DictionaryConverter", dictionaryConverter },
                new Style(typeof(AlertMessage))
                {
                    Setters =
                    {
                        new Setter { Property = View.MarginProperty, Value = new Thickness(0, 20, 0, 10) },
                        new Setter { Property = VisualElement.IsVisibleProperty, Value = false }
                    }
                },
                {
                    "EntryStyle",
                    new Style(typeof(CustomEntry))
                    {
                        Setters =
                        {
                            new Setter { Property = VisualElement.WidthRequestProperty, Value = 310d },
                            new Setter { Property = VisualElement.HeightRequestProperty, Value = 44d }
                        }
                    }
                },
                { "LabelStyle", labelStyle }
            };

            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);

            // Background
            var backgroundImage = new Image
            {
                Aspect = Aspect.AspectFill,
                Opacity = 0.2,
                Source = "gradientBackground"
            };
            RelativeLayout.SetHeightConstraint(backgroundImage, Constraint.RelativeToParent(parent => parent.Height));
            RelativeLayout.SetWidthConstraint(backgroundImage, Constraint.RelativeToParent(parent => parent.Width));

            // Section content
            var contentStack = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 20)
            };
            Grid.SetRow(contentStack, 1);
            Grid.SetColumn(contentStack, 1);
            contentStack.SetBinding(BindableObject.BindingContextProperty, new Binding("."));

            var titleLabel = new Label
            {
                FontSize = 24d,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "enterMemberIdPage.title"));
            contentStack.Children.Add(titleLabel);

            DescriptionLabel = new Label
            {
                StyleId = "DescriptionLabel",
                Margin = new Thickness(0, 6, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            DescriptionLabel.SetBinding(Label.TextProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "enterMemberIdPage.description"));
            contentStack.Children.Add(DescriptionLabel);

            // Alerts
            ValidationMessages = new StackLayout
            {
                StyleId = "ValidationMessages",
                Padding = new Thickness(0, 0, 0, 5),
                Spacing = 5d
            };

            Alert_Exception = new AlertMessage { StyleId = "Alert_Exception" };
            Alert_Exception.SetBinding(AlertMessage.MessageProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "global.errorHandling.loginFlowErrorMessage"));
            ValidationMessages.Children.Add(Alert_Exception);

            Alert_MemberDoesNotMatchTheEmail = new AlertMessage { StyleId = "Alert_MemberDoesNotMatchTheEmail" };
            Alert_MemberDoesNotMatchTheEmail.SetBinding(AlertMessage.MessageProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "enterMemberIdPage.validationErrors.memberDoesNotMatchTheEmailMessage"));
            ValidationMessages.Children.Add(Alert_MemberDoesNotMatchTheEmail);

            contentStack.Children.Add(ValidationMessages);

            // Member ID
            var memberIdHeader = new FlexLayout();
            var memberIdLabel = new Label { Style = labelStyle };
            memberIdLabel.SetBinding(Label.TextProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "enterMemberIdPage.memberIdLabel"));
            memberIdHeader.Children.Add(memberIdLabel);

            MemberIdTooltip = new TooltipIcon
            {
                StyleId = "MemberIdTooltip",
                Margin = new Thickness(3, 0, 0, 0)
            };
            var memberIdTooltipTap = new TapGestureRecognizer();
            memberIdTooltipTap.Tapped += MemberIdTooltip_Tapped;
            MemberIdTooltip.GestureRecognizers.Add(memberIdTooltipTap);
            memberIdHeader.Children.Add(MemberIdTooltip);
            contentStack.Children.Add(memberIdHeader);

            MemberIdInput = new CustomEntry { StyleId = "MemberIdInput" };
            MemberIdInput.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: negateBooleanConverter));
            MemberIdInput.SetBinding(Entry.PlaceholderProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "enterMemberIdPage.memberIdInputPlaceholder"));
            MemberIdInput.SetBinding(Entry.TextProperty, new Binding("MemberId.Value", BindingMode.TwoWay));
            MemberIdInput.Triggers.Add(new DataTrigger(typeof(CustomEntry))
            {
                Binding = new Binding("MemberId.IsValid"),
                Value = "False",
                Setters = { new Setter { Property = CustomEntry.BorderColorProperty, Value = GetStaticResource("ErrorColor") } }
            });
            MemberIdInput.Triggers.Add(new DataTrigger(typeof(CustomEntry))
            {
                Binding = new Binding("IsFocused", source: MemberIdInput),
                Value = "True",
                Setters = { new Setter { Property = CustomEntry.BorderColorProperty, Value = GetStaticResource("DefaultEntryBorderColor") } }
            });
            var memberIdUnfocusedBehavior = new EventToCommandBehavior();
            memberIdUnfocusedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("MemberId.FocusOut"));
            memberIdUnfocusedBehavior.SetBinding(EventToCommandBehavior.CommandParameterProperty, new Binding("MemberId"));
            memberIdUnfocusedBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "Unfocused");
            MemberIdInput.Behaviors.Add(memberIdUnfocusedBehavior);
            contentStack.Children.Add(MemberIdInput);

            var memberIdErrorLabel = new Label
            {
                Margin = new Thickness(2, 2, 0, 0),
                IsVisible = false,
                Style = (Style)GetStaticResource("ValidationErrorLabel")
            };
            memberIdErrorLabel.SetBinding(Label.TextProperty, new Binding("MemberId.Errors", converter: firstValidationErrorConverter));
            memberIdErrorLabel.Triggers.Add(new DataTrigger(typeof(Label))
            {
                Binding = new Binding("MemberId.IsValid"),
                Value = "False",
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
            });
            memberIdErrorLabel.Triggers.Add(new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsFocused", source: MemberIdInput),
                Value = "True",
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
            });
            contentStack.Children.Add(memberIdErrorLabel);

            // Suffix
            var suffixHeader = new FlexLayout { Margin = new Thickness(0, 10, 0, 0) };
            var suffixLabel = new Label { Style = labelStyle };
            suffixLabel.SetBinding(Label.TextProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "enterMemberIdPage.suffixLabel"));
            suffixHeader.Children.Add(suffixLabel);

            MemberSuffixTooltip = new TooltipIcon
            {
                StyleId = "MemberSuffixTooltip",
                Margin = new Thickness(3, 0, 0, 0)
            };
            var suffixTooltipTap = new TapGestureRecognizer();
            suffixTooltipTap.Tapped += SuffixTooltip_Tapped;
            MemberSuffixTooltip.GestureRecognizers.Add(suffixTooltipTap);
            suffixHeader.Children.Add(MemberSuffixTooltip);
            contentStack.Children.Add(suffixHeader);

            SuffixInput = new CustomEntry { StyleId = "SuffixInput" };
            SuffixInput.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: negateBooleanConverter));
            SuffixInput.SetBinding(Entry.PlaceholderProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "enterMemberIdPage.suffixInputPlaceholder"));
            SuffixInput.SetBinding(Entry.TextProperty, new Binding("Suffix.Value", BindingMode.TwoWay));
            SuffixInput.Triggers.Add(new DataTrigger(typeof(CustomEntry))
            {
                Binding = new Binding("Suffix.IsValid"),
                Value = "False",
                Setters = { new Setter { Property = CustomEntry.BorderColorProperty, Value = GetStaticResource("ErrorColor") } }
            });
            SuffixInput.Triggers.Add(new DataTrigger(typeof(CustomEntry))
            {
                Binding = new Binding("IsFocused", source: SuffixInput),
                Value = "True",
                Setters = { new Setter { Property = CustomEntry.BorderColorProperty, Value = GetStaticResource("DefaultEntryBorderColor") } }
            });
            var suffixUnfocusedBehavior = new EventToCommandBehavior();
            suffixUnfocusedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("Suffix.FocusOut"));
            suffixUnfocusedBehavior.SetBinding(EventToCommandBehavior.CommandParameterProperty, new Binding("Suffix"));
            suffixUnfocusedBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "Unfocused");
            SuffixInput.Behaviors.Add(suffixUnfocusedBehavior);
            contentStack.Children.Add(SuffixInput);

            var suffixErrorLabel = new Label
            {
                Margin = new Thickness(2, 2, 0, 0),
                IsVisible = false,
                Style = (Style)GetStaticResource("ValidationErrorLabel")
            };
            suffixErrorLabel.SetBinding(Label.TextProperty, new Binding("Suffix.Errors", converter: firstValidationErrorConverter));
            suffixErrorLabel.Triggers.Add(new DataTrigger(typeof(Label))
            {
                Binding = new Binding("Suffix.IsValid"),
                Value = "False",
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
            });
            suffixErrorLabel.Triggers.Add(new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsFocused", source: SuffixInput),
                Value = "True",
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
            });
            contentStack.Children.Add(suffixErrorLabel);

            // Submit
            var submitButton = new CustomButton
            {
                Margin = new Thickness(0, 15, 0, 15),
                AutomationId = "SubmitButton",
                HeightRequest = 40d,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 310d
            };
            submitButton.SetBinding(Button.CommandProperty, new Binding("SubmitCommand"));
            submitButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: negateBooleanConverter));
            submitButton.SetBinding(Button.TextProperty, new Binding(".", converter: dictionaryConverter, converterParameter: "enterMemberIdPage.submitButtonText"));
            contentStack.Children.Add(submitButton);

            var busyIndicator = new ActivityIndicator
            {
                Margin = new Thickness(15),
                HeightRequest = 60d,
                WidthRequest = 60d
            };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
            contentStack.Children.Add(busyIndicator);

            // Layout
            var sectionTemplate = new SectionTemplate();
            sectionTemplate.RowDefinitions.Add(new RowDefinition());
            sectionTemplate.Children.Add(contentStack);

            var extendedFrame = new ExtendedFrame { Content = sectionTemplate };

            var pageStack = new StackLayout
            {
                Padding = new Thickness(16, 20, 16, 20),
                Spacing = 0d
            };
            FlexLayout.SetGrow(pageStack, 1f);
            pageStack.Children.Add(extendedFrame);

            var scrollView = new ScrollView { Content = pageStack };

            var scrollContainer = new FlexLayout();
            FlexLayout.SetGrow(scrollContainer, 1f);
            scrollContainer.Children.Add(scrollView);

            var mainLayout = new FlexLayout { Direction = FlexDirection.Column };
            mainLayout.Children.Add(new ForgotUsernamePasswordNavBar());
            mainLayout.Children.Add(scrollContainer);

            var rootLayout = new RelativeLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };
            rootLayout.Children.Add(backgroundImage);
            rootLayout.Children.Add(mainLayout);

            Content = rootLayout;
        }

        /// <summary>
        /// Looks up the page's own resources first, then the application's; returns null when
        /// neither has the key, so setters silently get a null value.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
