/*
 * Page base class for a slide-over menu: a virtual factory returns a MoreNavMenuPage, and on iOS a
 * menu already open when the page appears is hidden and shown again.
 */
using Xamarin.Forms;
using Xamarin.Forms;
using SlideOverKit;

namespace Member.NativeApp.Views.Controls
{
    public class BaseMenuContainerPage : MenuContainerPage
    {
        protected virtual SlideMenuView GetSlideMenuView()
        {
            return new MoreNavMenuPage();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform == Device.iOS)
            {
                if (SlideMenu != null && SlideMenu.IsShown)
                {
                    // Runs only when a menu exists and is open, so a closed menu stays closed.
                    HideMenu();
                    ShowMenu();
                }
            }
        }
    }
}
