using Xamarin.Forms;

namespace Member.NativeApp.Views.Componenets.Claims
{
    /// <summary>
    /// Item template of a claim section's line items: the section that owns it builds each cell.
    /// </summary>
    internal class LineItemTemplate
    {
        internal object[] parentValues;
        internal ContentView root;

        internal object LoadDataTemplate()
        {
            return root is ClaimAdjusmentView adjusmentView
                ? adjusmentView.CreateAdjustmentCell()
                : ((ClaimDetailsServicesSectionView)root).CreateLineItemCell();
        }
    }
}
