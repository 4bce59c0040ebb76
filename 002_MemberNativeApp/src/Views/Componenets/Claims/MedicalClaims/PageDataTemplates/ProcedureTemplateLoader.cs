/*
 * Builds in code the list cell for one procedure of a medical claim form, binding each control by
 * path name to the row item's properties. Labels get their text from a dictionary converter under
 * a shared key prefix, and error labels show only while their flag property is true. Converters,
 * styles and colours are looked up first in the owning ProceduresView's resources, then in the
 * application's, so root must be set before LoadDataTemplate runs.
 */
using System;
using Member.NativeApp.Behaviors;
using Member.NativeApp.Triggers;
using Member.NativeApp.Views.Controls;
using Xamarin.Forms;

namespace Member.NativeApp.Views.Componenets.Claims.MedicalClaims.PageDataTemplates
{
    /// <summary>
    /// Item template of the procedures list: dates of service, code, charges and description of
    /// one procedure, with the errors its validation sets.
    /// </summary>
    internal class ProcedureTemplateLoader
    {
        /// <summary>
        /// Prefix of every dictionary key here: Title("endDateTitle") asks the converter for
        /// claims.medicalClaimsForm.proceduresTab.endDateTitle.
        /// </summary>
        const string Keys = "claims.medicalClaimsForm.proceduresTab.";

        internal object[] parentValues;
        /// <summary>
        /// FindResource searches this view's resources first and dereferences it without a check,
        /// so it must be set before a cell is built.
        /// </summary>
        internal ProceduresView root;

        /// <summary>
        /// Each call makes a fresh set of controls, so no control is shared between rows.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var layout = new StackLayout { Padding = new Thickness(0, 16, 0, 16), Spacing = 5 };

            var header = new StackLayout { Orientation = StackOrientation.Horizontal };
            header.Children.Add(Title("procedureTitle"));
            var remove = new ImageButton { Source = "trashIcon", BackgroundColor = Color.Transparent, HeightRequest = 17, WidthRequest = 17, HorizontalOptions = LayoutOptions.EndAndExpand };
            // The trash icon runs the RemoveCommand of the row's item.
            remove.SetBinding(ImageButton.CommandProperty, "RemoveCommand");
            header.Children.Add(remove);
            layout.Children.Add(header);

            layout.Children.Add(Title("dateOfServiceTitle"));
            layout.Children.Add(CreateDatePicker("StartDate"));
            var oneDay = new StackLayout { Orientation = StackOrientation.Horizontal };
            var oneDaySwitch = new Switch();
            oneDaySwitch.SetBinding(Switch.IsToggledProperty, "IsOneDayProcedure");
            oneDay.Children.Add(oneDaySwitch);
            oneDay.Children.Add(Title("oneDayProcedureTitle"));
            layout.Children.Add(oneDay);
            var endDate = new StackLayout();
            // The end date block shows only while IsOneDayProcedure is false, because
            // NegateBooleanConverter inverts the flag.
            endDate.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsOneDayProcedure", converter: (IValueConverter)FindResource("NegateBooleanConverter")));
            endDate.Children.Add(Title("endDateTitle"));
            endDate.Children.Add(CreateDatePicker("EndDate"));
            layout.Children.Add(endDate);
            // Visible while the item's IsWrongDates is true; its text comes from the dictionary,
            // as the titles do.
            layout.Children.Add(Error("IsWrongDates", "wrongDatesMessage"));

            layout.Children.Add(Title("procedureCodeTitle"));
            // Limited to 10 characters; the charges field passes 0, which CreateEntry treats as no
            // limit.
            layout.Children.Add(CreateEntry("ProcedureCode", "Procedure code", 10));

            layout.Children.Add(Title("chargesTitle"));
            var charges = CreateEntry("Charges", "Charges", 0);
            charges.Keyboard = Keyboard.Numeric;
            charges.IsCurrency = true;
            charges.Behaviors.Add(new CurrencyBehavior());
            // The two triggers run the currency action when the field loses focus and when it
            // gains it, with IsFocus telling the action which case it is.
            charges.Triggers.Add(new EventTrigger { Event = nameof(VisualElement.Unfocused), Actions = { new CurrencyTriggerAction() } });
            charges.Triggers.Add(new EventTrigger { Event = nameof(VisualElement.Focused), Actions = { new CurrencyTriggerAction { IsFocus = true } } });
            layout.Children.Add(charges);
            layout.Children.Add(Error("IsEmptyCharges", "emptyChargesMessage"));

            layout.Children.Add(Title("descriptionTitle"));
            var description = new BorderedEditor { FontSize = 16, HeightRequest = 80, MaxLength = 300, Placeholder = "Description" };
            description.SetBinding(Editor.TextProperty, "ProcedureDescription");
            layout.Children.Add(description);
            var counter = new Label { HorizontalTextAlignment = TextAlignment.End, FontSize = 12 };
            // Binds to the description editor itself rather than to the item, and passes the
            // editor as the converter parameter.
            counter.SetBinding(Label.TextProperty, new Binding(nameof(Editor.Text), source: description, converter: (IValueConverter)FindResource("MaxLengthCounterConverter"), converterParameter: description));
            layout.Children.Add(counter);

            return new ViewCell { View = layout };
        }

        private Label Title(string key)
        {
            var label = new Label { FontSize = 16, VerticalOptions = LayoutOptions.Center, Style = (Style)FindResource("SemiBoldLabel") };
            // Path "." hands the whole item to DictionaryConverter; the converter parameter
            // carries the key that picks the text.
            label.SetBinding(Label.TextProperty, new Binding(".", converter: (IValueConverter)FindResource("DictionaryConverter"), converterParameter: Keys + key));
            return label;
        }

        private Label Error(string flag, string key)
        {
            var label = new Label { FontSize = 14, TextColor = (Color)FindResource("ErrorColor") };
            // The label is visible only while the named flag property on the item is true.
            label.SetBinding(VisualElement.IsVisibleProperty, flag);
            label.SetBinding(Label.TextProperty, new Binding(".", converter: (IValueConverter)FindResource("DictionaryConverter"), converterParameter: Keys + key));
            return label;
        }

        private static DatePicker CreateDatePicker(string path)
        {
            // A maximum of today keeps future dates out of reach; dates show month first, for
            // example 03/07/2024.
            var picker = new BorderedDatePicker { FontSize = 16, HeightRequest = 44, MaximumDate = DateTime.Today, Format = "MM/dd/yyyy" };
            // TwoWay so a picked date is written back to the item.
            picker.SetBinding(DatePicker.DateProperty, path, BindingMode.TwoWay);
            return picker;
        }

        private static CustomEntry CreateEntry(string path, string placeholder, int maxLength)
        {
            var entry = new CustomEntry { FontSize = 16, HeightRequest = 44, Placeholder = placeholder };
            // A maxLength of 0 or less leaves the entry's default length.
            if (maxLength > 0)
                entry.MaxLength = maxLength;
            entry.SetBinding(Entry.TextProperty, path, BindingMode.TwoWay);
            return entry;
        }

        private object FindResource(string key)
        {
            // Resources on the view take precedence over the application's.
            if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                return value;
            // A key found in neither place, or a missing application, gives null.
            return Application.Current != null && Application.Current.Resources.TryGetValue(key, out value) ? value : null;
        }
    }
}
