/*
 * Small string helpers for joining address parts and lowering the first letter.
 */
using System.Collections.Generic;
using System.Linq;

namespace Member.NativeApp.Helpers
{
    public static class TextHelper
    {
        public static string CountyCityStateZipCodeJoiner( string county, string city, string state, string zipcode )
        {
            var items = new List<string>() { county, city, state, zipcode };
            // Null or blank parts are dropped, so (null, "Austin", "TX", "") gives "Austin, TX".
            return string.Join( ", ", items.Where( item => !string.IsNullOrWhiteSpace( item ) ) );
        }
        public static string FirstCharToLowerCase( this string value )
        {
            // A null or empty string, or one whose first character is already lowercase, comes
            // back unchanged; otherwise only the first character changes.
            if ( string.IsNullOrEmpty( value )
                 || char.IsLower( value[0] ) )
                return value;

            return char.ToLower( value[0] ) + value.Substring( 1 );
        }      
    }
}
