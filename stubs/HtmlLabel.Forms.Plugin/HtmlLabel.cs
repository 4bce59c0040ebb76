// Stand-in for HtmlLabel.Forms.Plugin: a Label whose Text is HTML (TextType.Html) (no registry serves it here).
using Xamarin.Forms;

namespace LabelHtml.Forms.Plugin.Abstractions
{
    public class HtmlLabel : Label
    {
        public HtmlLabel() => TextType = TextType.Html;
    }
}
