using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Member.NativeApp.Views.Componenets.Common
{
    /// <summary>
    /// Page switcher under a paged result list: "Previous page", up to five "Page N" buttons
    /// around the current page (shown as "[Page N]"), and "Next page". Pages are numbered from 1.
    /// Choosing a page sets CurrentPage and raises CurrentPageChanged; SetPageCount starts over at
    /// page 1 and raises the event only when asked.
    /// </summary>
    public class PaginationComponent : ContentView
    {
        public const int VisiblePageButtons = 5;

        readonly StackLayout row;
        int currentPage = 1;
        int pageCount;

        public PaginationComponent()
        {
            row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 4,
                HorizontalOptions = LayoutOptions.Center
            };
            Content = row;
            Build();
        }

        /// <summary>Raised after the user (or code through CurrentPage) moves to another page.</summary>
        public event EventHandler CurrentPageChanged;

        public int PageCount => pageCount;

        /// <summary>The page shown, from 1 to PageCount. Setting it moves to that page (clamped).</summary>
        public int CurrentPage
        {
            get => currentPage;
            set => GoToPage(value, true);
        }

        /// <summary>
        /// Sets the number of pages and goes back to page 1. Safe to call from any thread: the
        /// buttons change on the UI thread, and the task ends when they have.
        /// </summary>
        public Task SetPageCount(int count, bool raiseCurrentPageChanged = false)
        {
            void Apply()
            {
                pageCount = Math.Max(0, count);
                currentPage = 1;
                Build();
                OnPropertyChanged(nameof(PageCount));
                OnPropertyChanged(nameof(CurrentPage));
                if (raiseCurrentPageChanged)
                {
                    CurrentPageChanged?.Invoke(this, EventArgs.Empty);
                }
            }

            if (!Member.NativeApp.Views.Controls.ItemsLayoutGenerator.InvokeRequired)
            {
                Apply();
                return Task.CompletedTask;
            }

            return Device.InvokeOnMainThreadAsync(Apply);
        }

        void GoToPage(int page, bool raise)
        {
            page = Math.Max(1, Math.Min(page, Math.Max(1, pageCount)));
            if (page == currentPage)
            {
                return;
            }

            currentPage = page;
            Build();
            OnPropertyChanged(nameof(CurrentPage));
            if (raise)
            {
                CurrentPageChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        void Build()
        {
            row.Children.Clear();
            if (pageCount <= 1)
            {
                return;
            }

            row.Children.Add(CreateButton("Previous page", currentPage > 1, () => GoToPage(currentPage - 1, true)));

            var first = Math.Max(1, currentPage - VisiblePageButtons / 2);
            var last = Math.Min(pageCount, first + VisiblePageButtons - 1);
            first = Math.Max(1, last - VisiblePageButtons + 1);
            for (var page = first; page <= last; page++)
            {
                var target = page;
                var isCurrent = page == currentPage;
                row.Children.Add(CreateButton(isCurrent ? $"[Page {page}]" : $"Page {page}", !isCurrent, () => GoToPage(target, true)));
            }

            row.Children.Add(CreateButton("Next page", currentPage < pageCount, () => GoToPage(currentPage + 1, true)));
        }

        static Button CreateButton(string text, bool enabled, Action action)
        {
            return new Button
            {
                Text = text,
                FontSize = 14,
                Padding = new Thickness(6, 0),
                BackgroundColor = Color.Transparent,
                TextColor = Color.FromHex("#1B80B1"),
                // The command's CanExecute is what enables a button that has a command.
                Command = new Command(action, () => enabled),
                IsEnabled = enabled
            };
        }
    }
}
