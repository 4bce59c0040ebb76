/*
 * Adds a visible AlertMessage to the given layout; its text is the localized prior-to-eligibility
 * message followed by the user's eligibility start date.
 */
using System.Globalization;
using Member.NativeApp.Content;
using Member.NativeApp.Services;
using Member.NativeApp.Views.Controls;
using Xamarin.Forms;

namespace Member.NativeApp.Helpers
{
    public static class PriorToEligibiliyContentHelper
    {
        public static void AddPriorToEligibilityMessage( StackLayout container, Thickness thickness = default )
        {
            // The date is always formatted in en-US as a short month name, a two-digit day and a
            // four-digit year; with no start date the message ends in a trailing space.
            string eligibilityDate =
                    UserProvider.Current.EligibilityStartDate?.ToString( "MMM dd, yyyy", new CultureInfo( "en-US" ) ) ??
                    string.Empty;

            var alertMessage = new AlertMessage
            {
                Margin = thickness,
                Message = ContentProvider.Current.Dictionaries["global.priorToEligibilityAlert"] + " " + eligibilityDate,
                IsVisible = true
            };

            container.Children.Add( alertMessage );
        }
    }
}
