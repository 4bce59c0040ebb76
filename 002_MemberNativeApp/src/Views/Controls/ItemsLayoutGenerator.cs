using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    /// <summary>
    /// Builds the children of a repeating layout (Repeater, FlexRepeater) from an items source and
    /// a template. Each item gets its own view with the item as BindingContext; the views are real
    /// children of the layout. A change of the source (INotifyCollectionChanged) rebuilds the
    /// children, keeping the view of every item that is still there.
    /// </summary>
    internal sealed class ItemsLayoutGenerator
    {
        sealed class Entry
        {
            public object Item;
            public View View;
            public Color OriginalBackground;
            public TapGestureRecognizer Tap;
        }

        readonly Layout<View> host;
        readonly Func<int, View> spacerFactory;
        readonly Action<View, int> decorate;
        List<Entry> entries = new List<Entry>();
        INotifyCollectionChanged observed;
        volatile bool refreshQueued;

        /// <param name="host">The layout that receives the item views.</param>
        /// <param name="spacerFactory">Makes the view placed before item i (i &gt; 0), or returns null for none.</param>
        /// <param name="decorate">Called for every item view with its index after each rebuild.</param>
        public ItemsLayoutGenerator(Layout<View> host, Func<int, View> spacerFactory, Action<View, int> decorate)
        {
            this.host = host;
            this.spacerFactory = spacerFactory;
            this.decorate = decorate;
        }

        public IEnumerable ItemsSource { get; private set; }

        public DataTemplate ItemTemplate { get; private set; }

        /// <summary>Raised with the tapped item and its index, when tap handling is on.</summary>
        public Action<object, int> ItemTapped { get; set; }

        public bool TapsEnabled { get; private set; }

        public IReadOnlyList<View> ItemViews => entries.Select(e => e.View).ToList();

        public void SetItemsSource(IEnumerable source)
        {
            if (observed != null)
            {
                observed.CollectionChanged -= OnCollectionChanged;
                observed = null;
            }

            ItemsSource = source;
            observed = source as INotifyCollectionChanged;
            if (observed != null)
            {
                observed.CollectionChanged += OnCollectionChanged;
            }

            Refresh();
        }

        public void SetItemTemplate(DataTemplate template)
        {
            ItemTemplate = template;
            // Views made from the old template are not reused.
            entries = new List<Entry>();
            Refresh();
        }

        /// <summary>Adds a tap recognizer to every item view, now and for items made later.</summary>
        public void EnableTaps()
        {
            if (TapsEnabled)
            {
                return;
            }

            TapsEnabled = true;
            foreach (var entry in entries)
            {
                AttachTap(entry);
            }
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Sources are sometimes filled from a worker thread; the children change on the UI
            // thread only, once per burst of changes.
            if (InvokeRequired)
            {
                if (refreshQueued)
                {
                    return;
                }

                refreshQueued = true;
                Device.BeginInvokeOnMainThread(() =>
                {
                    refreshQueued = false;
                    Refresh();
                });
                return;
            }

            Refresh();
        }

        public void Refresh()
        {
            if (InvokeRequired)
            {
                Device.BeginInvokeOnMainThread(Refresh);
                return;
            }

            List<object> items;
            try
            {
                items = ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            }
            catch (InvalidOperationException)
            {
                // The source changed while it was read (a writer on another thread); the change
                // notification that follows refreshes again.
                return;
            }

            var unused = new List<Entry>(entries);
            var next = new List<Entry>(items.Count);
            foreach (var item in items)
            {
                var index = unused.FindIndex(e => ReferenceEquals(e.Item, item));
                if (index < 0)
                {
                    index = unused.FindIndex(e => Equals(e.Item, item));
                }

                if (index >= 0)
                {
                    next.Add(unused[index]);
                    unused.RemoveAt(index);
                }
                else
                {
                    next.Add(CreateEntry(item));
                }
            }

            entries = next;
            host.Children.Clear();
            for (var i = 0; i < entries.Count; i++)
            {
                if (i > 0)
                {
                    var spacer = spacerFactory?.Invoke(i);
                    if (spacer != null)
                    {
                        host.Children.Add(spacer);
                    }
                }

                var entry = entries[i];
                decorate?.Invoke(entry.View, i);
                host.Children.Add(entry.View);
            }
        }

        /// <summary>
        /// True off the UI thread. Without a Forms platform (plain unit tests) everything runs
        /// where it is called.
        /// </summary>
        internal static bool InvokeRequired
        {
            get
            {
                try
                {
                    return Device.IsInvokeRequired;
                }
                catch (InvalidOperationException)
                {
                    return false;
                }
            }
        }

        /// <summary>The background the template gave an item view, before any striping.</summary>
        public Color OriginalBackgroundOf(View view) =>
            entries.FirstOrDefault(e => e.View == view)?.OriginalBackground ?? view.BackgroundColor;

        Entry CreateEntry(object item)
        {
            var view = CreateItemView(ItemTemplate, item, host);
            var entry = new Entry { Item = item, View = view, OriginalBackground = view.BackgroundColor };
            if (TapsEnabled)
            {
                AttachTap(entry);
            }

            return entry;
        }

        void AttachTap(Entry entry)
        {
            if (entry.Tap != null)
            {
                return;
            }

            entry.Tap = new TapGestureRecognizer
            {
                Command = new Command(() => ItemTapped?.Invoke(entry.Item, entries.IndexOf(entry)))
            };
            entry.View.GestureRecognizers.Add(entry.Tap);
        }

        /// <summary>
        /// Makes the view of one item: the template (or the one a DataTemplateSelector picks) may
        /// hold a View or a ViewCell, whose View is used. Without a template the item's text is
        /// shown in a Label.
        /// </summary>
        public static View CreateItemView(DataTemplate template, object item, BindableObject container)
        {
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(item, container);
            }

            var content = template?.CreateContent();
            View view;
            switch (content)
            {
                case View v:
                    view = v;
                    break;
                case ViewCell cell when cell.View != null:
                    // Wrapped, so a binding on the cell view's own BindingContext reads the item.
                    view = new ContentView { Content = cell.View };
                    break;
                default:
                    view = new Label { Text = item?.ToString() };
                    break;
            }

            // Set before the view joins the layout, so its bindings never see the layout's context.
            view.BindingContext = item;
            return view;
        }
    }
}
