// Stand-in for Plugin.DownloadManager: CrossDownloadManager.Current, where downloaded files are put
// (PathNameForDownloadedFile), the queue of downloads (CollectionChanged) and aborting one. Starting downloads is not
// stood in: no compiled page starts one (TdsMsds opens the file's URL with Device.OpenUri), so the queue stays empty.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Plugin.DownloadManager.Abstractions;

namespace Plugin.DownloadManager.Abstractions
{
    public enum DownloadFileStatus { INITIALIZED, PENDING, RUNNING, PAUSED, COMPLETED, CANCELED, FAILED }

    public interface IDownloadFile
    {
        string Url { get; }
        DownloadFileStatus Status { get; }
    }

    public interface IDownloadManager
    {
        Func<IDownloadFile, string> PathNameForDownloadedFile { get; set; }
        event NotifyCollectionChangedEventHandler CollectionChanged;   // the queue of downloads changed
        void Abort(IDownloadFile file);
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
        readonly ObservableCollection<IDownloadFile> queue = new ObservableCollection<IDownloadFile>();

        public Func<IDownloadFile, string> PathNameForDownloadedFile { get; set; }

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add { lock (queue) queue.CollectionChanged += value; }
            remove { lock (queue) queue.CollectionChanged -= value; }
        }

        // Takes the file out of the queue (a file not in it has nothing to abort).
        public void Abort(IDownloadFile file)
        {
            if (file == null) throw new ArgumentNullException(nameof(file));
            lock (queue) queue.Remove(file);
        }
    }
}
