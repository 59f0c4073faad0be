// Stand-in for Xamarin.Android's Android.Content.Context, Intent and Android.Content.PM (PackageManager, PackageInfo,
// ApplicationInfo, Permission, ConfigChanges, PackageInfoFlags). The installed app is the assembly of the
// activity: it embeds the app's AndroidManifest.xml (LogicalName "AndroidManifest.xml"), which gives the package
// name and version. Storage and permission grants live under the home folder, so a fresh HOME is a fresh phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;

namespace Android.Content
{
    public class Context
    {
        public const string NotificationService = "notification";

        AppPackage package;

        protected Context() { }
        internal Context(AppPackage package) { this.package = package; }

        // The app this context belongs to: the one whose assembly defines the activity class.
        internal AppPackage Package => package ?? (package = AppPackage.Of(GetType().Assembly));

        public virtual Context ApplicationContext => Package.AppContext;
        public virtual string PackageName => Package.Name;
        public virtual PackageManager PackageManager => Package.Manager;

        public virtual object GetSystemService(string name) =>
            name == NotificationService ? Package.Notifications : null;

        // Android: <external storage>/Android/data/<package>/files/<type>; here the home folder is the storage.
        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            var dir = Path.Combine(AppPackage.Storage, "Android", "data", PackageName, "files", type ?? "");
            Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }

        // The phone has one app besides this one: a viewer for every type, which shows the data of an ACTION_VIEW intent.
        public virtual void StartActivity(Intent intent)
        {
            if (intent.Action != Intent.ActionView || intent.Data == null)
                throw new InvalidOperationException("No activity found to handle " + intent.Action);
            lock (Xamarin.Forms.Internals.Phone.Opened) Xamarin.Forms.Internals.Phone.Opened.Add(intent.Data.ToString());
        }
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action) { Action = action; }

        internal string Action { get; }
        internal Android.Net.Uri Data { get; private set; }

        // The type chooses the app that views the data; the phone's viewer takes every type.
        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            return this;
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    [Flags]
    public enum PackageInfoFlags { MetaData = 0x80 }

    public class ApplicationInfo
    {
        public string PackageName { get; set; }
    }

    public class PackageInfo
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
    }

    public class PackageManager
    {
        readonly AppPackage app;
        internal PackageManager(AppPackage app) { this.app = app; }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }

        // The phone has one app installed: this one.
        public IList<ApplicationInfo> GetInstalledApplications(PackageInfoFlags flags) =>
            new List<ApplicationInfo> { new ApplicationInfo { PackageName = app.Name } };

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != app.Name) throw new NameNotFoundException(packageName);
            return new PackageInfo { PackageName = app.Name, VersionName = app.VersionName, VersionCode = app.VersionCode };
        }
    }

    // An installed app as the phone knows it (one per app assembly), read from its embedded AndroidManifest.xml.
    internal sealed class AppPackage
    {
        static readonly Dictionary<Assembly, AppPackage> installed = new Dictionary<Assembly, AppPackage>();
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        public readonly string Name, VersionName;
        public readonly int VersionCode;
        public readonly Context AppContext;
        public readonly PackageManager Manager;
        public readonly NotificationManager Notifications = new NotificationManager();

        public static AppPackage Of(Assembly assembly)
        {
            lock (installed)
            {
                if (!installed.TryGetValue(assembly, out var p)) installed[assembly] = p = new AppPackage(assembly);
                return p;
            }
        }

        AppPackage(Assembly assembly)
        {
            var resource = assembly.GetManifestResourceNames()
                .OrderBy(n => n == "AndroidManifest.xml" ? 0 : 1)
                .FirstOrDefault(n => n == "AndroidManifest.xml" || n.EndsWith(".AndroidManifest.xml"))
                ?? throw new InvalidOperationException(assembly.GetName().Name +
                    " embeds no AndroidManifest.xml (EmbeddedResource with LogicalName=\"AndroidManifest.xml\")");
            XElement manifest;
            using (var s = assembly.GetManifestResourceStream(resource)) manifest = XDocument.Load(s).Root;
            Name = (string)manifest.Attribute("package")
                ?? throw new InvalidOperationException("AndroidManifest.xml has no package attribute");
            VersionName = (string)manifest.Attribute(android + "versionName");
            int.TryParse((string)manifest.Attribute(android + "versionCode"), out VersionCode);
            AppContext = new Context(this);
            Manager = new PackageManager(this);
        }

        // The phone's storage: the home folder (read each time, so a test can move HOME).
        public static string Storage => System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);

        // Granted runtime permissions, kept like Android keeps them: per app, across runs.
        string GrantsFile => Path.Combine(Storage, "Android", "permissions", Name);

        public bool IsGranted(string permission)
        {
            lock (this) return File.Exists(GrantsFile) && File.ReadAllLines(GrantsFile).Contains(permission);
        }

        public void Grant(IEnumerable<string> permissions)
        {
            lock (this)
            {
                var all = (File.Exists(GrantsFile) ? File.ReadAllLines(GrantsFile) : new string[0]).Union(permissions).ToArray();
                Directory.CreateDirectory(Path.GetDirectoryName(GrantsFile));
                File.WriteAllLines(GrantsFile, all);
            }
        }
    }
}
