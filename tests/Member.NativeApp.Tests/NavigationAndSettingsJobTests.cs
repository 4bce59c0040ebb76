using System.Reflection;
using FormsTextPlatform;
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
            var sw=System.Diagnostics.Stopwatch.StartNew(); app.SignIn("jsmith", "Harbor#2024"); output.WriteLine("signin "+sw.ElapsedMilliseconds); sw.Restart(); app.Do("tap menu"); output.WriteLine("menu "+sw.ElapsedMilliseconds);sw.Restart(); app.Do("tap Settings"); output.WriteLine("settings "+sw.ElapsedMilliseconds);
            var t = typeof(TextPlatform);
            for (int i = 0; i < 5; i++)
            {
                var ctx = t.GetField("context", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                var ops = ctx.GetType().GetField("Ops").GetValue(ctx);
                var timers = (System.Collections.ICollection)t.GetField("timers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                output.WriteLine($"pending={t.GetField("pending", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)} ops={ops} timers={timers.Count}");
                System.Threading.Thread.Sleep(1000);
            }
        }
    }
}
