// Stand-in for NativeMedia: the gallery returns the files named by MediaGallery.PickFile (MEMBERAPP_PICK_FILE, paths split by the path separator); none set = cancelled (no registry serves it here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace NativeMedia
{
    public enum MediaFileType { Image }

    public interface IMediaFile : IDisposable
    {
        string NameWithoutExtension { get; }

        string Extension { get; }

        Task<Stream> OpenReadAsync();
    }

    public sealed class MediaPickResult
    {
        internal MediaPickResult(IEnumerable<IMediaFile> files) => Files = files;

        public IEnumerable<IMediaFile> Files { get; }
    }

    public static class MediaGallery
    {
        public static string PickFile { get; set; } = Environment.GetEnvironmentVariable("MEMBERAPP_PICK_FILE");

        /// <summary>
        /// Shows no picker and ignores types: it returns at most selectionLimit of the paths listed
        /// in PickFile, where the library opens the device gallery.
        /// </summary>
        public static Task<MediaPickResult> PickAsync(int selectionLimit, params MediaFileType[] types) =>
            Task.FromResult(new MediaPickResult(string.IsNullOrEmpty(PickFile) ? null
                : PickFile.Split(Path.PathSeparator).Take(selectionLimit).Select(p => (IMediaFile)new GalleryFile(p)).ToList()));

        private sealed class GalleryFile : IMediaFile
        {
            private readonly string path;

            public GalleryFile(string path) => this.path = path;

            public string NameWithoutExtension => Path.GetFileNameWithoutExtension(path);

            public string Extension => Path.GetExtension(path).TrimStart('.');

            public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(path));

            public void Dispose() { }
        }
    }
}
