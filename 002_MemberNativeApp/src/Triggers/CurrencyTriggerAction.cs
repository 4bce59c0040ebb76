/*
 * Reformats the text of an Entry as currency when the field is not focused, and shows it as bare
 * digits while it is being edited, so the user edits a plain number and sees a currency string
 * afterwards.
 */
using System;
using Member.NativeApp.Services;
using Xamarin.Forms;

namespace Member.NativeApp.Triggers
{
    public class CurrencyTriggerAction : TriggerAction<Entry>
    {

        public bool IsFocus { set; get; }

        protected override void Invoke(Entry sender)
        {
            try
            {
                if (sender != null && !string.IsNullOrEmpty(sender.Text))
                {
                    // Dollar signs and thousands separators are stripped first, so text that was
                    // formatted earlier can be parsed again.
                    string text = sender.Text.Replace("$", string.Empty).Replace(",", string.Empty);

                    if (!sender.IsFocused)
                    {
                        decimal amount = 0;
                        // If parsing fails, amount stays 0, so text that is not a number is shown
                        // as zero currency.
                        decimal.TryParse(text, out amount);
                        string formattedText = amount.ToString("C");

                        // Cents are dropped when the digits exceed ten characters. For example,
                        // 12345678.50 becomes "$12,345,678.50", whose stripped form has 11
                        // characters.
                        if (formattedText.Replace("$", string.Empty).Replace(",", string.Empty).Length > 10)
                        {
                            formattedText = formattedText.Replace(".00", string.Empty);

                            // This second length check counts the symbol and separators. The
                            // example rounds to even, 12345678, and shows "$12,345,678".
                            if (formattedText.Length > 10)
                            {
                                formattedText = Math.Round(amount).ToString("C").Replace(".00", string.Empty);
                            }
                        }

                        sender.Text = formattedText;
                    }
                    else
                    {
                        sender.Text = text;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerService.ShowExceptionStackTrace(ex);
            }
        }
    }
}
