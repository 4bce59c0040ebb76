using System.Linq;
using SELREBEX.Foundation.Member.DataContracts.TCN.Response;

namespace Member.NativeApp.ViewModels.TreatmentCost
{
    /// <summary>
    /// A treatment as listed for selection. Alias holds the alias texts separated by '|', so a
    /// search term can be matched against each part.
    /// </summary>
    public class SummaryViewModel
    {
        public SummaryViewModel(Summary summary)
        {
            Id = summary.Id;
            Name = summary.Name ?? string.Empty;
            ShortDesc = summary.ShortDesc ?? string.Empty;
            Alias = string.Join("|", summary.Aliases?.TreatmentAliasVO?.Select(a => a.Text) ?? Enumerable.Empty<string>());
            SortField = Name;
        }

        public string Id { get; }

        public string Name { get; }

        public string ShortDesc { get; }

        public string Alias { get; }

        public string SortField { get; set; }
    }
}
