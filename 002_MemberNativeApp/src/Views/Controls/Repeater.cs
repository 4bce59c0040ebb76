using System;
using System.Collections;
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    /// <summary>
    /// A StackLayout that shows one child per item of ItemsSource, made from ItemTemplate (a
    /// DataTemplate or DataTemplateSelector, holding a View or a ViewCell) with the item as its
    /// BindingContext. It follows INotifyCollectionChanged sources. WithSeparator puts a Separator
    /// between items, IsStriped shades every second item, and ItemTapped is raised when an item is
    /// tapped.
    /// </summary>
    public class Repeater : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(Repeater), null,
                propertyChanged: (b, o, n) => ((Repeater)b).generator.SetItemsSource((IEnumerable)n));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(Repeater), null,
                propertyChanged: (b, o, n) => ((Repeater)b).generator.SetItemTemplate((DataTemplate)n));

        public static readonly BindableProperty WithSeparatorProperty =
            BindableProperty.Create(nameof(WithSeparator), typeof(bool), typeof(Repeater), false,
                propertyChanged: (b, o, n) => ((Repeater)b).generator.Refresh());

        public static readonly BindableProperty IsStripedProperty =
            BindableProperty.Create(nameof(IsStriped), typeof(bool), typeof(Repeater), false,
                propertyChanged: (b, o, n) => ((Repeater)b).generator.Refresh());

        readonly ItemsLayoutGenerator generator;
        EventHandler<ItemTappedEventArgs> itemTapped;

        public Repeater()
        {
            Spacing = 0;
            generator = new ItemsLayoutGenerator(
                this,
                index => WithSeparator ? new Separator() : null,
                Decorate)
            {
                ItemTapped = (item, index) => itemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, index))
            };
        }

        /// <summary>
        /// Raised when an item's view is tapped; Item is the item of ItemsSource. Item views get
        /// their tap recognizer once the first handler is added.
        /// </summary>
        public event EventHandler<ItemTappedEventArgs> ItemTapped
        {
            add
            {
                itemTapped += value;
                generator.EnableTaps();
            }
            remove
            {
                itemTapped -= value;
            }
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public bool WithSeparator
        {
            get => (bool)GetValue(WithSeparatorProperty);
            set => SetValue(WithSeparatorProperty, value);
        }

        public bool IsStriped
        {
            get => (bool)GetValue(IsStripedProperty);
            set => SetValue(IsStripedProperty, value);
        }

        void Decorate(View view, int index)
        {
            // Only a striped list touches the item's background, so template bindings on it stay.
            if (IsStriped)
            {
                view.BackgroundColor = index % 2 == 1 ? Color.FromHex("#EFF2F5") : generator.OriginalBackgroundOf(view);
            }
        }
    }
}
