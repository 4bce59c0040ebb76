using Member.NativeApp.Services.TreatmentCost;

namespace Member.NativeApp.ViewModels.TreatmentCost
{
    /// <summary>
    /// The search component shows the same member and treatment choice as the select page.
    /// </summary>
    public class TreatmentCostSearchViewModel : TreatmentCostSelectViewModel
    {
        public TreatmentCostSearchViewModel(ITreatmentCostService treatmentCostService) : base(treatmentCostService)
        {
        }
    }
}
