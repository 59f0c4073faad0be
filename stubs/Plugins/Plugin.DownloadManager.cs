// Stand-in for Plugin.DownloadManager: CrossDownloadManager.Current and where downloaded files are put
// (PathNameForDownloadedFile). Downloading itself comes with the callers that start downloads.
using System;
using Plugin.DownloadManager.Abstractions;

namespace Plugin.DownloadManager.Abstractions
{
    public interface IDownloadFile
    {
        string Url { get; }
    }

    public interface IDownloadManager
    {
        Func<IDownloadFile, string> PathNameForDownloadedFile { get; set; }
    }
}

namespace Plugin.DownloadManager
{
    public static class CrossDownloadManager
    {
        public static IDownloadManager Current { get; } = new DownloadManagerImplementation();
    }

    class DownloadManagerImplementation : IDownloadManager
    {
        public Func<IDownloadFile, string> PathNameForDownloadedFile { get; set; }
    }
}
