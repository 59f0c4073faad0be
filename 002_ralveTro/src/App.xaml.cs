/*
 * Sets up the Xamarin.Forms application: the constructor registers the Syncfusion license, builds
 * the main page and stores the database path in a static field. getVersionFromServer fetches a
 * platform-specific version text file, falling back to the installed version.
 */
using ralveTro.Utils;
using System;
using System.IO;
using System.Net;
using System.Resources;
using Xamarin.Forms;
using Syncfusion.Licensing;

namespace ralveTro
{
    public partial class App : Application
    {
        public static string DatabasePath = string.Empty;

        public App (string databasepath)
        {

            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");

            InitializeComponent();

            MainPage = new MainPage();

            // Assigned after MainPage is created, so MainPage's constructor still sees the empty
            // default.
            DatabasePath = databasepath;
        }

        protected override void OnStart ()
        {
            // Handle when your app starts
        }

        protected override void OnSleep ()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume ()
        {
            // Handle when your app resumes
        }

        public string getVersionFromServer()
        {

            // The installed version is the fallback result; it is parsed outside the try, so a
            // malformed string throws to the caller.
            string version = new Version(DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber()).ToString();

            try
            {
                string url = GeneralUrls.service_domain + "Version/version.txt";

                if (Device.RuntimePlatform == "iOS")
                {
                    url = GeneralUrls.service_domain + "Version/iosversion.txt";
                }


                var webClient = new System.Net.WebClient();
                    // The server text is returned unparsed. Any failure leaves the installed
                    // version.
                    version = new StreamReader(webClient.OpenRead(url)).ReadToEnd();
            }
            catch (Exception) { }

            return version;

        }



    }
}
