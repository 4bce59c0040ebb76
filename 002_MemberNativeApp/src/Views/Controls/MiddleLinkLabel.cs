/*
 * Renders a label whose text may hold a "{token.Link(...)}" marker. The enclosed words appear as a
 * tappable link, and tapping them opens a tooltip modal. Whenever SourceText is set to a non-empty
 * value, its change callback splits the text on the marker. If no marker is found, the text is
 * shown as it is. Otherwise spans for the text before, inside and after the marker are assembled
 * into FormattedText.
 */
using Member.NativeApp.Helpers;
using Member.NativeApp.Views.Tooltips;
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    public class MiddleLinkLabel : Label
    {
        #region BindableProperty

        public static readonly BindableProperty SourceTextProperty = BindableProperty.Create(nameof(SourceText), typeof(string), typeof(MiddleLinkLabel), string.Empty,
            propertyChanged: OnSourceTextChanged);
        /// <summary>
        /// The default is read from the application resources when the static fields are
        /// initialized, so a "LinkColor" entry must exist before this type is first used.
        /// </summary>
        public static readonly BindableProperty LinkColorProperty = BindableProperty.Create(nameof(LinkColor), typeof(Color), typeof(MiddleLinkLabel), (Color)Application.Current.Resources["LinkColor"]);
        public static readonly BindableProperty ModalPageTitleProperty = BindableProperty.Create(nameof(ModalPageTitle), typeof(string), typeof(MiddleLinkLabel), string.Empty);
        public static readonly BindableProperty ModalPageDescriptionProperty = BindableProperty.Create(nameof(ModalPageDescription), typeof(string), typeof(MiddleLinkLabel), string.Empty);

        #endregion   

        #region Property

        public string SourceText
        {
            get => (string)GetValue(SourceTextProperty);
            set
            {
                // Equal values return early, so no duplicate property-changed notification is
                // raised.
                if (SourceText == value)
                    return;

                SetValue(SourceTextProperty, value);
                OnPropertyChanged(nameof(SourceText));
            }
        }

        public Color LinkColor
        {
            get => (Color)GetValue(LinkColorProperty);
            set
            {
                if (LinkColor == value)
                    return;

                SetValue(LinkColorProperty, value);
                OnPropertyChanged(nameof(LinkColor));
            }
        }

        public string ModalPageTitle
        {
            get => (string)GetValue(ModalPageTitleProperty);
            set
            {
                if (ModalPageTitle == value)
                    return;

                SetValue(ModalPageTitleProperty, value);
                OnPropertyChanged(nameof(ModalPageTitle));
            }
        }

        public string ModalPageDescription
        {
            get => (string)GetValue(ModalPageDescriptionProperty);
            set
            {
                if (ModalPageDescription == value)
                    return;

                SetValue(ModalPageDescriptionProperty, value);
                OnPropertyChanged(nameof(ModalPageDescription));
            }
        }
        #endregion  

        private static void OnSourceTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (MiddleLinkLabel)bindable;
            // A null or empty value rebuilds nothing, so whatever text was shown before stays on
            // screen.
            if (!string.IsNullOrEmpty((string)newValue))
                control.CreateMiddleLinkLabel();
        }

        private void CreateMiddleLinkLabel()
        {
            // For example, "Read {token.Link(terms)} now" splits into "Read ", "terms" and " now".
            string[] textArray = GetSplipText(SourceText);

            // Null means no opening marker was found, so plain Text is used instead of spans.
            if (textArray == null)
            {
                Text = SourceText;
                return;
            }

            var formatText = new FormattedString();

            // NormalText
            formatText.Spans.Add(new Span
            {
                Text = textArray[0],
                Style = Style,
                TextColor = TextColor
            });

            // LinkText
            var linkSpan = new Span();
            // The link span gets LinkColor instead of the label's Style and TextColor, and it
            // alone carries the tap handler.
            linkSpan.Text = textArray[1];
            linkSpan.TextColor = LinkColor;
            linkSpan.GestureRecognizers.Add(new TapGestureRecognizer(LinkAction));
            formatText.Spans.Add(linkSpan);

            // AfterLinkText
            if (textArray.Length > 2)
            {
                // A trailing piece exists only when the text splits into three or more parts. "Go
                // {token.Link(here" yields just two parts, so no trailing span is added.
                formatText.Spans.Add(new Span
                {
                    Text = textArray[2],
                    Style = Style,
                    TextColor = TextColor
                });
            }

            FormattedText = formatText;
        }

        private string[] GetSplipText(string source, string[] newSeparators = null)
        {
            // Callers can pass their own separators. Without them, the opening marker and ")}" are
            // used.
            string[] separators = newSeparators ?? new string[] { "{token.Link(", ")}" };
            var splitText = source.Split(separators, System.StringSplitOptions.None);
            // A single element means neither separator occurred.
            return (splitText == null || splitText.Length <= 1) ? null : splitText;
        }

        private void LinkAction(View arg1, object arg2)
        {
            // The modal shows ModalPageDescription with a "CLOSE" button and ModalPageTitle as its
            // title, read when the tap happens.
            NavigationHelper.OpenModal(new DescriptionTooltip(ModalPageDescription, null, "CLOSE")
            {
                Title = ModalPageTitle
            });
        }
    }
}
