// Stand-in for the Android support library's ContextCompat.CheckSelfPermission and ActivityCompat.RequestPermissions.
// Runtime permissions are granted on request, as a user tapping "Allow" would; the answer reaches the activity's
// OnRequestPermissionsResult later, on the main thread, as on Android.
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Xamarin.Forms.Internals;

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) =>
            context.Package.IsGranted(permission) ? Permission.Granted : Permission.Denied;
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            activity.Package.Grant(permissions);
            var results = permissions.Select(p => activity.Package.IsGranted(p) ? Permission.Granted : Permission.Denied).ToArray();
            void Deliver(object _) => activity.OnRequestPermissionsResult(requestCode, permissions, results);
            var main = Phone.MainContext;
            if (main != null) main.Post(Deliver, null); else Deliver(null);
        }
    }
}
