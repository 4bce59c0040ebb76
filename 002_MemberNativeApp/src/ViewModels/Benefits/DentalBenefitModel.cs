using System.Linq;

namespace Member.NativeApp.ViewModels.Benefits
{
    using Member = SELREBEX.Foundation.Member.DataContracts.UserModels.Member;

    /// <summary>
    /// Dental tile: adult and pediatric dental rows of the whole household, so the tile stays open
    /// while any listed member is covered, even when the signed-in member is not.
    /// </summary>
    public class DentalBenefitModel : BenefitModel
    {
        public DentalBenefitModel(Member currentMember) : base(currentMember)
        {
        }

        public override bool IsDisabled => CoverageInformation == null || CoverageInformation.All(x => !x.IsCovered);
    }
}
