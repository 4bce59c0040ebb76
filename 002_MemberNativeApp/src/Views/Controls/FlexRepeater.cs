/*
 * A FlexLayout that fills itself with one view per item, passing all child building to an
 * ItemsLayoutGenerator made in the constructor. The change callback of each bindable property
 * forwards to that generator: a new source or template rebuilds the children, and a new Span
 * refreshes them so the spacers are made again. CreateSpacer is the generator's spacer factory,
 * asked before every item except the first.
 */
using System;
using System.Collections;
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    /// <summary>
    /// The FlexLayout form of <see cref="Repeater"/>: one child per item of ItemsSource, made from
    /// ItemTemplate with the item as BindingContext, laid out along Direction. Span is the gap
    /// between two items, along the direction.
    /// </summary>
    public class FlexRepeater : FlexLayout
    {
        /// <summary>
        /// Change callbacks run only when the value really changes, so setting the same source
        /// again neither re-subscribes nor rebuilds.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(FlexRepeater), null,
                propertyChanged: (b, o, n) => ((FlexRepeater)b).generator.SetItemsSource((IEnumerable)n));

        /// <summary>
        /// A new template throws away every existing item view, because SetItemTemplate clears the
        /// generator's entries.
        /// </summary>
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(FlexRepeater), null,
                propertyChanged: (b, o, n) => ((FlexRepeater)b).generator.SetItemTemplate((DataTemplate)n));

        public static readonly BindableProperty SpanProperty =
            BindableProperty.Create(nameof(Span), typeof(double), typeof(FlexRepeater), 0d,
                propertyChanged: (b, o, n) => ((FlexRepeater)b).generator.Refresh());

        readonly ItemsLayoutGenerator generator;

        public FlexRepeater()
        {
            // Items stack vertically unless the caller sets another direction; CreateSpacer reads
            // Direction each time it makes a spacer.
            Direction = FlexDirection.Column;
            // No decorate callback is passed, so item views keep the look their template gives
            // them.
            generator = new ItemsLayoutGenerator(this, CreateSpacer, null);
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

        /// <summary>Gap between two neighbouring items, in the layout's direction.</summary>
        public double Span
        {
            get => (double)GetValue(SpanProperty);
            set => SetValue(SpanProperty, value);
        }

        View CreateSpacer(int index)
        {
            // A Span of 0 or less returns null, which the generator takes to mean no spacer.
            if (Span <= 0)
            {
                return null;
            }

            // Example: with Direction Row and Span 8, the BoxView is 8 wide with height -1, left
            // unset; with Column it is 8 high instead.
            var horizontal = Direction == FlexDirection.Row || Direction == FlexDirection.RowReverse;
            return new BoxView
            {
                Color = Color.Transparent,
                HeightRequest = horizontal ? -1 : Span,
                WidthRequest = horizontal ? Span : -1
            };
        }
    }
}
