using System.Collections.Generic;
using SegmentedControl.FormsPlugin.Abstractions;

namespace Member.NativeApp.Models.DataContracts
{
    /// <summary>
    /// One phase of a copay-first plan: either a plain label and value, or a selector whose options
    /// each name the levels they disable.
    /// </summary>
    public class DeductiblePhaseModel
    {
        public bool SegmentedControl { get; set; }

        public string Description { get; set; }

        public string Label { get; set; }

        public string Value { get; set; }

        public List<DeductiblePhaseOption> SegementedControlChildrenCollection { get; set; } = new List<DeductiblePhaseOption>();
    }

    public class DeductiblePhaseOption : SegmentedControlOption
    {
        public List<string> LevelData { get; set; } = new List<string>();
    }
}
