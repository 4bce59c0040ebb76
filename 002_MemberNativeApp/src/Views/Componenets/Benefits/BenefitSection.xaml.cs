/*
 * A Xamarin.Forms content view for a benefit section: it holds a header icon image source and a
 * redirect page name as bindable properties, and builds coverage rows in code. Both property
 * setters ignore an ordinal-equal value and otherwise store it and raise a change notification.
 * When design mode is enabled, the constructor binds a sample model and builds rows from it. The
 * click handler sends RedirectPageName to the navigation helper and passes any exception to the
 * error handler service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels;
using Member.NativeApp.Views.Controls;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Benefits
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BenefitSection : ContentView
    {
        /// <summary>
        /// Defaults to an empty string and binds one-way.
        /// </summary>
        public static readonly BindableProperty HeaderIconImageSourceProperty =
           BindableProperty.Create(nameof(HeaderIconImageSource), typeof(string), typeof(BenefitSection), string.Empty, BindingMode.OneWay);

        /// <summary>
        /// Defaults to "HomePage", so a click with this property unset passes "HomePage" to the
        /// navigation helper.
        /// </summary>
        public static readonly BindableProperty RedirectPageNameProperty =
            BindableProperty.Create(nameof(RedirectPageName), typeof(string), typeof(BenefitSection), "HomePage", BindingMode.OneWay);



        /// <summary>
        /// Delegates with an empty string, which matches the property's own default.
        /// </summary>
        public BenefitSection() : this(string.Empty)
        {

        }

        public BenefitSection(string headerIconImageSource)
        {
            // Must run first: it creates the XAML elements, including Details, which
            // InitializeCoverageInfo adds rows to.
            InitializeComponent();
            HeaderIconImageSource = headerIconImageSource;

            if (DesignMode.IsDesignModeEnabled)
            {
                // Sample data for designer previews only. The second entry has no dates, so the
                // preview shows both kinds of row.
                var model = new BenefitModel(default(SELREBEX.Foundation.Member.DataContracts.UserModels.Member))
                {
                    Subtitle = "BenefitTitle",
                    CoverageInformation = new List<Models.RestModels.BenefitCoverageInformation>()
                    {
                        new Models.RestModels.BenefitCoverageInformation()
                        {
                            StartDate = DateTime.Now.AddDays(-1),
                            EndDate = DateTime.Now.AddDays(1),
                            FirstName = "FirstName",
                            MidleName = "LastName"
                        },
                        new Models.RestModels.BenefitCoverageInformation()
                        {
                            FirstName = "FirstName",
                            MidleName = "LastName"
                        }
                    }
                };


                // Lets the XAML bindings show the sample values before the rows are built from the
                // same model.
                BindingContext = model;

                InitializeCoverageInfo(model);
            }
        }


        public string HeaderIconImageSource
        {
            get { return (string)GetValue(HeaderIconImageSourceProperty); }
            set
            {
                // Ordinal comparison means an identical string causes no SetValue and no
                // notification, while a value differing only in case is stored.
                if (string.Equals(HeaderIconImageSource, value, StringComparison.Ordinal))
                    return;
                SetValue(HeaderIconImageSourceProperty, value);
                OnPropertyChanged();
            }
        }

        public string RedirectPageName
        {
            get => (string)GetValue(RedirectPageNameProperty);
            set
            {
                if (string.Equals(RedirectPageName, value, StringComparison.Ordinal))
                    return;
                SetValue(RedirectPageNameProperty, value);
                OnPropertyChanged();
            }
        }


        private void InitializeCoverageInfo(BenefitModel model)
        {
            // A null or empty list adds nothing to Details.
            if(model.CoverageInformation == null || !model.CoverageInformation.Any())
            {
                return;
            }

            foreach (var coverageInfo in model.CoverageInformation)
            {
                // Each coverage entry gets its own padded block. The "GrayBackgroundColor" key
                // must exist in the application resources when this runs.
                var stackLayout = new StackLayout()
                {
                    BackgroundColor = (Color)Application.Current.Resources["GrayBackgroundColor"],
                    Padding = new Thickness(20)
                };

                // Horizontal row holding the full name, a status icon and the status text, 8 units
                // apart.
                var detailsLayout = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 8,
                    Margin = 0
                };

                detailsLayout.Children.Add(new Label()
                {
                    Text = coverageInfo.FullName,
                    FontSize = 16,
                    VerticalOptions = LayoutOptions.Start, VerticalTextAlignment = TextAlignment.Start,
                    FontFamily = Constants.StyleConstants.DefaultFontFamily("SemiBold")
                });

                // Covered entries get a 14x14 checkIcon; all others get a 14x17 warningIcon.
                if (coverageInfo.IsCovered)
                {
                    detailsLayout.Children.Add(new Image()
                    {
                        Source = "checkIcon",
                        HeightRequest = 14,
                        WidthRequest = 14,
                        VerticalOptions = LayoutOptions.Center
                    });
                }
                else
                {
                    detailsLayout.Children.Add(new Image()
                    {
                        Source = "warningIcon",
                        HeightRequest = 14,
                        WidthRequest = 17,
                        VerticalOptions = LayoutOptions.Center
                    });
                }

                detailsLayout.Children.Add(new Label()
                {
                    Text = coverageInfo.StatusDescription,
                    VerticalOptions = LayoutOptions.Start, VerticalTextAlignment = TextAlignment.Start,
                    FontSize = 16
                });

                stackLayout.Children.Add(detailsLayout);

                // Only covered entries show a second line. For example, a CoverageRange of "A - B"
                // renders as "Coverage: A - B".
                if (coverageInfo.IsCovered)
                {
                    stackLayout.Children.Add(new Label()
                    {
                        Text = $"Coverage: {coverageInfo.CoverageRange}",
                        FontSize = 14
                    });
                }

                // Rows are appended and Details is never cleared here, so calling this again on
                // the same view would duplicate them.
                Details.Children.Add(stackLayout);

            }

        }

        /// <summary>
        /// An async void handler's exceptions cannot be awaited by the caller, so the try/catch
        /// keeps navigation failures inside this method.
        /// </summary>
        private async void RedirectButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Helpers.NavigationHelper.RedirectToPage(RedirectPageName);
            }
            catch (Exception exception)
            {
                ErrorHandlerService.ShowExceptionStackTrace(exception);
            }
        }
    }
}
