/*
 * Builds a bottom tab bar as a Grid, with one column for each entry in the view model's navigation
 * menu and a thin border across the top. Each column holds a tappable icon and title. All
 * instances share a static current page index, and data triggers compare it with each column's
 * index to color the active tab. Tapping an icon or title stores that tab's index and then
 * redirects to the page type mapped from its page name, so a bar created afterwards highlights the
 * new tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Member.NativeApp.Helpers;
using Member.NativeApp.Models;
using Member.NativeApp.ViewModels;
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    public class BottomNavigationBar : Grid
    {
        /// <summary>
        /// Static, so every bar shares it; the parameterless constructor leaves it unchanged and
        /// keeps whichever tab was last set.
        /// </summary>
        private static int currentPageId;

        private NavBarViewModel viewModels;
        public BottomNavigationBar()
        {
            var navBarViewModel = new NavBarViewModel();
            GenerateContent(navBarViewModel);
        }   

        public BottomNavigationBar(string openedPageName)
        {
            var navBarViewModel = new NavBarViewModel();
            // Takes the index of the first menu entry whose Page_Name equals the argument; with no
            // match FirstOrDefault yields the default value, and the stored index is whatever
            // IndexOf returns for it.
            currentPageId = navBarViewModel.NavigationMenu
                                            .IndexOf
                                            (navBarViewModel.NavigationMenu
                                                            .FirstOrDefault(p => p.Page_Name == openedPageName));
            GenerateContent(navBarViewModel);
        }

        /// <summary>
        /// Each call appends rows, columns and children, so it expects an empty grid; the
        /// DataTriggers bind to this control directly rather than to the binding context.
        /// </summary>
        public void GenerateContent(NavBarViewModel navBarViewModel)
        {
            BindingContext = viewModels = navBarViewModel;
            BackgroundColor = Color.White;
            RowSpacing = 0;

            // Create row definitions
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            // Row 0 holds the 1-unit border, row 1 is a 5-unit gap, row 2 takes the remaining
            // height for icons and row 3 is 20 units for titles.
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            RowDefinitions.Add(new RowDefinition());
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });

            BoxView topBorder = new BoxView
            {
                BackgroundColor = Color.FromRgb(198, 204, 210),
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            SetRow(topBorder, 0);
            SetColumn(topBorder, 0);

            var items = new List<View>();

            // Each command captures the entry's target page type and its position in
            // NavigationMenu, which equals column i because ToArray keeps the order.
            var menuItems = navBarViewModel.NavigationMenu.Select(item =>
                                                        new UIMenuItem()
                                                        {
                                                            Image_Name = item.Image_Name,
                                                            Page_Name = item.Page_Name,
                                                            Title = item.Title,
                                                            Command = MenuItemCommand(UIMenuItem.GetTargetPageTypeByPageName(item.Page_Name),
                                                                                      navBarViewModel.NavigationMenu.IndexOf(item))
                                                        }).ToArray();

            for (int i = 0; i < menuItems.Count(); i++)
            {
                IconView icon = new IconView
                {
                    Style = Application.Current.Resources["NavBarIcon"] as Style,
                    Source = ((FileImageSource)menuItems[i].Image).File,
                    Triggers =
                {
                    new DataTrigger(typeof(IconView))
                    {
                        // Compares this control's CurrentPageId with the column index fixed at
                        // construction; with currentPageId 2, only the third icon turns #1b80b1.
                        Binding = new Binding("CurrentPageId", source:this),
                        Value = i,
                        Setters =
                        {
                            new Setter
                            {
                                Property = IconView.ForegroundProperty,
                                Value = "#1b80b1",
                            }
                        }
                    }
                }
                };

                SetColumn(icon, i);
                SetRow(icon, 2);

                icon.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = menuItems[i].Command
                });

                Label heading = new Label
                {
                    Style = Application.Current.Resources["NavigationTitle"] as Style,
                    Text = menuItems[i].Title,
                    VerticalTextAlignment = TextAlignment.Center,
                    Triggers =
                {
                    new DataTrigger(typeof(Label))
                    {
                        Binding = new Binding("CurrentPageId",source:this),
                        Value = i,
                        Setters =
                        {
                            new Setter
                            {
                                Property = Label.TextColorProperty,
                                Value = "#1b80b1"
                            }
                        }
                    }
                }
                };

                // The title shares the icon's command, so tapping either one opens the same tab.
                heading.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = menuItems[i].Command
                });

                SetColumn(heading, i);
                SetRow(heading, 3);

                items.Add(icon);
                items.Add(heading);

                ColumnDefinitions.Add(new ColumnDefinition());
            }

            // Uses the column count after the loop, so the border spans every tab.
            SetColumnSpan(topBorder, ColumnDefinitions.Count);
            Children.Add(topBorder);
            foreach (var item in items)
            {
                Children.Add(item);
            }
        }
        public int CurrentPageId
        {
            get
            {
                return currentPageId;
            }
        }

        ICommand MenuItemCommand(Type targetType, int pageId)
        {
            return new Command(async () =>
            {
                // The index is stored before the redirect is awaited, so a bar built for the
                // target page reads the new tab.
                currentPageId = pageId;
                await NavigationHelper.RedirectToPage(targetType);
            });
        }
    }
}
