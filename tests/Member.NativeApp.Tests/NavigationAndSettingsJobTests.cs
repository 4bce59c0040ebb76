using System.Linq;
using FormsTextPlatform;
using Xamarin.Forms;
using Xunit;
using Xunit.Abstractions;

namespace Member.NativeApp.Tests
{
    public class NavigationAndSettingsJobTests
    {
        private readonly ITestOutputHelper output;
        public NavigationAndSettingsJobTests(ITestOutputHelper output) => this.output = output;

        [Fact]
        public void Explore()
        {
            using var app = new AppSession();
            app.SignIn("jsmith", "Harbor#2024");
            app.Do("tap menu");
            var s = TextPlatform.Invoke(() =>
            {
                var page = (Member.NativeApp.Views.HomePage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                var menu = (Element)typeof(SlideOverKit.MenuContainerPage).GetProperty("SlideMenu").GetValue(page);
                var sb = new System.Text.StringBuilder();
                foreach (var iv in menu.Descendants().OfType<Member.NativeApp.Views.Controls.IconView>())
                    sb.AppendLine($"{iv.Source?.GetType().Name} {(iv.Source as FileImageSource)?.File} ctx={iv.BindingContext?.GetType().Name}");
                return sb.ToString();
            });
            output.WriteLine(s);
        }
    }
}
