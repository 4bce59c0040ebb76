/*
 * Subclasses Button without adding members; its constructor is empty.
 */
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    public class CustomButton : Button
    {
        public CustomButton()
        {

        }
    }
}
