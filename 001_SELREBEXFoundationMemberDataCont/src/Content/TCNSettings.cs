/*
 * Controls TCN through two flags, gives the excluded groups and program types as single strings,
 * and holds the domestic network notes.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Content
{
  public class TCNSettings
  {
    public bool EnableTCN { get; set; }

    public bool ActivateTCN { get; set; }

    public string ExlcudedGroups { get; set; }

    public string ExlcudedProgramTypes { get; set; }

    public DomesticNetworkAdditionalNotesModel DomesticNetworkAdditionalNotes { get; set; }
  }
}
