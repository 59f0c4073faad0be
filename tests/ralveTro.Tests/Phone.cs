// A fresh phone (its own HOME, so its own database) against the server stand-in on a free loopback port.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using ralveTro.Device;
using ralveTro.Server;
using ralveTro.Utils;
using SQLite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ralveTro.Tests
{
    /// <summary>
    /// HOME and GeneralUrls.service_domain are shared by the whole process, which is why the
    /// assembly runs its tests one at a time.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        public WebApplication Server { get; private set; }
        public ServerData Data => ServerHost.Data(Server);
        public Handset Handset { get; private set; }

        public Phone()
        {
            // Set before anything opens the database, so App.DatabasePath lands in a new temporary
            // directory for each phone.
            Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory("ralvetro-").FullName);
            // Port 0 lets the operating system choose a free port. Server.Urls then reports the
            // address actually bound.
            Server = ServerHost.Start("http://127.0.0.1:0", Path.Combine(AppContext.BaseDirectory, "data.json"));
            // Every call the app makes goes to this server, with a "/" at the end of its address.
            GeneralUrls.service_domain = Server.Urls.First() + "/";
        }

        // Switches the phone on (again): the app starts as Android starts it.
        public string Start()
        {
            // A restart replaces only the handset. HOME and the server stay, so the database and
            // the server's changes survive it.
            Handset?.Dispose();
            Handset = new Handset();
            return Handset.Start();
        }

        public string Run(string command) => Handset.Run(command);

        public string LogIn(string user, string password)
        {
            Run("type UnameEntry " + user);
            Run("type PasswordEntry " + password);
            return Run("tap Login");
        }

        // Switches the phone on, logs the user in (at a "latitude longitude" position, if given) and opens a page
        // from the drawer: that page.
        public string LogInAndOpen(string user, string password, string page, string position = null)
        {
            Start();
            // The position is set before the login, so the login and everything after it see it.
            if (position != null) Run("gps " + position);
            LogIn(user, password);
            return OpenFromDrawer(page);
        }

        public string OpenFromDrawer(string page)
        {
            Run("tap hamburgerButton");
            return Run("tap " + page);
        }

        // On a customer's details: the visit for a purpose (sales, collection, phone…) started: the visit's page.
        public string StartSession(string purpose)
        {
            Run("tap " + purpose);
            Run("tap Start Session");
            return Run("answer Yes");
        }

        // The salesman's sales visit to the first card of My Customer (Al Noor Building Materials), on to Add Items:
        // its products.
        public string StartSalesVisit()
        {
            LogInAndOpen("rashid", "rashid123", "My Customer", "25.2 55.3");
            Run("tap View");
            StartSession("sales");
            Run("pick Feedback Amount Collected");
            Run("type Remarks no POS");
            Run("pick Terms Credit");
            return Run("tap Add Items");
        }

        // Runs a case on phones set to German (decimal comma); the culture is put back after.
        public static void InGerman(Action run)
        {
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            // The culture is restored in finally, so a failing assertion does not leave later
            // tests running in German.
            try { run(); }
            finally { CultureInfo.DefaultThreadCurrentCulture = culture; }
        }

        public void StopServer() => Server.StopAsync().GetAwaiter().GetResult();

        /// <summary>
        /// A new connection on every call; the caller disposes it, as the tests do with using.
        /// </summary>
        public SQLiteConnection Database() => new SQLiteConnection(App.DatabasePath);

        public void Dispose()
        {
            Handset?.Dispose();
            Server.StopAsync().GetAwaiter().GetResult();
        }
    }
}
