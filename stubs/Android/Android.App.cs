// Stand-in for Xamarin.Android's Android.App: Activity, ActivityAttribute, Instrumentation (how the phone drives an
// activity's life cycle) and the notification channel API.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public class Activity : Context
    {
        // Android creates an app's private files folder (Xamarin's SpecialFolder.Personal/MyDocuments) when it
        // installs the app. .NET on Linux gives MyDocuments as $HOME/Documents, and as "" while that is missing.
        public Activity() =>
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments, System.Environment.SpecialFolderOption.Create);

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnDestroy() { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    // What the system uses to run an activity's life cycle; the phone (stubs/Device) starts the app through it.
    public class Instrumentation
    {
        public void CallActivityOnCreate(Activity activity, Bundle icicle) => activity.OnCreate(icicle);
        public void CallActivityOnDestroy(Activity activity) => activity.OnDestroy();
    }

    public enum NotificationImportance { High = 4 }

    public class NotificationChannel
    {
        internal readonly string Id, Name;
        internal readonly NotificationImportance Importance;
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id; Name = name; Importance = importance;
        }
        public string Description { get; set; }
    }

    public class NotificationManager
    {
        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        internal NotificationManager() { }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (channels) channels[channel.Id] = channel;
        }
    }
}
