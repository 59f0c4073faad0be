using System.Text.Json.Nodes;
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
            Assert.Contains("Entry UnameEntry [Username]: \n", screen + "\n");

            phone.LogIn("rashid", "rashid123");
            screen = phone.Start();

            Assert.Contains("Entry UnameEntry [Username]: rashid", screen);
            Assert.Contains("Entry PasswordEntry [Password]: ****", screen);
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
