// Stand-in for SegmentedControl.FormsPlugin: a row of buttons, one per option, raising ValueChanged with the chosen index (no registry serves it here).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace SegmentedControl.FormsPlugin.Abstractions
{
    public class SegmentedControl : ContentView
    {
        public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(SegmentedControl), Color.Default, propertyChanged: Changed);
        public static readonly BindableProperty SelectedTextColorProperty = BindableProperty.Create(nameof(SelectedTextColor), typeof(Color), typeof(SegmentedControl), Color.Default, propertyChanged: Changed);
        public static readonly BindableProperty DisabledColorProperty = BindableProperty.Create("DisabledColor", typeof(Color), typeof(SegmentedControl), Color.Default);
        public static readonly BindableProperty SelectedSegmentProperty = BindableProperty.Create(nameof(SelectedSegment), typeof(int), typeof(SegmentedControl), 0, BindingMode.TwoWay, propertyChanged: SelectionChanged);

        IList<SegmentedControlOption> children;
        bool quiet;

        public SegmentedControl() => Children = new ObservableCollection<SegmentedControlOption>();

        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        public Color TintColor { get => (Color)GetValue(TintColorProperty); set => SetValue(TintColorProperty, value); }
        public Color SelectedTextColor { get => (Color)GetValue(SelectedTextColorProperty); set => SetValue(SelectedTextColorProperty, value); }
        public Color DeselectedTextColor { get; set; }
        public int SelectedSegment { get => (int)GetValue(SelectedSegmentProperty); set => SetValue(SelectedSegmentProperty, value); }

        public IList<SegmentedControlOption> Children
        {
            get => children;
            set
            {
                if (children is INotifyCollectionChanged old) old.CollectionChanged -= OnChildrenChanged;
                children = value ?? new ObservableCollection<SegmentedControlOption>();
                if (children is INotifyCollectionChanged now) now.CollectionChanged += OnChildrenChanged;
                var selected = -1;
                for (var i = 0; i < children.Count; i++) if (children[i].IsSelected) selected = i;
                quiet = true;
                if (selected >= 0) SelectedSegment = selected;
                quiet = false;
                Build();
            }
        }

        void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e) => Build();

        static void Changed(BindableObject b, object o, object n) => ((SegmentedControl)b).Build();

        static void SelectionChanged(BindableObject b, object o, object n)
        {
            var control = (SegmentedControl)b;
            control.Build();
            if (!control.quiet) control.ValueChanged?.Invoke(control, new ValueChangedEventArgs { NewValue = (int)n });
        }

        void Build()
        {
            if (children == null) return;
            var row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
            for (var i = 0; i < children.Count; i++)
            {
                var index = i;
                var selected = i == SelectedSegment;
                // In this stub each segment is a plain Button, and the selected one gets square
                // brackets around its text, which the plugin, drawing a native segmented control,
                // does not add; screen checks in the tests rely on these brackets.
                row.Children.Add(new Button
                {
                    Text = selected ? $"[{children[i].Text}]" : children[i].Text,
                    BackgroundColor = selected ? TintColor : Color.Transparent,
                    TextColor = selected ? SelectedTextColor : DeselectedTextColor,
                    Command = new Command(() => SelectedSegment = index)
                });
            }
            Content = row;
        }
    }

    public class SegmentedControlOption
    {
        public string Text { get; set; }
        public bool IsSelected { get; set; }
    }

    public class ValueChangedEventArgs : EventArgs
    {
        public int NewValue { get; set; }
    }
}
