/*
 * Tests that drive the My Customer pages on a Phone, which is a simulated handset backed by a
 * server loaded from data.json, and check the text each screen dump shows. Cards and Names turn a
 * dump into card strings, so the expected rows can be written as plain constants. Some tests
 * change the server's customer rows before logging in, so the app's first load already sees the
 * changed data. Others read the phone's local SQLite database or the server's data to see what a
 * session or a save stored.
 */
using System.Globalization;
using System.Linq;
using ralveTro.Modal;
using ralveTro.Server;
using Xunit;

namespace ralveTro.Tests
{
    public class MyCustomerTests
    {
        // The cards of the customer list, each as "name | outstanding | target | credit days".
        static string[] Cards(string screen) =>
            screen.Split('\n').Select(l => l.Trim()).SkipWhile(l => l != "ListView ItemsListView").Skip(1)
                .TakeWhile(l => l.StartsWith("Label ") || l == "Button: [View]").Where(l => l.StartsWith("Label "))
                .Select(l => l.Substring(l.IndexOf(": ") + 2)).Chunk(4).Select(c => string.Join(" | ", c)).ToArray();

        /// <summary>
        /// The first field of each card, which is the customer name.
        /// </summary>
        static string[] Names(string screen) => Cards(screen).Select(c => c.Split(" | ")[0]).ToArray();

        // data.json customers of salesman 3 (rashid), as the cards show them (amounts "0,0.0")
        const string AlNoor = "Al Noor Building Materials | Total Outstanding: 12,500.0 | Collection Target: 6,000.0 | Credit Days: 30";
        const string GulfStar = "Gulf Star Contracting | Total Outstanding: 64,000.0 | Collection Target: 20,000.0 | Credit Days: 45";
        const string DesertRose = "Desert Rose Trading | Total Outstanding: 3,400.0 | Collection Target: 3,400.0 | Credit Days: 0";

        [Fact]
        public void My_Customer_lists_all_cards_sorts_them_by_credit_days_and_filters_an_area_and_My_Daily_Customer_views_todays()
        {
            using var phone = new Phone();
            var all = phone.LogInAndOpen("rashid", "rashid123", "My Customer");
            phone.Run("tap btnFilter");
            var sorted = phone.Run("answer Sort By Credit Days");
            phone.Run("tap btnFilter");
            phone.Run("answer Filter By Area");
            var deira = phone.Run("pick areaAutoComplete Deira");
            var daily = phone.OpenFromDrawer("My Daily Customer");
            // The asserted details are Al Noor's, so "View#1" here is the first card of the daily
            // list.
            var details = phone.Run("tap View#1");

            Assert.Equal(new[] { AlNoor, GulfStar, DesertRose }, Cards(all));
            Assert.Equal(new[] { "Desert Rose Trading", "Al Noor Building Materials", "Gulf Star Contracting" }, Names(sorted));   // 0, 30, 45 days
            Assert.Equal(new[] { GulfStar }, Cards(deira));   // the only customer in Deira
            Assert.Equal(new[] { AlNoor, DesertRose }, Cards(daily));   // IsPlannedToday "True"
            // Al Noor's details: credit limit 50000.00, available 37500.00, average sales 8200.00
            Assert.StartsWith("== CustomerDetails ", details);
            // Lines are trimmed because the dump indents them, and Assert.Contains compares whole
            // lines.
            var shown = details.Split('\n').Select(l => l.Trim()).ToArray();
            foreach (var line in new[] { "lblCustomer: Al Noor Building Materials", "CreditLimit: 50,000.00", "CreditDays: 30", "OutStanding: 12,500.00",
                "AvailBalnce: 37,500.00", "AvgSales: 8,200.00", "CollectionTrgt: 6,000.00" })
                Assert.Contains("Label " + line, shown);
        }

        [Fact]
        public void A_customer_row_the_app_cannot_read_brings_Something_went_wrong_to_the_list_and_to_the_details()
        {
            using var phone = new Phone();
            // Al Noor's average sales is no number (its details cannot read it), Desert Rose's visit state is null (the list cannot)
            var customers = phone.Data.Get("customers").AsArray();
            // An empty string in place of a number is what makes Al Noor's details fail to read.
            customers.Single(c => (string)c["CustomerId"] == "5001")["AverageSales"] = "";
            customers.Single(c => (string)c["CustomerId"] == "5003")["IsVisitClosed"] = null;
            // The changed array has to be written back, or the app would read the original rows.
            phone.Data.Set("customers", customers);
            var list = phone.LogInAndOpen("rashid", "rashid123", "My Customer");
            // Dismisses the list's error alert so that the next tap reaches the list.
            phone.Run("answer Ok");
            var details = phone.Run("tap View#1");

            Assert.Contains("[alert] Alert: Something went wrong.Please try again", list);
            Assert.Contains("[alert] Alert: Something went wrong.Please try again", details);
        }

        [Fact]
        public void In_a_comma_decimal_locale_the_cards_and_the_details_show_the_servers_amounts()
        {
            // The Phone is created inside the German culture so the app formats with decimal
            // commas; InGerman restores the previous culture afterwards.
            Phone.InGerman(() =>
            {
                using var phone = new Phone();
                // The position is given as "latitude longitude", so 25.2 is the latitude and 55.3
                // the longitude.
                var all = phone.LogInAndOpen("rashid", "rashid123", "My Customer", "25.2 55.3");
                var details = phone.Run("tap View#1");
                // Starting a sales session stores the open visit header that is read back below.
                phone.StartSession("sales");

                Assert.Equal("Al Noor Building Materials | Total Outstanding: 12.500,0 | Collection Target: 6.000,0 | Credit Days: 30", Cards(all)[0]);
                var shown = details.Split('\n').Select(l => l.Trim()).ToArray();
                // The expected text is built with "N" in de-DE, so 50000.0 becomes "50.000,00".
                foreach (var (label, amount) in new[] { ("CreditLimit", 50000.0), ("OutStanding", 12500.0), ("AvailBalnce", 37500.0), ("AvgSales", 8200.0), ("CollectionTrgt", 6000.0) })
                    Assert.Contains($"Label {label}: {amount.ToString("N", new CultureInfo("de-DE"))}", shown);
                // the visit's position as the server reads it, "longitude,latitude" with decimal points
                using var db = phone.Database();
                // Whatever the culture, the stored position reverses the GPS order and uses
                // decimal points, so "25.2 55.3" becomes "55.3,25.2".
                Assert.Equal("55.3,25.2", db.Table<SalesVisitHeaderData>().Single(v => v.CustomerId == "5001" && v.IsOpenSession == "1").PositionCoordinates);
            });
        }

        [Fact]
        public void Add_customer_asks_for_an_empty_field_creates_a_new_area_and_the_saved_customer_reaches_the_server()
        {
            using var phone = new Phone();
            phone.LogInAndOpen("rashid", "rashid123", "My Customer");
            phone.Run("tap addCust");
            // A Save with every field empty reports only the name, which shows the checks run one
            // at a time in field order.
            var noName = phone.Run("tap Save Customer");
            phone.Run("answer Ok");
            phone.Run("type txtname Marina Tiles Trading");
            phone.Run("type contactPerson Yusuf");
            var noEmail = phone.Run("tap Save Customer");
            phone.Run("answer Ok");
            foreach (var field in new[] { "email yusuf@marinatiles.ae", "mobileNo 0501112233", "telephone 042223344", "fax 042223345" })
                phone.Run("type " + field);
            phone.Run("pick region Sharjah");
            // The plus button asks for a new area name in the selected region; the answer creates
            // the area and the Ok closes its alert.
            phone.Run("tap plus.png");
            var areaMade = phone.Run("answer Al Majaz");
            phone.Run("answer Ok");
            phone.Run("pick area Al Majaz");
            // Every contact field and the area are filled at this point, so the only alert left is
            // the missing route-plan weekday.
            var noDay = phone.Run("tap Save Customer");
            phone.Run("answer Ok");
            phone.Run("pick plannedFrom Sunday 1");
            var saved = phone.Run("tap Save Customer");

            Assert.Contains("[alert] Alert: Please enter customer name", noName);
            Assert.Contains("[alert] Alert: Please enter email", noEmail);
            Assert.Contains("[alert] New Area: Successfully created new area", areaMade);
            Assert.Contains("[alert] Alert: Select atleast one week day from the list for the route plan", noDay);
            // A successful save returns to the Dashboard and shows its alert on that screen.
            Assert.StartsWith("== Dashboard ", saved);
            Assert.Contains("[alert] New Customer: Successfully created new customer,Please synchronize the data from menu", saved);
            // data.json: Sharjah is region 2; the new area is the next after areas 11 to 13; Sunday 1 is weekday 2, none for "And" is "0"
            var area = phone.Data.Rows("areas", r => ServerData.Text(r, "Name") == "Al Majaz").Single();
            // The new area is read from the server's data, which shows the create request reached
            // the server and not just the phone.
            Assert.Equal(("2", "14"), (ServerData.Text(area, "RegionId"), ServerData.Text(area, "MasterId")));
            var customer = phone.Data.Rows("customers", r => ServerData.Text(r, "CustomerName") == "Marina Tiles Trading").Single();
            // Each expected value is paired by position with the column name in the list below it.
            Assert.Equal(new[] { "3", "Yusuf", "yusuf@marinatiles.ae", "0501112233", "042223344", "042223345", "2", "14", "Sunday 1", "2", "0" },
                new[] { "SalesManId", "ContactPerson", "Email", "MobileNo", "TelePhone", "Fax", "EmirateID", "AreaID", "ddlWeekDay",
                    "ddlWeekDayValue", "ddlWeekDay1Value" }.Select(c => ServerData.Text(customer, c)));
        }
    }
}
