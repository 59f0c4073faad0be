// Stand-in for Matcha.BackgroundService: BackgroundAggregator.Init(activity) on Android. The app's pages import
// Matcha.BackgroundService but use nothing from it yet; background jobs come with the callers that add them.
using System;
using Android.App;

namespace Matcha.BackgroundService
{
    // A job run in the background (none is added in scope).
    public interface IPeriodicTask { }
}

namespace Matcha.BackgroundService.Droid
{
    public static class BackgroundAggregator
    {
        internal static Activity Activity;

        public static void Init(Activity activity) => Activity = activity ?? throw new ArgumentNullException(nameof(activity));
    }
}
