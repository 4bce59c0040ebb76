/*
 * Holds the text of one bullet list entry.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Content
{
  public class BulletListItem
  {
    public string Text { get; set; }
  }
}
