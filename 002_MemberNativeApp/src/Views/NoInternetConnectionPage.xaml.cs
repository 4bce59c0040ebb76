/*
 * Builds, in code, a screen telling the user there is no Internet connection, with a retry button.
 * The constructor lays out a logo, an icon, two labels and the button in a RelativeLayout,
 * centring each horizontally and placing it vertically at a fraction of the page height. Retry
 * does nothing while the device reports no connection. Once connected, it either pops back to the
 * previous page or, when this page is the navigation root, makes sure content is loaded and
 * replaces the app's main page. The back button is swallowed, so retry is the only way out.
 */
using System;
using Autofac;
using Member.NativeApp.Constants;
using Member.NativeApp.Content;
using Member.NativeApp.Helpers;
using Member.NativeApp.RestClient;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

using iOS = Xamarin.Forms.PlatformConfiguration.iOS;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoInternetConnectionPage : MemberBasePage
    {
        public NoInternetConnectionPage()
        {
            InitializeComponent();

            // Keeps the layout inside the iOS safe area; this platform-specific setting has no
            // effect elsewhere.
            On<iOS>().SetUseSafeArea(true);

            var container = new RelativeLayout();

            var logo = new Image {
                HorizontalOptions = LayoutOptions.Center, Source = "toolbar_logo", Opacity = 0.6, WidthRequest = 70, HeightRequest = 35, Margin = new Thickness(0, 15, 0, 0)
            };

            var shape = new Image {
                HorizontalOptions = LayoutOptions.Center,
                Source = "combinedShape",
                Opacity = 0.6,
                WidthRequest = 60,
                HeightRequest = 60,
                Margin = new Thickness(0, 20, 0, 0)
            };

            var connectionTitle = new Label {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Text = @"You are not connected to the Internet"
            };

            var connectionSubTitle = new Label {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Text = @"Check your connection or try again."
            };

            var retryButton = new Controls.CustomButton {
                Text = @"RETRY",
                WidthRequest = 200,
                HeightRequest = 40,
                Command = new Command(async () => {
                    if (CrossConnectivity.Current.IsConnected) {
                        // More than one page on the stack means this page was pushed over another,
                        // so popping returns the user there.
                        if (Navigation.NavigationStack.Count > 1) {
                            await Navigation.PopAsync();
                        } else {
                            // Content is fetched only when either collection is still null, so a
                            // retry after an earlier successful load skips the network call.
                            if (ContentProvider.Current.Datasources == null || ContentProvider.Current.Dictionaries == null) {
                                await ContentProvider.Current.UpdateContent(App.Container.Resolve<IRestClient>(),
                                                                             UrlConstants.Content.SyncWithHost(App.ServerHost));
                            }
                            // Assigning MainPage replaces the whole navigation root, so this page
                            // and its stack are dropped.
                            Application.Current.MainPage = NavigationHelper.GetStartPage(true);
                        }
                    }
                })
            };

            container.Children.Add(logo, Constraint.RelativeToParent((parent) => {
                // Centring works by subtracting half the child's width from half the parent's
                // width: a 400-wide page and a 70-wide logo give X = 200 - 35 = 165.
                return parent.Width / 2 - parent.GetActualRelativeWidth(logo) / 2;
            }), Constraint.RelativeToParent((parent) => {
                return parent.Height * 0.05;
            }));

            container.Children.Add(shape, Constraint.RelativeToParent((parent) => {
                return parent.Width / 2 - parent.GetActualRelativeWidth(shape) / 2;
            }), Constraint.RelativeToParent((parent) => {
                return parent.Height * 0.18;
            }));

            container.Children.Add(connectionTitle, Constraint.RelativeToParent((parent) => {
                return parent.Width / 2 - parent.GetActualRelativeWidth(connectionTitle) / 2;
            }), Constraint.RelativeToParent((parent) => {
                return parent.Height * 0.4;
            }));

            container.Children.Add(connectionSubTitle, Constraint.RelativeToParent((parent) => {
                return parent.Width / 2 - parent.GetActualRelativeWidth(connectionSubTitle) / 2;
            }), Constraint.RelativeToView(connectionTitle, (parent, view) => {
                // The subtitle's Y follows the title's position rather than the page height: the
                // title's Y plus the subtitle's own height plus 30. A title at 320 and a subtitle
                // 20 high give 370.
                return view.Y + connectionSubTitle.Height + 30;
            }));

            container.Children.Add(retryButton, Constraint.RelativeToParent((parent) => {
                return parent.Width / 2 - parent.GetActualRelativeWidth(retryButton) / 2;
            }), Constraint.RelativeToParent((parent) => {
                // On an 800-high page, the fractions put the logo at 40, the icon at 144, the
                // title at 320 and this button at 520.
                return parent.Height * 0.65;
            }));

            Content = container;
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the hardware back button cannot leave
        /// this page.
        /// </summary>
        protected override bool OnBackButtonPressed() => true;
    }
}
