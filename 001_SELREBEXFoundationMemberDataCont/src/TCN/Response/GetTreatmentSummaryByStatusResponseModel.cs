/*
 * Treatment summary response: GetTreatmentSummaryByStatusResponseModel lists Summary entries under
 * TreatmentVO. Each entry has ids, a name, short and long descriptions, a region level, a
 * treatment type, an age range and the applicable gender. Aliases wraps a list of TreatmentAliasVO
 * text entries, each with a TreatmentName flag.
 */
using System;
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.TCN.Response
{
    [System.Serializable]
    public class Alias
    {
        public IEnumerable<TreatmentAliasVO> TreatmentAliasVO { get; set; }
    }

    [System.Serializable]
    public class Summary
    {
        public string Id { get; set; }
        public string MedicalDocumentId { get; set; }
        public string Name { get; set; }
        public string ShortDesc { get; set; }
        public Alias Aliases { get; set; }
        public string LongDesc { get; set; }
        public string LowestRegionLevel { get; set; }
        public string TreatmentType { get; set; }
        /// <summary>
        /// These are non-nullable ints, so a missing age bound reads as 0.
        /// </summary>
        public int AgeRangeHigh { get; set; }
        public int AgeRangeLow { get; set; }
        public string GenderApplicable { get; set; }
    }

    public class GetTreatmentSummaryByStatusResponseModel : Base.BaseTCNResponseModel
    {
        public IEnumerable<Summary> TreatmentVO { get; set; }
    }

    public class TreatmentAliasVO
    {
        public string Text { get; set; }
        public bool TreatmentName { get; set; }
    }
}
