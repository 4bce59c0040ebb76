/*
 * Maps each set of domestic network identifiers to a shared note text, one
 * DomesticNetworkNoteModel per note, gathered in a single list.
 */
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.Content
{
  public class DomesticNetworkAdditionalNotesModel
  {
    public IEnumerable<DomesticNetworkNoteModel> DomesticNetworkNotes { get; set; }
  }

  public class DomesticNetworkNoteModel
  {
    public IEnumerable<string> DomesticNetworkIds { get; set; }

    public string DomesticNetworkText { get; set; }
  }
}
