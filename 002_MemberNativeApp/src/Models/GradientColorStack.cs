/*
 * A StackLayout that carries start and end colors; each setter raises PropertyChanged only when
 * the color actually changes.
 */
using Xamarin.Forms;

namespace Member.NativeApp.Models
{
    public class GradientColorStack : StackLayout
    {
        private Color beginColor, endColor;

        public Color StartColor
        {
            get => beginColor;
            set
            {
                if ( beginColor == value )
                    return;

                beginColor = value;
                // With no argument, OnPropertyChanged takes the caller's name, which here is
                // StartColor.
                OnPropertyChanged();
            }
        }

        public Color EndColor
        {
            get => endColor;
            set
            {
                if ( endColor == value )
                    return;

                endColor = value;
                OnPropertyChanged();
            }
        }
    }
}
