using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    /// <summary>
    /// Reads an application resource (colour or style) with a fallback, so a control can be built
    /// before the application's resources are loaded, or without them.
    /// </summary>
    internal static class ControlResources
    {
        public static T Get<T>(string key, T fallback)
        {
            var resources = Application.Current?.Resources;
            if (resources != null && resources.TryGetValue(key, out var value) && value is T typed)
            {
                return typed;
            }

            return fallback;
        }
    }
}
