/*
 * Content for a templated page: title, subtitle, description, bullet list strings, a notice, and a
 * button's text and link.
 */
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.Content {
  public class TemplatedView {
    public string Title { get; set; }

    public IEnumerable<string> Bullet_List { get; set; }

    public string Button_Link { get; set; }

    public string Notice { get; set; }

    public string Subtitle { get; set; }

    public string Button_Text { get; set; }

    public string Description { get; set; }
  }
}
