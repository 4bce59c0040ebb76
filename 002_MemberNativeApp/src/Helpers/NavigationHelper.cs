/*
 * Handles page navigation. The RedirectToPage overloads resolve a page from the Autofac container
 * by type, by type with constructor parameters, or by name, then hand it to RedirectTo. RedirectTo
 * wraps the page in a NavigationPage with no bar and pushes it, and when offline it pushes a
 * no-connection page in front of it. A failure at any step is logged and replaced by a global
 * error modal built from content dictionary texts. GetStartPage chooses the maintenance page or
 * the login page depending on the loaded content.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Autofac.Core;
using Member.NativeApp.Content;
using Member.NativeApp.Models;
using Member.NativeApp.Services;
using Member.NativeApp.Views;
using Member.NativeApp.Views.Tooltips;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace Member.NativeApp.Helpers
{
    public static class NavigationHelper
    {
        public static async Task RedirectToPage( Type pageType )
        {
            try
            {
                object page = App.Container.Resolve( pageType );

                await RedirectTo( page );
            }
            catch ( Exception e )
            {
                ErrorHandlerService.ShowExceptionStackTrace( e );
                await OpenGlobalErrorModal();
            }
        }

        public static async Task RedirectToPage( Type pageType, params Parameter[] parameters )
        {
            try
            {
                // The Autofac parameters supply constructor arguments when the page is resolved.
                object page = App.Container.Resolve( pageType, parameters );

                await RedirectTo( page );
            }
            catch ( Exception e )
            {
                ErrorHandlerService.ShowExceptionStackTrace( e );
                await OpenGlobalErrorModal();
            }
        }

        public static async Task RedirectToPage( string pageName )
        {
            try
            {
                // An unknown name gives HomePage.
                Type pageType = UIMenuItem.GetTargetPageTypeByPageName( pageName );

                // Resolve throws when the type is not registered, and the catch below turns that
                // into the error modal.
                object page = App.Container.Resolve( pageType );

                await RedirectTo( page );
            }
            catch ( Exception e )
            {
                ErrorHandlerService.ShowExceptionStackTrace( e );
                await OpenGlobalErrorModal();
            }
        }

        public static async Task OpenModal( Page page )
        {
            INavigation navigation = Application.Current.MainPage.Navigation;
            // Pushes only when no non-null modal is already open, so a call made while a modal is
            // showing does nothing.
            if ( !navigation.ModalStack.Any( p => p != null ) )
            {
                await navigation.PushModalAsync( page );
            }
        }

        public static async Task OpenGlobalErrorModal()
        {
            // Pushes without the modal-stack check that OpenModal makes, so the error dialog
            // appears even over another modal.
            await Application.Current.MainPage.Navigation.PushModalAsync( new DescriptionTooltip( ContentProvider.Current.Dictionaries["global.errorHandling.unexpectedErrorDescription"], null, "CLOSE" )
            {
                Title = ContentProvider.Current.Dictionaries["global.errorHandling.unexpectedErrorTitle"]
            } );
        }

        public static Page GetStartPage ( bool isNavigationPage = true )
        {
            // Falls back to the maintenance page when content or its data sources are not loaded,
            // as well as in maintenance mode; the order of the || checks keeps each one from
            // reading through a null.
            Page page = ContentProvider.Current is null || ContentProvider.Current.Datasources is null || ContentProvider.Current.Datasources.IsMaintenanceMode
                        ? new MaintenanceAppStartPage()
                        : new LoginPage( false );

            // Pass false to get the bare page without a NavigationPage wrapper.
            return isNavigationPage ? new NavigationPage( page ) : page;
        }

        #region privateMembers

        private static async Task RedirectTo( object page )
        {
            try
            {
                INavigation navigation = Application.Current.MainPage.Navigation;

                // The cast throws InvalidCastException when the resolved object is not a Page, and
                // the catch below handles that.
                var navPage = new NavigationPage( (Page)page )
                {
                    BarBackgroundColor = Color.White
                };

                NavigationPage.SetHasBackButton( navPage, false );
                NavigationPage.SetHasNavigationBar( navPage, false );

                if ( navigation.ModalStack.Count > 0 )
                {
                    // An open modal is dismissed first, so the new page is pushed on the main
                    // navigation stack.
                    navigation.PopModalAsync();
                }

                // Connectivity is checked at the moment of the push.
                if ( CrossConnectivity.Current.IsConnected )
                {
                    await navigation.PushAsync( navPage, false );
                }
                else
                {
                    var noInternetConenctionPage = new NoInternetConnectionPage();
                    await navigation.PushAsync( noInternetConenctionPage );
                    // The no-connection page is pushed visibly and the target page is inserted
                    // beneath it, so navigating back from the no-connection page leads to the
                    // target.
                    navigation.InsertPageBefore( navPage, noInternetConenctionPage );
                }
            }
            catch ( Exception e )
            {
                // Because errors are caught here, a navigation failure never reaches the catch
                // blocks of the public overloads.
                ErrorHandlerService.ShowExceptionStackTrace( e );
                await OpenGlobalErrorModal();
            }
        }

        #endregion
    }
}
