/*
 * The page collects a member ID and a two-digit suffix for an email passed in by the previous
 * step, then asks the account service whether they match that email. InitializeComponent builds
 * the whole visual tree in code and fills the control fields. The constructor then creates the
 * view model with the submit logic and attaches triggers that show an alert for each failure. The
 * submit logic validates both fields, checks connectivity and posts the data. A match moves on to
 * the confirmation page; otherwise viewModel.Status selects which alert is visible.
 */
using Autofac;
using Member.NativeApp.Behaviors;
using Member.NativeApp.Converters;
using SELREBEX.Foundation.Member.DataContracts.Account;
using Member.NativeApp.Constants;
using Member.NativeApp.Content;
using Member.NativeApp.Helpers;
using Member.NativeApp.RestClient;
using Member.NativeApp.ViewModels;
using Member.NativeApp.Views.Controls;
using Member.NativeApp.Views.Tooltips;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using System;
using Member.NativeApp.Validation.Rules;
using Member.NativeApp.Validation;
using System.Collections.Generic;
using static Xamarin.Essentials.Permissions;
using System.Text.RegularExpressions;
using Rg.Plugins.Popup.Services;
using Newtonsoft.Json;
using System.Net.Http;
using Member.NativeApp.Services;
using Microsoft.AppCenter.Crashes;
using Plugin.Connectivity;
using Application = Xamarin.Forms.Application;
using Entry = Xamarin.Forms.Entry;
using NavigationPage = Xamarin.Forms.NavigationPage;
using ScrollView = Xamarin.Forms.ScrollView;
using VisualElement = Xamarin.Forms.VisualElement;

namespace Member.NativeApp.Views
{
    /// <summary>
    /// Entering member id
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterMemberIdPage : MemberBasePage
    {
        #region Fields
        private EnterMemberIdPageViewModel viewModel;
        private readonly string email;
        private EnterMemberIdPage Page;
        private Label DescriptionLabel;
        private StackLayout ValidationMessages;
        private AlertMessage Alert_Exception, Alert_MemberDoesNotMatchTheEmail;
        private TooltipIcon MemberIdTooltip, MemberSuffixTooltip;
        private CustomEntry MemberIdInput, SuffixInput;

        /// <summary>
        /// The alerts' data triggers compare viewModel.Status against these values. None (0)
        /// matches neither trigger, so both alerts fall back to the style default of hidden.
        /// </summary>
        private static class Status { public const int None = 0, EmailAddressAndMemberNotMatch = 1, Exception = -1; }
        #endregion

        #region Constructors

        public EnterMemberIdPage(string email)
        {
            // This must run first because it assigns Page and the alert fields used just below;
            // calling it later would leave them null.
            InitializeComponent();
            this.email = email;

            Page.On<iOS>().SetUseSafeArea(true);

            var dictionary = ContentProvider.Current.Dictionaries;

            BindingContext = viewModel = new EnterMemberIdPageViewModel(async () =>
            {
                // Resetting first hides any alert left from the previous attempt before this one
                // starts.
                viewModel.Status = Status.None;

                if (!FormIsValid())
                {
                    return;
                }
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await PopupNavigation.Instance.PushAsync(new RecconectionConnectionBar());

                    return;
                }

                // While IsBusy is true, the negate converter disables both entries and the button,
                // and the activity indicator is shown. The finally block clears IsBusy on every
                // path, including the return after a successful match.
                viewModel.IsBusy = true;

                try
                {
                    var response = await App.Container.Resolve<IRestClient>().PostAsync(UrlConstants.Account.MatchProfileNadEmail, 
                    new { MemberId = viewModel.MemberId.Value, Suffix = viewModel.Suffix.Value, Email = email });

                    // A non-success HTTP status sets no Status, so it stays None and no alert
                    // appears.
                    if (response.IsSuccessStatusCode)
                    {
                        var responseDao = JsonConvert.DeserializeObject<MatchUserAndEmailResponseModel>(await response.Content.ReadAsStringAsync());

                        if (responseDao.IsMatched)
                        {
                            await Navigation.PushAsync(new UsernameConfirmationSentPage());

                            return;
                        }

                        viewModel.Status = Status.EmailAddressAndMemberNotMatch;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in the request or in deserialising the response ends here and
                    // shows the generic error alert.
                    ErrorHandlerService.ShowExceptionStackTrace(ex);

                    viewModel.Status = Status.Exception;
                }
                finally
                {
                    viewModel.IsBusy = false;
                }
            })
            {
                // Each field must be present and must match its pattern. For example, "AB1234567"
                // passes the nine-alphanumeric member ID rule and "AB12345" fails it. For the
                // suffix, "07" passes and "7" fails.
                MemberId = new ValidatedInput<string>()
                {
                    ValidationRules = new List<IValidationRule<string>>()
                    {
                        new IsRequired<string>(),

                        new MatchRegex(new Regex("^[a-zA-Z0-9]{9}$"))
                        {
                            ValidationMessage = dictionary["enterMemberIdPage.validationErrors.invalidMemberIDErrorMessage"]
                        }
                    },
                    FocusOut = FormsValidationHelper.DefaultEntryFocusOut
                },

                Suffix = new ValidatedInput<string>()
                {
                    ValidationRules = new List<IValidationRule<string>>()
                    {
                        new IsRequired<string>(),

                        new MatchRegex(new Regex("^[0-9]{2}$"))
                        {
                            ValidationMessage = dictionary["enterMemberIdPage.validationErrors.invalidSuffixErrorMessage"]
                        }
                    },
                    FocusOut = FormsValidationHelper.DefaultEntryFocusOut
                }
            };

            // When Status leaves this value, the trigger's setter is undone, so the alert returns
            // to hidden.
            Alert_MemberDoesNotMatchTheEmail.Triggers.Add(new DataTrigger(typeof(AlertMessage))
            {
                Binding = new Binding("Status", source: viewModel),
                Value = Status.EmailAddressAndMemberNotMatch,
                Setters =
                {
                    new Setter ()
                    {
                        Property = IsVisibleProperty,
                        Value = true
                    },
                }
            });

            Alert_Exception.Triggers.Add(new DataTrigger(typeof(AlertMessage))
            {
                Binding = new Binding("Status", source: viewModel),
                Value = Status.Exception,
                Setters =
                {
                    new Setter ()
                    {
                        Property = IsVisibleProperty,
                        Value = true
                    },
                }
            });
        }

        #endregion

        #region Methods
        /// <summary>
        /// Instead of popping, this pushes a fresh LoginPage. Returning true stops the default back
        /// navigation.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PushAsync(new LoginPage(false));

            return true;
        }

        private bool FormIsValid()
        {
            // Both fields are validated before the && runs, so each one gets its errors even when
            // the first is already invalid.
            viewModel.MemberId = ValidationHelper.Validate(viewModel.MemberId);
            viewModel.Suffix = ValidationHelper.Validate(viewModel.Suffix);

            return viewModel.MemberId.IsValid && viewModel.Suffix.IsValid;
        }

        /// <summary>
        /// Page, the alerts, the inputs and the tooltips are assigned here for the constructor to
        /// use. labelStyle calls GetStaticResource before Resources is replaced, so "ColorAccent"
        /// is looked up in the page's prior Resources and then in the application resources.
        /// </summary>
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
            ((ICollection<View>)rootLayout.Children).Add(backgroundImage);
            ((ICollection<View>)rootLayout.Children).Add(mainLayout);

            Content = rootLayout;
        }

        /// <summary>
        /// The page dictionary is checked first, then the application dictionary, and null comes
        /// back when neither has the key. For example, "ErrorColor" is not among this page's own
        /// resources, so it can only come from the application.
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

        #endregion

        #region Events

        /// <summary>
        /// Both tooltip handlers open their card as a popup over the page rather than navigating
        /// away.
        /// </summary>
        private async void MemberIdTooltip_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new MemberIDCardTooltip());
        }

        private async void SuffixTooltip_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new SuffixCardTooltip());
        }
        #endregion
    }
}
