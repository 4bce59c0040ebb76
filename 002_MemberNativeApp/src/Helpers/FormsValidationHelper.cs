/*
 * Provides an unfocus command that runs validation on a ValidatedInput<string> parameter only when
 * its value is not empty; each read of the property builds a new Command.
 */
using System.Windows.Input;
using Member.NativeApp.Validation;
using Xamarin.Forms;

namespace Member.NativeApp.Helpers
{
    public static class FormsValidationHelper
    {
        public static ICommand DefaultEntryFocusOut => new Command( ( object e ) =>
        {
            if ( !string.IsNullOrEmpty( ( e as ValidatedInput<string> ).Value ) )
            {
                e = ValidationHelper.Validate( e as ValidatedInput<string> ); //validate only non empty fields
            }
        } );
    }
}
