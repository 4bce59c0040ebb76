using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Member.NativeApp.Constants;
using Member.NativeApp.Utility;
using Member.NativeApp.ViewModels.MemberVM.Claims.GymReimbursement;

using Member.NativeApp.Views.Controls;
using Member.NativeApp.Views.Componenets.Claims.MedicalClaims;
using Member.NativeApp.RestClient.Enumerations;
using ContentType = Member.NativeApp.RestClient.Enumerations.ContentType;
using Member.NativeApp.Validation;

namespace Member.NativeApp.Views
{
    public partial class GymReimbursementAddPage : MemberBasePage
    {
        /// <summary>
        /// Exposed as a template rather than a view so each uploaded image gets its own item view.
        /// </summary>
        private DataTemplate UploadImageItemTemplate
        {
            // Each read builds a new DataTemplate, and its factory creates a fresh
            // UploadImageItemView for every receipt image item the list renders.
            get { return new DataTemplate(() => new UploadImageItemView()); }
        }
    }
}
