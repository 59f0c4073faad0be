// Stand-in for Xamarin.Android's Android.OS: Bundle, Build.VERSION, BuildVersionCodes, StrictMode's VM policy and
// Environment's directory names. The phone is an Android 10 (API 29) handset.
namespace Android.OS
{
    public class Bundle { }

    public enum BuildVersionCodes { M = 23, O = 26, Q = 29 }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
            public static string Release => "10";
        }
    }

    public sealed class StrictMode
    {
        static VmPolicy vmPolicy = new VmPolicy();

        public static void SetVmPolicy(VmPolicy policy) => vmPolicy = policy ?? new VmPolicy();

        // A policy that detects nothing (the builder has no detect… calls stood in).
        public sealed class VmPolicy
        {
            public sealed class Builder
            {
                public VmPolicy Build() => new VmPolicy();
            }
        }
    }

    public static class Environment
    {
        public static string DirectoryDownloads => "Download";
    }
}
