// Stand-in for Toasts.Forms.Plugin (Plugin.Toasts): ToastNotification, registered with DependencyService by the
// Android head, its Init, and the per-platform option interfaces the app's INotificationOptions names.
using System;
using Android.App;
using Toasts.Forms.Plugin.Abstractions;

namespace Toasts.Forms.Plugin.Abstractions
{
    // What shows toasts; nothing in scope shows one yet.
    public interface IToastNotificator { }
}

namespace Plugin.Toasts
{
    public interface IWindowsOptions { }
    public interface IAndroidOptions { }
    public interface IiOSOptions { }

    public class ToastNotification : IToastNotificator
    {
        internal static Activity Activity;

        public ToastNotification() { }

        public static void Init(Activity activity) => Activity = activity ?? throw new ArgumentNullException(nameof(activity));
    }
}

namespace Toasts.Forms.Plugin.Droid
{
    // MainActivity imports this namespace but uses nothing from it; a namespace exists once it holds a type.
    internal static class NamespaceMarker { }
}
