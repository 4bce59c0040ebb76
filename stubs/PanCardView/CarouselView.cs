// Stand-in for PanCardView (card carousel with indicators): shows the item at SelectedIndex through ItemTemplate (no registry serves it here).
using System.Collections;
using System.Linq;
using Xamarin.Forms;
using PanCardView.Controls;

namespace PanCardView
{
    /// <summary>
    /// A plain StackLayout that shows only the item at SelectedIndex, with no swiping or animation,
    /// where the library's CarouselView pans between cards.
    /// </summary>
    public class CarouselView : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselView), null, propertyChanged: Changed);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselView), null, propertyChanged: Changed);
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CarouselView), 0, BindingMode.TwoWay, propertyChanged: Changed);

        readonly ContentView current = new ContentView();

        public CarouselView() => Children.Add(current);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }

        static void Changed(BindableObject b, object o, object n) => ((CarouselView)b).Update();

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            if (child is IndicatorsControl) Update();
        }

        void Update()
        {
            var items = ItemsSource?.Cast<object>().ToList();
            var count = items?.Count ?? 0;
            if (count > 0 && (SelectedIndex < 0 || SelectedIndex >= count))
            {
                SelectedIndex = 0;
                return;
            }
            var item = SelectedIndex >= 0 && SelectedIndex < count ? items[SelectedIndex] : null;
            View view = null;
            if (item != null && ItemTemplate != null)
            {
                view = (View)ItemTemplate.CreateContent();
                view.BindingContext = item;
            }
            current.Content = view;
            foreach (var indicators in Children.OfType<IndicatorsControl>())
                indicators.Show(this, count);
        }
    }
}

namespace PanCardView.Controls
{
    public class IndicatorsControl : StackLayout
    {
        public static readonly BindableProperty MinimumVisibleIndicatorsCountProperty = BindableProperty.Create(nameof(MinimumVisibleIndicatorsCount), typeof(int), typeof(IndicatorsControl), 2);
        public static readonly BindableProperty SelectedIndicatorStyleProperty = BindableProperty.Create(nameof(SelectedIndicatorStyle), typeof(Style), typeof(IndicatorsControl));
        public static readonly BindableProperty UnselectedIndicatorStyleProperty = BindableProperty.Create(nameof(UnselectedIndicatorStyle), typeof(Style), typeof(IndicatorsControl));

        public IndicatorsControl() => Orientation = StackOrientation.Horizontal;

        public int MinimumVisibleIndicatorsCount { get => (int)GetValue(MinimumVisibleIndicatorsCountProperty); set => SetValue(MinimumVisibleIndicatorsCountProperty, value); }
        public Style SelectedIndicatorStyle { get => (Style)GetValue(SelectedIndicatorStyleProperty); set => SetValue(SelectedIndicatorStyleProperty, value); }
        public Style UnselectedIndicatorStyle { get => (Style)GetValue(UnselectedIndicatorStyleProperty); set => SetValue(UnselectedIndicatorStyleProperty, value); }

        /// <summary>
        /// Draws numbered buttons that set the carousel's SelectedIndex when pressed, where the
        /// library draws indicator dots; with fewer items than MinimumVisibleIndicatorsCount it
        /// draws none.
        /// </summary>
        internal void Show(CarouselView carousel, int count)
        {
            Children.Clear();
            if (count < MinimumVisibleIndicatorsCount) return;
            for (var i = 0; i < count; i++)
            {
                var index = i;
                var selected = i == carousel.SelectedIndex;
                Children.Add(new Frame
                {
                    Style = selected ? SelectedIndicatorStyle : UnselectedIndicatorStyle,
                    Padding = 0,
                    Content = new Button { Text = selected ? $"[{i + 1}]" : $"{i + 1}", Command = new Command(() => carousel.SelectedIndex = index) }
                });
            }
        }
    }
}

namespace PanCardView.Extensions
{
    public static class CollectionExtensions
    {
        public static int Count(this System.Collections.IEnumerable items)
        {
            var count = 0;
            if (items != null)
                foreach (var item in items)
                    count++;
            return count;
        }
    }
}
