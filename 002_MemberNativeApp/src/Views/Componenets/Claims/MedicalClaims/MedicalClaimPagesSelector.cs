/*
 * Chooses which of five settable DataTemplates renders a medical claim page by the page view
 * model's PageNumber, so the page order is fixed here: patients, procedures, attachments,
 * provider, signature.
 */
using Member.NativeApp.ViewModels.Claims.MedicalClaims;
using Xamarin.Forms;

namespace Member.NativeApp.Views.Componenets.Claims.MedicalClaims
{
   public class MedicalClaimPagesSelector : DataTemplateSelector
    {
        public DataTemplate PatientsPage { get; set; }
        public DataTemplate ProceduresPage { get; set; }
        public DataTemplate AttachmentsPage { get; set; }
        public DataTemplate ProviderPage { get; set; }
        public DataTemplate SignaturePage { get; set; }
        /// <summary>
        /// Each item must be a BaseMedicalClaimPageViewModel; for example, an item with PageNumber
        /// 2 gets AttachmentsPage.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            switch ((item as BaseMedicalClaimPageViewModel ).PageNumber)
            {
                case 0:
                    return PatientsPage;
                   
                case 1:
                    return ProceduresPage;
                  
                case 2:
                    return AttachmentsPage;
                    
                case 3:
                    return ProviderPage;
                   
                case 4:
                    return SignaturePage;


                // Any page number outside 0 to 4 gets no template.
                default:
                    return null;
            }
            
        }
    }
}
