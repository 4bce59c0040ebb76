/*
 * Declares a CheckBox subclass that adds no members or behaviour.
 */
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    public class NotRedrawnCheckBox : CheckBox
    {
        
    }
}
