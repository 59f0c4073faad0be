/*
 * Login page that compares the installed app version with one read from the service domain and
 * sends the user to an update page when the installed version is older. Otherwise it pre-fills the
 * username from the first stored LoginUserData row and the password from secure storage. The
 * constructor binds the view model and shows an alert when it raises its invalid-login event.
 * getServerVersion does a blocking HTTP fetch off the UI thread, so it posts its alerts back to
 * the main thread.
 */
using System;
using SQLite;
using System.IO;
using System.Net;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using ralveTro.Views;
using ralveTro.Utils;
using ralveTro.Modal;
using ralveTro.ViewModal;

namespace ralveTro
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            LoginViewModel viewmodel = new LoginViewModel();
            this.BindingContext = viewmodel;

            // Subscribe to the ViewModel's prompts.
            viewmodel.DisplayInvalidLoginPrompt += () =>
            {
                 DisplayAlert("Sorry", "The credentials you supplied are incorrect.", "Ok");
            };
            this.InitializeComponent();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // getServerVersion blocks on the network, so it runs through Task.Run. A reply
                // that is not a dotted version string makes the Version constructor throw, and the
                // catch below absorbs that, leaving the entries empty.
                Version ServerVersionNumber = new Version(await Task.Run(() => getServerVersion()));
                Version CurrentApplicationVersion = new Version(DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber());
                // CompareTo is negative only when the installed version is older, e.g. 1.2.0
                // against 1.3.0. An equal or newer version goes on to the login prefill.
                if (CurrentApplicationVersion.CompareTo(ServerVersionNumber) < 0)
                {
                    App.Current.MainPage = new UpdateApp();
                }
                else
                {
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                    {
                        // CreateTable makes sure the table exists before it is read, so a fresh
                        // database gives an empty list rather than an error.
                        conn.CreateTable<LoginUserData>();
                        var table = conn.Table<LoginUserData>().ToList();
                        if (table.Count > 0)
                        {
                            UnameEntry.Text = table[0].UserName;
                            PasswordEntry.Text = await SecureStorage.GetAsync("Password");
                        }
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        public string getVersionFromServer()
        {
            string appVersion = "100.100.100";
            try
            {
                string serviceUrl = GeneralUrls.service_domain + "Version/version.txt";
                if (Device.RuntimePlatform == Device.iOS)
                {
                    serviceUrl = GeneralUrls.service_domain + "Version/iosversion.txt";
                }
                WebClient wc = new WebClient();
                appVersion = new StreamReader(wc.OpenRead(serviceUrl)).ReadToEnd();
            }
            catch (Exception e)
            {
                DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
            return appVersion;
        }

        public string getServerVersion()
        {
            // This default is returned on a non-OK status or any exception. It compares higher
            // than an installed version such as 2.0.0, so OnAppearing then shows UpdateApp.
            string wResult = "100.100.100";
            try
            {
                string wUrl = GeneralUrls.service_domain + "Version/version.txt";
                if (Device.RuntimePlatform == Device.iOS)
                {
                    wUrl = GeneralUrls.service_domain + "Version/iosversion.txt";
                }
                var httpRequest = (HttpWebRequest)WebRequest.Create(wUrl);
                // Five minutes in milliseconds, i.e. 300000.
                httpRequest.Timeout = (int)TimeSpan.FromMinutes(5).TotalMilliseconds;
                using (var httpResponse = httpRequest.GetResponse() as HttpWebResponse)
                {
                    if (httpResponse.StatusCode != HttpStatusCode.OK)
                    {
                        // This method runs on a worker thread, so alerts are posted to the main
                        // thread.
                        Device.BeginInvokeOnMainThread(() => DisplayAlert("Alert", "Something went wrong.Please try again", "Ok"));
                    }
                    else
                    {
                        using (var responseStream = httpResponse.GetResponseStream())
                        {
                            wResult = new StreamReader(responseStream).ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Device.BeginInvokeOnMainThread(() => DisplayAlert("Alert", "Something went wrong.Please try again", "Ok"));
            }
            return wResult;
        }
    }
}
