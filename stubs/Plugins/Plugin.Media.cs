// Stand-in for Plugin.Media: CrossMedia.Current, Initialize() and taking a photo. The handset's camera "sees" the picture
// file the phone supplies (PhoneCamera.File, set by the phone's `camera <file>` command): TakePhotoAsync stores it as the
// app asks (<app's external Pictures folder>/<Directory>/<Name>) and hands it over as a MediaFile. With no picture
// supplied the user has backed out of the camera: the result is null. Each supplied picture is taken once.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Plugin.CurrentActivity;
using Plugin.Media.Abstractions;
using Plugins;

namespace Plugin.Media.Abstractions
{
    // Not a Plugin.Media type: the phone's hook for what the camera takes next (a file path; null = nothing).
    public static class PhoneCamera
    {
        public static string File { get; set; }
    }

    public enum PhotoSize { Medium }

    public class StoreMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
    }

    public class StoreCameraMediaOptions : StoreMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }   // kept; the stand-in stores the picture as supplied
    }

    public class MediaFile : IDisposable
    {
        readonly string path;
        bool disposed;

        internal MediaFile(string path) { this.path = path; }

        public string Path => disposed ? throw new ObjectDisposedException(nameof(MediaFile)) : path;

        // A fresh stream over the stored picture on each call.
        public Stream GetStream() =>
            disposed ? throw new ObjectDisposedException(nameof(MediaFile)) : new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);

        public void Dispose() => disposed = true;
    }

    public interface IMedia
    {
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        Task<bool> Initialize();
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default(CancellationToken));
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();
    }

    class MediaImplementation : IMedia
    {
        bool initialized;

        public Task<bool> Initialize()
        {
            initialized = true;
            return Task.FromResult(initialized);
        }

        // The stand-in handset has a camera.
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default(CancellationToken))
        {
            if (options == null) throw new ArgumentNullException(nameof(options));
            token.ThrowIfCancellationRequested();
            var activity = CrossCurrentActivity.Current.Activity
                ?? throw new InvalidOperationException("CrossCurrentActivity.Current.Init(activity, bundle) was not called.");
            PhonePermissions.Require(activity, Android.Manifest.Permission.Camera);
            var picture = PhoneCamera.File;
            PhoneCamera.File = null;
            if (picture == null) return Task.FromResult<MediaFile>(null);

            var folder = Path.Combine(activity.GetExternalFilesDir("Pictures").AbsolutePath, options.Directory ?? "");
            Directory.CreateDirectory(folder);
            var name = string.IsNullOrEmpty(options.Name) ? "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg" : Path.GetFileName(options.Name);
            var target = Path.Combine(folder, name);
            // An existing picture of that name is kept; the new one gets a numbered name.
            for (int n = 1; File.Exists(target); n++)
                target = Path.Combine(folder, Path.GetFileNameWithoutExtension(name) + "_" + n + Path.GetExtension(name));
            File.Copy(picture, target);
            return Task.FromResult(new MediaFile(target));
        }
    }
}
