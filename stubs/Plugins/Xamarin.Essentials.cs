// Stand-in for Xamarin.Essentials: Platform.Init / OnRequestPermissionsResult, DeviceInfo (idiom and OS version,
// read from the Android stand-in's Build.VERSION) and SecureStorage.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        internal static Activity CurrentActivity;

        public static void Init(Activity activity, Bundle bundle) =>
            CurrentActivity = activity ?? throw new ArgumentNullException(nameof(activity));

        // Answers Essentials' own permission requests. None is stood in yet (nothing in scope asks one), so no
        // request can be waiting for this answer.
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }

    public readonly struct DeviceIdiom
    {
        readonly string name;
        DeviceIdiom(string name) { this.name = name; }
        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");
        public override string ToString() => name ?? "";
    }

    public static class DeviceInfo
    {
        // The stand-in handset is a phone.
        public static DeviceIdiom Idiom => DeviceIdiom.Phone;

        public static Version Version
        {
            get
            {
                var release = Build.VERSION.Release;
                return Version.TryParse(release.Contains(".") ? release : release + ".0", out var v) ? v : new Version(0, 0);
            }
        }
    }

    // SecureStorage: a plain stand-in for the platform keystore. The values live in a file under the phone's home
    // folder (one escaped "key=value" line each), so a phone switched on again keeps them; a fresh HOME has none.
    public static class SecureStorage
    {
        static readonly object gate = new object();

        static string FilePath => Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "Android", "securestorage");

        static Dictionary<string, string> Read() => !File.Exists(FilePath) ? new Dictionary<string, string>()
            : File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]));

        public static Task<string> GetAsync(string key)
        {
            lock (gate) return Task.FromResult(Read().TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            lock (gate)
            {
                var values = Read();
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllLines(FilePath, values.Select(v => Uri.EscapeDataString(v.Key) + "=" + Uri.EscapeDataString(v.Value)));
            }
            return Task.CompletedTask;
        }
    }
}
