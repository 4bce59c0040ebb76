// Stand-in for Plugin.CurrentActivity: hands out the one application context (no registry serves it here).
using Android.Content;

namespace Plugin.CurrentActivity
{
    public static class CrossCurrentActivity
    {
        public static CurrentActivityImplementation Current { get; } = new CurrentActivityImplementation();
    }

    public sealed class CurrentActivityImplementation
    {
        public Context AppContext { get; } = new Context();
    }
}
