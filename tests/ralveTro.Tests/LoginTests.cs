/*
 * Drives a simulated phone through the login page and checks what a login leaves behind: the
 * session values in GeneralUrls, the rows written to the local database, and the labels and grids
 * of the Home dashboard. Each test builds its own Phone and may rewrite the stub server's data
 * through phone.Data before calling Start, then logs in and asserts on the screen text that comes
 * back. Several expected amounts depend on the January field, because in January the month-to-date
 * figures also take in the 1 January lines. The offline and same-day tests call Start a second
 * time on a phone that has already logged in, and they rely on the stored rows surviving that
 * restart.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using ralveTro.Modal;
using ralveTro.Utils;
using ralveTro.ViewModal;
using Xunit;

namespace ralveTro.Tests
{
    public class LoginTests
    {
        // In January this month's sales and collections take in January's too.
        static readonly bool January = DateTime.Today.Month == 1;

        [Fact]
        public void The_first_login_of_the_day_stores_the_user_downloads_the_masters_and_opens_Home_with_the_dashboard()
        {
            using var phone = new Phone();
            phone.Start();

            // LogIn returns the text dump of the screen shown after the login; its first line is
            // "== " followed by the page name.
            var home = phone.LogIn("rashid", "rashid123");

            Assert.StartsWith("== SalesHome", home);
            // The six session values are compared as one tuple, so a failure shows all of them
            // together.
            Assert.Equal(("102", "3", "1", "1", "12", "False"), (GeneralUrls.LogUserId, GeneralUrls.LogSalesManId,
                GeneralUrls.LogBranchId, GeneralUrls.LogCType, GeneralUrls.PreparedById, GeneralUrls.IsMDCheck));
            using (var db = phone.Database())
            {
                // Single requires exactly one stored user row, so a repeated insert on login would
                // fail here.
                var user = db.Table<LoginUserData>().Single();
                // the password kept only as the hash that the offline login checks
                Assert.NotEqual("rashid123", user.Password);
                // The expected hash comes from the same PasswordHash helper. The test therefore
                // fixes that the stored value is the helper's output for this user name and
                // password pair, but not the hashing algorithm itself.
                Assert.Equal(("rashid", GetServerDatas.PasswordHash("rashid", "rashid123"), "3"), (user.UserName, user.Password, user.LogSalesManID));
                Assert.Equal("5", db.Table<MasterTable>().Single().MyWarehouse);
                // NotEmpty only proves that each master list was downloaded and stored, not what
                // it contains.
                Assert.NotEmpty(db.Table<EmiratesTable>().ToList());
                Assert.NotEmpty(db.Table<AreaTable>().ToList());
                Assert.NotEmpty(db.Table<SalesVisitHeaderData>().ToList());
                Assert.NotEmpty(db.Table<NorsazoProductList>().ToList());
                Assert.NotEmpty(db.Table<PackagesList>().ToList());
                Assert.NotEmpty(db.Table<PackageItem>().ToList());
                Assert.NotEmpty(db.Table<FeedBack>().ToList());
                Assert.NotEmpty(db.Table<GetQuickFollowupCustomers>().ToList());
                // Seven is the number of menu rows for this user; the same-day login test reuses
                // this count.
                Assert.Equal(7, db.Table<MenuItems>().Count());
                Assert.NotEmpty(db.Table<UserRoles>().ToList());
                Assert.NotEmpty(db.Table<CTypeData>().ToList());
            }
            Assert.Contains("Label lblHeader: Dashboard Based on Trading Company", home);
            // data.json, Rashid Khan's saleslines: this year 24,910, this month (outside January) today's 3,700 + 10,600 + 3,300
            // = 17,600 for three customers, above last month's; his collectiondetails this month 6,000 + 15,000 + 10,000 + 3,400
            // (in January + 3,000 + 12,500 + 1,700); the targets are salestarget's and collectiontarget's.
            Assert.Contains("Label ytdLbl: YTD 24.91K AED", home);
            // The gauge needle receives the raw year-to-date value, while the label shows it
            // shortened: 24,910 becomes 24.91K and 17,600 becomes 17.6K.
            Assert.Contains("needle 24910", home);
            Assert.Contains("Label mtdLbl: MTD " + (January ? "24.91K" : "17.6K") + " AED", home);
            Assert.Contains("SfBadgeView customersBdg: (3)", home);
            // The up image is expected because this month's sales are above last month's.
            Assert.Contains("Image profitImg: profitup.png", home);
            // Total row of the sales target grid: 60,000 plus 20,000 gives the 80,000 overall
            // target.
            Assert.Contains("[1] Total: | 60,000.00 | 20,000.00 | 80,000.00", home);
            // 6,000 + 15,000 + 10,000 + 3,400 = 34,400; adding January's 3,000 + 12,500 + 1,700
            // gives 51,600.
            Assert.Contains("[1] Total: | 45,000.00 | " + (January ? "51,600.00" : "34,400.00"), home);
            // The title is built from the current year, so the expected text is computed when the
            // test runs.
            Assert.Contains("SfChart sfYearChart: Total Sales of Rashid Khan for the Year of " + DateTime.Today.Year, home);

            var drawer = phone.Run("tap hamburgerButton");
            // The word after "Good" depends on the time of day, so the test takes the real
            // greeting line and checks only its fixed start.
            Assert.Contains("Label greetingLbl: Good ", drawer.Split('\n').Single(l => l.Contains("greetingLbl")) + " RASHID");
            Assert.Contains("Button: [Log Out]", drawer);
        }

        [Fact]
        public void The_target_grid_of_Home_ends_with_a_Total_row_that_adds_up_every_row()
        {
            using var phone = new Phone();
            // The stub's data is changed before Start, so the first login already downloads the
            // two-row target list.
            var row = (JsonObject)phone.Data.Get("salestarget")[0];
            // A JsonNode can belong to only one parent, so rows are deep-cloned before going into
            // the new array. That also explains the second DeepClone of row on the following
            // lines.
            var second = (JsonObject)row.DeepClone();
            second["Salesman"] = "Second Van";
            // The target is sent as a string with a fraction, so the grid must parse it and then
            // show 1,000.50.
            second["Target"] = "1000.50";
            phone.Data.Set("salestarget", new JsonArray(row.DeepClone(), second));
            phone.Start();

            var home = phone.LogIn("rashid", "rashid123");

            Assert.Contains("[1] Second Van | 1,000.50 |", home);
            // each row Rashid Khan's sales this month (outside January) 17,600 less the row's returns 1,000 = 16,600, with the
            // whole-sale 15,000 31,600: of 60,000 27.67%, of 1,000.50 1,659.17%, of the total target 80,000 39.50%
            // (in January 24,910 less 1,000 = 23,910, with the whole-sale 38,910: 39.85%, 2,389.81%, 48.64%); the Total's
            // percentages are its own sums' achievement: 33,200 of 61,000.50, 30,000 of 40,000, 63,200 of 160,000
            Assert.Contains(January ? "[2] Total: | 61,000.50 | 40,000.00 | 160,000.00 | 47,820.00 | 30,000.00 | 77,820.00 | 78.39% | 75.00% | 48.64% | 62,000.00"
                : "[2] Total: | 61,000.50 | 40,000.00 | 160,000.00 | 33,200.00 | 30,000.00 | 63,200.00 | 54.43% | 75.00% | 39.50% | 62,000.00", home);
        }

        [Fact]
        public void A_password_with_a_space_a_hash_and_a_question_mark_logs_in()
        {
            using var phone = new Phone();
            // Only the second user entry is kept, with its password replaced, so it is the only
            // account the server knows.
            var rashid = (JsonObject)phone.Data.Get("users")[1].DeepClone();
            // A space, '#' and '?' each have a special meaning inside a URL, and the login must
            // still match this password exactly.
            rashid["Password"] = "rashid 1#?";
            phone.Data.Set("users", new JsonArray(rashid));
            phone.Start();

            Assert.StartsWith("== SalesHome", phone.LogIn("rashid", "rashid 1#?"));
        }

        [Fact]
        public void On_a_phone_set_to_German_the_login_keeps_the_amounts_of_the_payment_reminders()
        {
            // InGerman runs the body with the culture switched to German, where the comma is the
            // decimal separator.
            Phone.InGerman(() =>
            {
                using var phone = new Phone();
                phone.Start();
                phone.LogIn("rashid", "rashid123");

                using var db = phone.Database();
                var reminder = db.Table<GetQuickFollowupCustomers>().Single();   // Desert Rose Trading's, due yesterday
                // The amounts are stored in the phone's culture as "3400,00". Had the server's dot
                // been dropped while reading, 3400.00 would have become 340000.
                Assert.Equal(("Desert Rose Trading", "3400,00", "3400,00"), (reminder.Customer, reminder.TotalOutstanding, reminder.CollectionTarget));
            });
        }

        [Fact]
        public void A_wrong_password_is_refused()
        {
            using var phone = new Phone();
            phone.Start();

            var screen = phone.LogIn("rashid", "wrong");

            // A refused login stays on MainPage and shows the alert instead of navigating.
            Assert.StartsWith("== MainPage", screen);
            Assert.Contains("[alert] Sorry: The credentials you supplied are incorrect. <Ok>", screen);
        }

        [Fact]
        public void With_the_server_gone_the_remembered_credentials_log_in_from_the_stored_row()
        {
            using var phone = new Phone();
            phone.Start();
            phone.LogIn("rashid", "rashid123");
            // The second Start returns to the login page with the remembered credentials already
            // filled in, so the test taps Login without typing anything.
            phone.Start();
            // With the server stopped, the only way to log in is through the hash row stored by
            // the first login.
            phone.StopServer();
            // Clearing the ids means the assertion below proves they were restored from the stored
            // row.
            GeneralUrls.LogUserId = GeneralUrls.LogSalesManId = null;

            var screen = phone.Run("tap Login");

            Assert.StartsWith("== SalesHome", screen);
            Assert.Equal(("102", "3"), (GeneralUrls.LogUserId, GeneralUrls.LogSalesManId));
        }

        [Fact]
        public void A_second_login_on_the_same_day_does_not_download_again()
        {
            using var phone = new Phone();
            phone.Start();
            phone.LogIn("rashid", "rashid123");
            // The server's menu list is emptied, so a count that stays at 7 shows the second login
            // did not rebuild the menu table from the server.
            phone.Data.Set("menus", new JsonArray());
            phone.Start();

            Assert.StartsWith("== SalesHome", phone.Run("tap Login"));

            using var db = phone.Database();
            Assert.Equal(7, db.Table<MenuItems>().Count());
        }

        [Fact]
        public void On_a_German_phone_Home_reads_the_servers_amounts_and_the_collection_Total_is_the_overall_achievement()
        {
            Phone.InGerman(() =>
            {
                using var phone = new Phone();
                var row = (JsonObject)phone.Data.Get("collectiontarget")[0];
                var second = (JsonObject)row.DeepClone();
                second["Salesman"] = "Second Van";
                second["CollectionTarget"] = "1000.50";
                phone.Data.Set("collectiontarget", new JsonArray(row.DeepClone(), second));
                phone.Start();

                var home = phone.LogIn("rashid", "rashid123");

                // "N" in de-DE gives two decimals with a dot between thousands and a comma before
                // the decimals, so 60000 becomes "60.000,00".
                string N(double amount) => amount.ToString("N", new CultureInfo("de-DE"));
                Assert.Contains("Label ytdLbl: YTD 24.91K AED", home);
                Assert.Contains($"[0] Rashid Khan | {N(60000)} | {N(20000)} | {N(80000)} |", home);
                // each row Rashid Khan's collections this month (outside January) 34,400, of them by current cheque and cash 16,900
                // (in January 51,600 and 25,350): the Total achieves 68,800 of 46,000.50 (103,200 in January)
                Assert.Contains(January ? $"[2] Total: | {N(46000.50)} | {N(103200)} | {N(50700)} | {N(0)} | {N(103200 * 100 / 46000.50)}%"
                    : $"[2] Total: | {N(46000.50)} | {N(68800)} | {N(33800)} | {N(10600)} | {N(68800 * 100 / 46000.50)}%", home);
            });
        }
    }
}
