// A fresh phone (its own HOME, so its own database) against the server stand-in on a free loopback port.
using System;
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
    public sealed class Phone : IDisposable
    {
        public WebApplication Server { get; private set; }
        public ServerData Data => ServerHost.Data(Server);
        public Handset Handset { get; private set; }

        public Phone()
        {
            Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory("ralvetro-").FullName);
            Server = ServerHost.Start("http://127.0.0.1:0", Path.Combine(AppContext.BaseDirectory, "data.json"));
            GeneralUrls.service_domain = Server.Urls.First() + "/";
        }

        // Switches the phone on (again): the app starts as Android starts it.
        public string Start()
        {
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

        public void StopServer() => Server.StopAsync().GetAwaiter().GetResult();

        public SQLiteConnection Database() => new SQLiteConnection(App.DatabasePath);

        public void Dispose()
        {
            Handset?.Dispose();
            Server.StopAsync().GetAwaiter().GetResult();
        }
    }
}
