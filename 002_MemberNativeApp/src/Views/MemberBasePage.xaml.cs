/*
 * Declares a page type that derives from Xamarin.Forms ContentPage and adds no behaviour of its
 * own, so it acts like a plain ContentPage.
 */
using Member.NativeApp.Content;
using Member.NativeApp.Models;
using Member.NativeApp.Validation;
using Member.NativeApp.ViewModels;
using FreshEssentials;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace Member.NativeApp.Views
{
    //
    // Summary:
    //     Base class for all Xamarin.Forms Views.
    public class MemberBasePage : ContentPage
    {

        /// <summary>
        /// Does nothing beyond the implicit base ContentPage constructor call.
        /// </summary>
        public MemberBasePage()
        {

        }

    }
}
