using System;
using System.Globalization;
using System.Windows.Input;
using Member.NativeApp.ViewModels.General;
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    /// <summary>
    /// One option of a radio group, for a CheckBoxViewModel: a radio mark that follows IsSelected
    /// and the option's Name. Tapping an option that is not selected runs its SelectCommand (the
    /// view model selects it and runs its click actions); tapping the selected option does nothing.
    /// </summary>
    public class RadioButtonListItem : StackLayout
    {
        public const string SelectedMark = "(x)";
        public const string UnselectedMark = "( )";

        public RadioButtonListItem(CheckBoxViewModel viewModel)
        {
            ViewModel = viewModel;
            BindingContext = viewModel;
            Orientation = StackOrientation.Horizontal;
            Spacing = 8;
            Padding = new Thickness(0, 6, 0, 6);

            var mark = new Label
            {
                FontSize = 16,
                VerticalOptions = LayoutOptions.Center,
                TextColor = ControlResources.Get("VioletLabelColor", Color.FromHex("#671F69"))
            };
            mark.SetBinding(Label.TextProperty, new Binding("IsSelected", converter: new RadioMarkConverter()));
            Children.Add(mark);

            var name = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            name.SetBinding(Label.TextProperty, new Binding("Name"));
            Children.Add(name);

            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(Select) });
        }

        public CheckBoxViewModel ViewModel { get; }

        /// <summary>Selects this option, as a tap does.</summary>
        public void Select()
        {
            if (ViewModel == null || ViewModel.IsSelected)
            {
                return;
            }

            ICommand command = ViewModel.SelectCommand;
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        sealed class RadioMarkConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
                value is bool selected && selected ? SelectedMark : UnselectedMark;

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
                throw new NotSupportedException();
        }
    }
}
