/*
 * Defines shared colors; CoralColor is parsed from its hex string once, when the class is first
 * used.
 */
using Xamarin.Forms;

namespace Member.NativeApp.Constants
{
    public static class ConstantColor
    {
        public static readonly Color CoralColor = Color.FromHex("#EE7C03");
        public static readonly Color WhiteColor = Color.White;
        public static readonly Color BlackColor = Color.Black;
    }
}
