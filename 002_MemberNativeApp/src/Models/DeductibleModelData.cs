using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Member.NativeApp.Models.DataContracts
{
    /// <summary>
    /// The phases of a copay-first plan, in display order.
    /// </summary>
    public class DeductibleModelData
    {
        public List<DeductiblePhaseModel> ModelListData { get; set; } = new List<DeductiblePhaseModel>();
    }

    public static class DeductibleLevelExtensions
    {
        /// <summary>
        /// Disables every element, at any depth, whose StyleId is one of the given levels and
        /// enables the others.
        /// </summary>
        public static void DisabledLevelChangeEvent(this IReadOnlyList<Element> children, string[] disabledLevels)
        {
            foreach (var child in children)
            {
                if (child is VisualElement view && !string.IsNullOrEmpty(view.StyleId))
                    view.IsEnabled = !disabledLevels.Contains(view.StyleId);
                ((IElementController)child).LogicalChildren.DisabledLevelChangeEvent(disabledLevels);
            }
        }
    }
}
