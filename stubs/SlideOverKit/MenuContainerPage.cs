// Stand-in for SlideOverKit: a page whose slide menu, while shown, takes the place of the page's Content (no registry serves it here).
using Xamarin.Forms;

namespace SlideOverKit
{
    public class MenuContainerPage : ContentPage
    {
        View pageContent;

        public SlideMenuView SlideMenu { get; set; }

        public void ShowMenu()
        {
            if (SlideMenu == null || SlideMenu.IsShown) return;
            pageContent = Content;
            // The menu replaces the page content in this stub, where SlideOverKit slides it in
            // over the page.
            Content = SlideMenu;
            SlideMenu.IsShown = true;
        }

        public void HideMenu()
        {
            if (SlideMenu == null || !SlideMenu.IsShown) return;
            SlideMenu.IsShown = false;
            Content = pageContent;
            SlideMenu.Parent = this;
        }

        protected override bool OnBackButtonPressed()
        {
            if (SlideMenu?.IsShown != true) return base.OnBackButtonPressed();
            HideMenu();
            return true;
        }
    }

    public class SlideMenuView : ContentView
    {
        public bool IsShown { get; internal set; }
        public bool IsFullScreen { get; set; }
        public MenuOrientation MenuOrientations { get; set; }
        public Color BackgroundViewColor { get; set; }

        public void HideWithoutAnimations() => (Parent as MenuContainerPage)?.HideMenu();
    }

    public enum MenuOrientation { RightToLeft }
}
