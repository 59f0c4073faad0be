// Not a stand-in for any library: the runtime-permission check the stood-in plugins make before using the camera or
// the location, as their Android implementations do (the Android stand-in keeps the grants).
using System;
using Android.App;
using Android.Content.PM;
using Android.Support.V4.Content;

namespace Plugins
{
    internal static class PhonePermissions
    {
        public static void Require(Activity activity, string permission)
        {
            if (ContextCompat.CheckSelfPermission(activity, permission) != Permission.Granted)
                throw new UnauthorizedAccessException(permission + " is not granted.");
        }
    }
}
