// Stand-in for Plugin.Media: the camera returns the file named by CrossMedia.PickFile (MEMBERAPP_PICK_FILE); none set = cancelled (no registry serves it here).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Full }

    public class StoreCameraMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
    }

    public sealed class MediaFile : IDisposable
    {
        internal MediaFile(string path) => Path = path;

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);

        public void Dispose() { }
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static string PickFile { get; set; } = Environment.GetEnvironmentVariable("MEMBERAPP_PICK_FILE");

        public static MediaDevice Current { get; } = new MediaDevice();
    }

    public sealed class MediaDevice
    {
        public bool IsCameraAvailable => true;

        public bool IsPickPhotoSupported => true;

        /// <summary>
        /// Opens no camera and ignores options: it gives the first path in PickFile, or null as for
        /// a cancelled shot.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) =>
            Task.FromResult(string.IsNullOrEmpty(CrossMedia.PickFile) ? null : new MediaFile(CrossMedia.PickFile.Split(Path.PathSeparator)[0]));
    }
}
