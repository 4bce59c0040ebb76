/*
 * Holds style constants; DefaultFontFamily("Bold") asks App.PlatformFontFamily for
 * "SourceSansPro-Bold".
 */
namespace Member.NativeApp.Constants
{
    public static class StyleConstants
    {
        public const double ProgressBarWidth = 300d;

        public static string DefaultFontFamily(string weight) => App.PlatformFontFamily("SourceSansPro-" + weight);
    }
}
