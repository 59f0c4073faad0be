// Stand-in for Xamarin.Forms.Platform.Android: FormsAppCompatActivity (LoadApplication hands the app to the phone)
// and Xamarin.Forms.Forms (Init / SetFlags), which real Xamarin.Forms also ships in its Android assembly.
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            if (application == null) throw new System.ArgumentNullException(nameof(application));
            if (!Forms.IsInitialized) throw new System.InvalidOperationException("Call Forms.Init(activity, bundle) before LoadApplication.");
            Phone.Load(application);
        }
    }
}

namespace Xamarin.Forms
{
    public static class Forms
    {
        static readonly List<string> flags = new List<string>();
        internal static bool IsInitialized;

        /// <summary>
        /// This stub's Init only checks the activity and sets the flag that LoadApplication
        /// requires, whereas the real Forms.Init also sets up Xamarin.Forms' Android platform
        /// services.
        /// </summary>
        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            if (activity == null) throw new System.ArgumentNullException(nameof(activity));
            IsInitialized = true;
        }

        public static void SetFlags(params string[] flags)
        {
            lock (Forms.flags) Forms.flags.AddRange(flags);
        }
    }
}
