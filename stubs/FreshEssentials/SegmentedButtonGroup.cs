// Stand-in for FreshEssentials' segmented button group: a row of buttons, one per SegmentedButton, that sets SelectedIndex (no registry serves it here).
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace FreshEssentials
{
    public class SegmentedButtonGroup : StackLayout
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SegmentedButtonGroup), 0, BindingMode.TwoWay, propertyChanged: Changed);
        public static readonly BindableProperty OnColorProperty = BindableProperty.Create(nameof(OnColor), typeof(Color), typeof(SegmentedButtonGroup), Color.Default, propertyChanged: Changed);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(int), typeof(SegmentedButtonGroup), 0, propertyChanged: Changed);

        public SegmentedButtonGroup()
        {
            Orientation = StackOrientation.Horizontal;
            Spacing = 0;
            SegmentedButtons.CollectionChanged += (s, e) => Build();
        }

        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public Color OnColor { get => (Color)GetValue(OnColorProperty); set => SetValue(OnColorProperty, value); }
        public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public ObservableCollection<SegmentedButton> SegmentedButtons { get; } = new ObservableCollection<SegmentedButton>();

        static void Changed(BindableObject b, object o, object n) => ((SegmentedButtonGroup)b).Build();

        void Build()
        {
            Children.Clear();
            for (var i = 0; i < SegmentedButtons.Count; i++)
            {
                var index = i;
                var selected = i == SelectedIndex;
                Children.Add(new Button
                {
                    Text = selected ? $"[{SegmentedButtons[i].Title}]" : SegmentedButtons[i].Title,
                    BackgroundColor = selected ? OnColor : Color.Transparent,
                    CornerRadius = CornerRadius,
                    Command = new Command(() => SelectedIndex = index)
                });
            }
        }
    }

    public class SegmentedButton
    {
        public string Title { get; set; }
    }
}
