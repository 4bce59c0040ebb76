/*
 * Extends the standard text entry with appearance settings: a border colour, width and corner
 * radius, a curved-corner switch, a currency flag and a right-side icon name. RightIcon and
 * BorderColor are bindable properties stored through GetValue/SetValue, and the other four
 * settings are backed by private fields. Every setter returns early when the new value equals the
 * current one and otherwise raises PropertyChanged for that property, so listeners see only real
 * changes.
 */
using System;
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    public class CustomEntry : Entry
    {
        /// <summary>
        /// Until they are set, the border width is 1 and the corner radius is 3.
        /// </summary>
        private int borderWidth = 1;
        private double cornerRadius = 3;
        private bool isCurvedCornersEnabled;

        public static readonly BindableProperty RightIconProperty =
            BindableProperty.Create(
                propertyName: "RightIcon",
                returnType: typeof(string),
                declaringType: typeof(CustomEntry),
                defaultValue: default(string),
                defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(
                propertyName: "BorderColor",
                returnType: typeof(Color),
                declaringType: typeof(Color),
                defaultValue: Color.FromHex("#c6ccd2"),
                defaultBindingMode: BindingMode.TwoWay);

        public Color BorderColor
        {
            get => (Color) GetValue(BorderColorProperty);
            set
            {
                if (BorderColor == value)
                    return;

                SetValue(BorderColorProperty, value);
                OnPropertyChanged(nameof(BorderColor));
            }
        }

        /// <summary>
        /// This property is backed by a field and is not bindable, so it cannot be the target of a
        /// data binding and can only be assigned directly. The same holds for CornerRadius,
        /// IsCurvedCornersEnabled and IsCurrency.
        /// </summary>
        public int BorderWidth
        {
            get => borderWidth;
            set
            {
                if (borderWidth == value)
                    return;

                borderWidth = value;
                OnPropertyChanged(nameof(BorderWidth));
            }
        }
        public double CornerRadius
        {
            get => cornerRadius;
            set
            {
                // This is an exact double comparison, so 3 and 3.0000001 count as different values
                // and raise a notification.
                if (cornerRadius == value)
                    return;

                cornerRadius = value;
                OnPropertyChanged(nameof(CornerRadius));
            }
        }

        public bool IsCurvedCornersEnabled
        {
            get => isCurvedCornersEnabled;
            set
            {
                if (isCurvedCornersEnabled == value)
                    return;

                isCurvedCornersEnabled = value;
                OnPropertyChanged(nameof(IsCurvedCornersEnabled));
            }
        }

        private bool isCurrency;

        public bool IsCurrency
        {
            get { return isCurrency; }
            set
            {
                if (isCurrency == value)
                {
                    return;
                }

                isCurrency = value;
                OnPropertyChanged(nameof(IsCurrency));
            }
        }

        public string RightIcon
        {
            get { return (string) GetValue(RightIconProperty); }
            set
            {
                // The comparison is ordinal, so "Icon" and "icon" are treated as different values.
                if (string.Equals(RightIcon, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetValue(RightIconProperty, value);
                OnPropertyChanged(nameof(RightIcon));
            }
        }
    }
}
