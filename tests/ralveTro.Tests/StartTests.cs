/*
 * Checks what the app does at start against the version the server reports. A higher version leads
 * to the update page and its store link; an equal one leads to the login page, which refills the
 * last credentials on the next start. A silent listener holds the version request open to show
 * that the main thread keeps running meanwhile. A stopped server forces the update page with an
 * alert.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using ralveTro.Utils;
using Xunit;

namespace ralveTro.Tests
{
    public class StartTests
    {
        [Fact]
        public void A_newer_version_on_the_server_shows_the_update_page_whose_button_opens_the_store()
        {
            using var phone = new Phone();
            phone.Data.Set("version", JsonValue.Create("1.0.1"));

            Assert.StartsWith("== UpdateApp \"Update Bot\"", phone.Start());
            Assert.Contains("(opened: https://play.google.com/store/apps/details?id=com.example.salesorder&hl=en)",
                phone.Run("tap Check For App Updation"));
        }

        [Fact]
        public void The_login_page_shows_when_the_app_is_up_to_date_and_remembers_the_last_credentials()
        {
            using var phone = new Phone();
            phone.Data.Set("version", JsonValue.Create("1.0.0"));
            var screen = phone.Start();
            Assert.StartsWith("== MainPage", screen);
            // Appending "\n" lets the check match an empty Username entry even when it is the
            // screen's last line.
            Assert.Contains("Entry UnameEntry [Username]: \n", screen + "\n");

            phone.LogIn("rashid", "rashid123");
            screen = phone.Start();

            Assert.Contains("Entry UnameEntry [Username]: rashid", screen);
            Assert.Contains("Entry PasswordEntry [Password]: ****", screen);
        }

        [Fact]
        public void While_a_slow_server_has_not_answered_the_version_the_phone_still_answers()
        {
            using var phone = new Phone();
            // Port 0 makes the system pick a free port. service_domain is repointed to it, so the
            // app's version request reaches this listener.
            var slow = new TcpListener(IPAddress.Loopback, 0);
            slow.Start();
            GeneralUrls.service_domain = "http://127.0.0.1:" + ((IPEndPoint)slow.LocalEndpoint).Port + "/";
            try
            {
                var start = Task.Run(phone.Start);
                var accept = slow.AcceptTcpClientAsync();
                Assert.True(accept.Wait(TimeSpan.FromSeconds(30)), "the app asked no version");
                using var client = accept.Result;
                var request = new StreamReader(client.GetStream());
                // Reads the request's header lines up to the blank line that ends them, without
                // replying yet.
                while (!string.IsNullOrEmpty(request.ReadLine())) { }   // the version request, unanswered so far

                var answered = new ManualResetEventSlim();
                // This callback runs only if the main thread is free while the version request
                // waits.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(answered.Set);
                Assert.True(answered.Wait(TimeSpan.FromSeconds(5)), "the main thread is blocked");

                // The reply body "1.0.0" is 5 bytes, which matches Content-Length, so Start can
                // finish on the login page.
                client.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 5\r\nConnection: close\r\n\r\n1.0.0"));
                Assert.StartsWith("== MainPage", start.Result);
            }
            finally
            {
                slow.Stop();
            }
        }

        [Fact]
        public void An_unreachable_server_forces_the_update_page_with_an_alert()
        {
            using var phone = new Phone();
            phone.StopServer();

            var screen = phone.Start();

            Assert.StartsWith("== UpdateApp", screen);
            Assert.Contains("[alert] Alert: Something went wrong.Please try again", screen);
        }
    }
}
