/*
 * A menu entry with a title, a page name and an image name, implementing IMenuItem.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Content
{
  public class MenuItem : IMenuItem
  {
    public string Title { get; set; }

    public string Page_Name { get; set; }

    public string Image_Name { get; set; }
  }
}
