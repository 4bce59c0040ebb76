/*
 * Content for a modal dialog: an identifier, a title and body text.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class ModalWindow
  {
    public string ModalId { get; set; }

    public string Title { get; set; }

    public string Body { get; set; }
  }
}
