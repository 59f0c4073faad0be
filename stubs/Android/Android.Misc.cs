// Stand-in for smaller pieces of Xamarin.Android: Android.Manifest.Permission names, Android.Net.Uri,
// Android.Runtime attributes and ResourceIdManager, Java.IO.File, and the Android.Widget / Android.Media
// namespaces (MainActivity imports them but uses nothing from them yet).
using System;
using System.Linq;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessMockLocation = "android.permission.ACCESS_MOCK_LOCATION";
            public const string Camera = "android.permission.CAMERA";
            public const string MediaContentControl = "android.permission.MEDIA_CONTENT_CONTROL";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;
        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));

        // file://<absolute path>, as Android writes it.
        public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);

        public override string ToString() => text;

        // The decoded path: what follows scheme and authority, up to '?' or '#'.
        public string Path
        {
            get
            {
                var s = text.Split('#')[0].Split('?')[0];
                int scheme = s.IndexOf(':');
                if (scheme > 0 && s.Take(scheme).All(c => char.IsLetterOrDigit(c) || c == '+' || c == '-' || c == '.'))
                    s = s.Substring(scheme + 1);
                if (s.StartsWith("//"))
                {
                    int slash = s.IndexOf('/', 2);
                    s = slash < 0 ? "" : s.Substring(slash);
                }
                return System.Uri.UnescapeDataString(s);
            }
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        // Android renumbers library resource ids into the app's Resource class here; the stand-in
        // apps have no library resources, so every id is already final.
        public static void UpdateIdValues() { }
    }
}

namespace Android.Widget { internal static class NamespaceMarker { } }
namespace Android.Media { internal static class NamespaceMarker { } }

namespace Java.IO
{
    public class File
    {
        readonly string path;
        public File(string path) { this.path = path; }
        public File(File parent, string child) { path = System.IO.Path.Combine(parent.path, child); }
        public string AbsolutePath => System.IO.Path.GetFullPath(path);
    }
}
