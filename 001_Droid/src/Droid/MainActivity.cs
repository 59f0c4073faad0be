/*
 * Android launch activity that wires the platform and plugins into a Xamarin.Forms app and then
 * starts it. OnCreate runs a fixed sequence: it sets the toolbar layouts and VM policy,
 * initializes the plugins, registers the download file-naming callback and sets the Forms flags.
 * It then loads App with a database path, and finally asks for any runtime permissions that are
 * still missing. Permission results go back through OnRequestPermissionsResult to
 * Xamarin.Essentials and the base activity.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Android.App;
using Android.Widget;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Runtime;
using Android;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Plugin.CurrentActivity;
using Matcha.BackgroundService.Droid;
using Xamarin.Essentials;
using Xamarin.Forms.DataGrid;
using Xamarin.Forms;
using Plugin.DownloadManager;
using Toasts.Forms.Plugin.Droid;
using Plugin.Media;
using Xamarin.Forms.Internals;

namespace ralveTro.Droid
{
    class ForceUpdateApp
    {
        public ForceUpdateApp() { }
    }

    [Activity(Label = "Bot", Icon = "@drawable/ibtlogonew", Theme = "@style/MainTheme", MainLauncher = false, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]

    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>
        /// Filled by updateNonGrantedPermissions; it stays null if that method throws before
        /// assigning it, which is why OnCreate checks for null.
        /// </summary>
        string[] PermissionsArray;
        /// <summary>
        /// Holds this activity once OnCreate starts; the permission checks read it, so they must
        /// run after the assignment.
        /// </summary>
        Android.Content.Context ctx;

        public Android.Content.Context getCtx()
        {
            return ctx;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            ctx = this;

            Xamarin.Forms.Platform.Android.FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;
            Xamarin.Forms.Platform.Android.FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;

            // The builder has no detections or penalties enabled, so the built policy replaces any
            // earlier VM policy with one that checks nothing.
            Android.OS.StrictMode.VmPolicy.Builder builder = new Android.OS.StrictMode.VmPolicy.Builder();
            StrictMode.SetVmPolicy(builder.Build());

            BackgroundAggregator.Init(this);

            base.OnCreate(savedInstanceState);

            CrossCurrentActivity.Current.Init(this, savedInstanceState);

            Platform.Init(this, savedInstanceState);

            // Registers the download naming callback before any download can start.
            Downloaded();

            // Forms flags only take effect when set before Xamarin.Forms.Forms.Init, so both calls
            // must stay above it.
            Forms.SetFlags("CollectionView_Experimental");

            Forms.SetFlags("FastRenderers_Experimental");
            Xamarin.Forms.Forms.Init(this, savedInstanceState);

            Acr.UserDialogs.UserDialogs.Init(this);

            CrossMedia.Current.Initialize();

            DataGridComponent.Init();
            DependencyService.Register<Plugin.Toasts.ToastNotification>();
            Plugin.Toasts.ToastNotification.Init(this);
            // The database file sits in the app's personal documents folder, and App receives the
            // full combined path.
            string path = "QUALADEXPortalNew.db3";
            string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            var fullpath = System.IO.Path.Combine(folder, path);

            LoadApplication(new App(fullpath)); // Add database path here.

            updateNonGrantedPermissions();
            try
            {
                // Runtime permission prompts exist only from Android 6.0 (API 23); the results
                // arrive in OnRequestPermissionsResult with request code 0. Any exception here is
                // swallowed and startup continues.
                if (PermissionsArray != null && PermissionsArray.Length > 0 && Build.VERSION.SdkInt >= BuildVersionCodes.M)
                {
                    ActivityCompat.RequestPermissions(this, PermissionsArray, 0);
                }
            }
            catch (Exception)
            {
            }

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        private void CreateNotificationChannel()
        {
            // NotificationChannel exists only from API 26, so older devices skip channel creation.
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                return;
            }

            string title = "Botchannel";
            string desc = "Bot noti description";
            NotificationChannel channel = new NotificationChannel("botnoti", title, NotificationImportance.High)
            {
                Description = desc,

            };

            NotificationManager notificationManager = (NotificationManager)GetSystemService(NotificationService);

            notificationManager.CreateNotificationChannel(channel);
        }

        #region updateApplist
        private List<string> GetAppNames()
        {
            // Returns the package name of every installed application, not its display label.
            var installed_packages = this.PackageManager.GetInstalledApplications(PackageInfoFlags.MetaData);

            return installed_packages.Select(x => x.PackageName).ToList();
        }
        #endregion

        #region UpdatePermissions
        void updateNonGrantedPermissions()
        {
            try
            {
                List<string> permssionsListNeeded = new List<string>();
                // MediaContentControl is added unconditionally, while each later permission is
                // added only if it is not yet granted. For example, if storage and camera are
                // granted, the array holds MediaContentControl plus coarse, fine and mock
                // location, which is four entries.
                permssionsListNeeded.Add(Android.Manifest.Permission.MediaContentControl);


                if (ContextCompat.CheckSelfPermission(ctx, Android.Manifest.Permission.ReadExternalStorage) != Permission.Granted)
                {
                    permssionsListNeeded.Add(Android.Manifest.Permission.ReadExternalStorage);
                }

                if (ContextCompat.CheckSelfPermission(ctx, Android.Manifest.Permission.WriteExternalStorage) != Permission.Granted)
                {
                    permssionsListNeeded.Add(Android.Manifest.Permission.WriteExternalStorage);
                }

                if (ContextCompat.CheckSelfPermission(ctx, Android.Manifest.Permission.AccessCoarseLocation) != Permission.Granted)
                {
                    permssionsListNeeded.Add(Android.Manifest.Permission.AccessCoarseLocation);
                }

                if (ContextCompat.CheckSelfPermission(ctx, Android.Manifest.Permission.AccessFineLocation) != Permission.Granted)
                {
                    permssionsListNeeded.Add(Android.Manifest.Permission.AccessFineLocation);
                }

                if (ContextCompat.CheckSelfPermission(ctx, Android.Manifest.Permission.AccessMockLocation) != Permission.Granted)
                {
                    permssionsListNeeded.Add(Android.Manifest.Permission.AccessMockLocation);
                }

                if (ContextCompat.CheckSelfPermission(ctx, Android.Manifest.Permission.Camera) != Permission.Granted)
                {
                    permssionsListNeeded.Add(Android.Manifest.Permission.Camera);
                }

                // Copies the list into the array in the same order; an exception anywhere above
                // leaves the previous array untouched.
                PermissionsArray = new string[permssionsListNeeded.Count];

                for (int index = 0; index < permssionsListNeeded.Count; index++)
                {
                    PermissionsArray.SetValue(permssionsListNeeded[index], index);
                }
            }
            catch (Exception)
            {

            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Essentials is notified first so that its pending permission requests can complete,
            // and the base activity then handles the call as usual.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        #endregion

        public void Downloaded()
        {
            CrossDownloadManager.Current.PathNameForDownloadedFile = file =>
            {
                // The culture-dependent timestamp has slashes, colons and hyphens turned into
                // underscores, so a time such as 10:15:00 becomes 10_15_00; spaces are kept.
                var now = DateTime.Now.ToString();
                now = now.Replace("/", "_");
                now = now.Replace(":", "_");
                now = now.Replace("-", "_");
                // Takes the last segment of the URL path. For a path /docs/sheet.pdf this yields
                // sheet.pdf, giving the timestamp followed by _TDS_MSDS_sheet.pdf.
                var filename = now + "_TDS_MSDS_" + Android.Net.Uri.Parse(file.Url).Path.Split('/').Last();

                // Saves the file in the app-specific Downloads folder on external storage.
                return System.IO.Path.Combine(ApplicationContext.GetExternalFilesDir(Android.OS.Environment.DirectoryDownloads).AbsolutePath, filename);
            };
        }




    }
}
