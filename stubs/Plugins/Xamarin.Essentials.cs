// Stand-in for Xamarin.Essentials: Platform.Init / OnRequestPermissionsResult and DeviceInfo (idiom and OS version,
// read from the Android stand-in's Build.VERSION).
using System;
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
}
