// Stand-in for Xamarin.Essentials: the device APIs the app calls (preferences in a file, the rest in memory), on an Android-like device; opened links print a line and are recorded (no registry serves a working build here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    internal static class Recorder
    {
        /// <summary>
        /// Launcher, Browser, PhoneDialer and Share all end here: unlike Xamarin.Essentials, which
        /// hands the target to the device, this stub only adds it to the caller's Opened list and
        /// prints it.
        /// </summary>
        internal static Task Open(string by, string target, List<string> opened)
        {
            lock (opened) opened.Add(target);
            Console.Out.WriteLine($"[{by}] open {target}");
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static List<string> Opened { get; } = new List<string>();

        public static Task OpenAsync(Uri uri) => Recorder.Open(nameof(Launcher), uri.ToString(), Opened);
    }

    public enum BrowserLaunchMode { SystemPreferred }

    public static class Browser
    {
        public static List<string> Opened { get; } = new List<string>();

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode) => Recorder.Open(nameof(Browser), uri, Opened);
    }

    public static class PhoneDialer
    {
        public static List<string> Opened { get; } = new List<string>();

        public static void Open(string number) => Recorder.Open(nameof(PhoneDialer), number, Opened);
    }

    public class ShareFile
    {
        internal readonly string FullPath;

        public ShareFile(string fullPath) => FullPath = fullPath;
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }

        public ShareFile File { get; set; }
    }

    public static class Share
    {
        public static List<string> Opened { get; } = new List<string>();

        public static Task RequestAsync(ShareFileRequest request) => Recorder.Open(nameof(Share), request.File.FullPath, Opened);
    }

    public static class ExperimentalFeatures
    {
        public static void Enable(params string[] featureNames) { }
    }

    public static class Permissions { }

    /// <summary>
    /// Kept in a file, so they last across starts as on a device: MEMBERAPP_PREFERENCES names it,
    /// by default "MemberApp/preferences" under the user's local data folder. A line a key: the
    /// key, a tab, then "s:" or "b:" and the value, both escaped.
    /// </summary>
    public static class Preferences
    {
        private static readonly object gate = new object();

        private static string FilePath => Environment.GetEnvironmentVariable("MEMBERAPP_PREFERENCES")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MemberApp", "preferences");

        public static string Get(string key, string defaultValue) => Read(key, "s:") ?? defaultValue;

        public static bool Get(string key, bool defaultValue) => bool.TryParse(Read(key, "b:"), out var flag) ? flag : defaultValue;

        public static void Set(string key, bool value) => Write(key, "b:" + value);

        public static void Set(string key, string value) => Write(key, value == null ? "" : "s:" + value);

        private static Dictionary<string, string> Load() => !File.Exists(FilePath) ? new Dictionary<string, string>()
            : File.ReadAllLines(FilePath).Select(line => line.Split('\t')).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]));

        private static string Read(string key, string type)
        {
            lock (gate)
                return Load().TryGetValue(key, out var value) && value.StartsWith(type) ? value.Substring(type.Length) : null;
        }

        private static void Write(string key, string value)
        {
            lock (gate)
            {
                var values = Load();
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
                File.WriteAllLines(FilePath, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
            }
        }
    }

    public static class VersionTracking
    {
        public static void Track() { }
    }

    public sealed class DevicePlatform
    {
        private DevicePlatform() { }

        public static DevicePlatform Android { get; } = new DevicePlatform();

        public static DevicePlatform iOS { get; } = new DevicePlatform();
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// Fixed at Android in this stub; Xamarin.Essentials reports the platform the app runs on.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static Version Version => Environment.OSVersion.Version;
    }

    public readonly struct DisplayInfo
    {
        public double Width { get; }

        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// Default here, so width and density are zero, where Xamarin.Essentials reports the device
        /// screen.
        /// </summary>
        public static DisplayInfo MainDisplayInfo => default;
    }

    public static class AppInfo
    {
        private static Assembly App => Assembly.GetEntryAssembly();

        public static string VersionString => Environment.GetEnvironmentVariable("MEMBERAPP_VERSION")
            ?? App?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion.Split('+')[0] ?? "";

        public static string BuildString => App?.GetName().Version?.ToString() ?? "";
    }

    public static class FileSystem
    {
        public static string CacheDirectory => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "MemberApp", "cache")).FullName;
    }

    public class FileResult
    {
        internal FileResult(string fullPath) => FullPath = fullPath;

        public string FullPath { get; }

        public string FileName => Path.GetFileName(FullPath);

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public static class FilePicker
    {
        public static string PickFile { get; set; } = Environment.GetEnvironmentVariable("MEMBERAPP_PICK_FILE");

        /// <summary>
        /// Shows no picker: it returns a FileResult for each path in PickFile, split at the path
        /// separator, or null when PickFile is empty, the same null Xamarin.Essentials gives when
        /// the user cancels.
        /// </summary>
        public static Task<IEnumerable<FileResult>> PickMultipleAsync() => Task.FromResult(string.IsNullOrEmpty(PickFile) ? null
            : PickFile.Split(Path.PathSeparator).Select(p => new FileResult(p)).ToList().AsEnumerable());
    }
}
