// Stand-in for Matcha.BackgroundService: BackgroundAggregator.Init(activity) on Android. The app's pages import
// Matcha.BackgroundService (which exists as the parent of .Droid) but use nothing from it yet.
using System;
using Android.App;

namespace Matcha.BackgroundService.Droid
{
    public static class BackgroundAggregator
    {
        internal static Activity Activity;

        public static void Init(Activity activity) => Activity = activity ?? throw new ArgumentNullException(nameof(activity));
    }
}
