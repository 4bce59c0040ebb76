/*
 * Measures a view against the current size of its parent RelativeLayout, and holds the safe-area
 * insets as app-wide static values.
 */
using Xamarin.Forms;

namespace Member.NativeApp.Helpers
{
    public static class StyleHelper
    {
        public static double GetActualRelativeWidth( this RelativeLayout parent, View view )
        {
            // Returns the size Measure requests, not the laid-out width; before layout the
            // parent's Width and Height are still -1.
            return view.Measure( parent.Width, parent.Height ).Request.Width;
        }

        /// <summary>
        /// Unlike the width variant, this is not an extension method.
        /// </summary>
        public static double GetActualRelativeHeight( RelativeLayout parent, View view )
        {
            return view.Measure( parent.Width, parent.Height ).Request.Height;
        }

        public static float SafeAreaUpperInset { get; set; }

        public static float SafeAreaBottomInset { get; set; }
    }
}
