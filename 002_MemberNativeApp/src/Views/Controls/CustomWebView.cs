/*
 * Extends WebView with a bindable string Uri property, whose setter stores a new value and raises
 * a change notification only when the value differs.
 */
using System;
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    public class CustomWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(propertyName: "Uri", returnType: typeof(string), declaringType: typeof(CustomWebView), defaultValue: default(string));

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set
            {
                // Uses an ordinal comparison, so a case-only difference counts as a change, while
                // two nulls count as equal and return early.
                if (string.Equals(Uri, value, StringComparison.Ordinal))
                    return;

                SetValue(UriProperty, value);
                OnPropertyChanged(nameof(Uri));
            }
        }

        public CustomWebView()
        {

        }
    }
}
