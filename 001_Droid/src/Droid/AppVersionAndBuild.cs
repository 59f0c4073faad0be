/*
 * Reports the installed app's version name and numeric version code as text for the shared code,
 * which reaches it as the Xamarin.Forms dependency for IAppVersionAndBuild.
 */
using Android.Content.PM;
using Plugin.CurrentActivity;
using ralveTro.Utils;

[assembly: Xamarin.Forms.Dependency(typeof(ralveTro.Droid.AppVersionAndBuild))]
namespace ralveTro.Droid
{
    public class AppVersionAndBuild : IAppVersionAndBuild
    {
        /// <summary>
        /// Fetched anew on each read, from the package of the activity that the current-activity
        /// plugin holds.
        /// </summary>
        PackageInfo AppInfo
        {
            get
            {
                var context = CrossCurrentActivity.Current.Activity;
                return context.PackageManager.GetPackageInfo(context.PackageName, 0);
            }
        }

        public string GetVersionNumber()
        {
            return AppInfo.VersionName;
        }

        public string GetBuildNumber()
        {
            return AppInfo.VersionCode.ToString();
        }
    }
}
