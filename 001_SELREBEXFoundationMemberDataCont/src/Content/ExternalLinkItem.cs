/*
 * Pairs a link title with its URL string.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Content
{
  public class ExternalLinkItem
  {
    public string Title { get; set; }

    public string URL { get; set; }
  }
}
