using System;
using System.Windows.Input;
using SELREBEX.Foundation.Member.DataContracts.Content;
using Member.NativeApp.Views;
using Member.NativeApp.Services;
using Xamarin.Forms;

namespace Member.NativeApp.Models
{
    /// <summary>
    /// Side-menu entry. Page_Name is resolved to a view type under Member.NativeApp.Views.
    /// </summary>
    public class UIMenuItem : IMenuItem
    {
        public static Type GetTargetPageTypeByPageName(string pageName)
        {
            try
            {
                // The name must match a type name in that namespace. An unknown name makes
                // Type.GetType return null rather than throw, so HomePage is used then as well as
                // when an exception occurs.
                return Type.GetType("Member.NativeApp.Views." + pageName) ?? typeof(HomePage);
            }
            catch (Exception exception)
            {
                ErrorHandlerService.ShowExceptionStackTrace(exception);
                return typeof(HomePage);
            }
        }

        public string? Title { get; set; }

        public string? Image_Name { get; set; }

        public string? Page_Name { get; set; }

        public ImageSource? Image => ImageSource.FromFile(Image_Name);

        public ICommand? Command { get; set; }
    }
}
