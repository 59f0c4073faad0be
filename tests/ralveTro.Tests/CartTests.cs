/*
 * Drives the app's cart, visit and reminder screens through Phone, then reads what reached the
 * server through ServerData. Each test walks the screens by typed commands, keeps the screen each
 * step returns and asserts on those screens and on the server's table rows. One test stops the
 * server mid-visit and starts a fresh ServerHost at the same address to show a queued visit going
 * up later. Another runs the cart under a German culture to check amounts in both directions.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using ralveTro.Server;
using Xunit;

namespace ralveTro.Tests
{
    public class CartTests
    {
        [Fact]
        public void A_ticked_package_puts_its_paid_and_its_free_rows_in_the_cart()
        {
            using var phone = new Phone();
            phone.StartSalesVisit();   // Al Noor Building Materials

            // The packages screen shows the package unticked; ticking it and tapping + fills the
            // cart with its paid and free rows.
            var packages = phone.Run("tap Available Packages");
            phone.Run("tap lstcheck");
            var products = phone.Run("tap +");
            var cart = phone.Run("tap Continue Checkout");

            // data.json packages: "Cement 10+1"; its packageitems: 10 bags of cement at 18.50 and 1 free (FOC), rates locked
            Assert.Contains("SfCheckBox lstcheck: [ ] Cement 10+1", packages);
            Assert.Contains("Label txtCartLbl: 11", products);
            Assert.Contains("Entry: 18.50 (disabled)", products);
            Assert.Contains("Entry: 0.00 (disabled)", products);
            // StartsWith shows that Continue Checkout moved to the cart page instead of stopping
            // on an alert.
            Assert.StartsWith("== ViewCart ", cart);
            Assert.Contains("Entry txtQty: 10 (disabled)", cart);
            Assert.Contains("Entry txtQty: 1 (disabled)", cart);
            Assert.Contains("Label: Rate : AED 0.00", cart);
            Assert.Contains("Entry txtGross: 185 (disabled)", cart);   // 10 x 18.50 and the free bag at 0.00
        }

        [Fact]
        public void Order_Now_refuses_a_net_over_the_available_balance_and_sends_the_order_to_the_server()
        {
            using var phone = new Phone();
            phone.StartSalesVisit();   // Al Noor Building Materials
            // Two taps on the first row's plus add two bags of cement, and 20000 in the second
            // row's quantity pushes the net over the customer's available balance.
            phone.Run("tap plus.png");
            phone.Run("tap plus.png");
            phone.Run("type txtQty#2 20000");

            var cart = phone.Run("tap Continue Checkout");
            // With the over-limit net, Order Now gives the Sales Block alert; after Ok, removing
            // the second cart row leaves only the cement.
            var blocked = phone.Run("tap Order Now");
            phone.Run("answer Ok");
            var smaller = phone.Run("tap remove#2");
            phone.Run("tap Order Now");
            // Yes confirms the order, and Ok closes the success alert, after which the app is on
            // the Dashboard.
            var saved = phone.Run("answer Yes");
            var after = phone.Run("answer Ok");

            // 2 bags of cement at 18.50 and 20000 kg of rebar at 2.65: gross 53037.00, VAT 5 % 2651.85, net 55688.85,
            // over Al Noor's available balance of 37500.00 (data.json customers); without the rebar 37.00 + 1.85 = 38.85
            Assert.Contains("Entry txtNet: 55688.85 (disabled)", cart);
            Assert.Contains("[alert] Sales Block: Net amount exceeded the available balance(37500) <Ok>", blocked);
            Assert.Contains("Entry txtGross: 37 (disabled)", smaller);
            Assert.Contains("Entry txtVat: 1.85 (disabled)", smaller);
            Assert.Contains("Entry txtNet: 38.85 (disabled)", smaller);
            Assert.Contains("[alert] Alert: Sales order saved successfully", saved);
            Assert.StartsWith("== Dashboard ", after);
            // Single requires exactly one visit and one order on the server, so the refused
            // attempt stored nothing.
            var visit = phone.Data.Rows("visits", _ => true).Single();
            var order = phone.Data.Rows("salesorders", _ => true).Single();
            Assert.Equal("5001", ServerData.Text(visit, "CustomerId"));
            Assert.Equal(("5001", ServerData.Text(visit, "VisitId"), "false"),
                (ServerData.Text(order, "CustomerId"), ServerData.Text(order, "VisitId"), ServerData.Text(order, "IsBlocked")));
            // SOFullDetails holds the order lines as JSON array text, and Single shows that only
            // the cement line went up; the explicit string casts need quantity and rate stored as
            // JSON strings.
            var line = (JsonObject)JsonNode.Parse(ServerData.Text(order, "SOFullDetails")).AsArray().Single();
            Assert.Equal(("9001", "2", "18.50"), ((string)line["MasterId"], (string)line["Quantity"], (string)line["Rate"]));
        }

        [Fact]
        public void A_visit_ended_with_the_server_down_waits_under_Unsynchronized_Orders_and_goes_up_with_the_next_session()
        {
            using var phone = new Phone();
            phone.Start();
            // The gps command runs between Start and LogIn, so the position is set before the user
            // logs in.
            phone.Run("gps 25.2 55.3");
            phone.LogIn("rashid", "rashid123");

            // a visit for the collection only to the first card of My Customer, ended with its feedback
            string Visit(bool serverDown)
            {
                // Views the first card and starts a collection session; with serverDown the server
                // stops after the session start, so the feedback and End Session happen offline.
                // Returns the screen after confirming the end.
                phone.OpenFromDrawer("My Customer");
                phone.Run("tap View");
                phone.StartSession("collection");
                if (serverDown) phone.StopServer();
                phone.Run("pick Feedback Amount Collected");
                phone.Run("type Remarks no POS");
                phone.Run("tap End Session");
                return phone.Run("answer Yes");
            }

            // After the offline end, the customer no longer shows in My Customer and waits in
            // Unsynchronized Orders with its area.
            var ended = Visit(serverDown: true);   // Al Noor Building Materials
            var customers = phone.Run("answer Ok");
            var pending = phone.OpenFromDrawer("Unsynchronized Orders");
            phone.Run("answer Ok");
            // the server back at its address, with the sample data afresh: nothing reached it while it was down
            using var server = ServerHost.Start(phone.Server.Urls.First(), Path.Combine(AppContext.BaseDirectory, "data.json"));
            // The second visit, made with the server up, leaves Unsynchronized Orders empty, and
            // the server then holds both visits.
            Visit(serverDown: false);   // the first card left: Gulf Star Contracting
            phone.Run("answer Ok");
            var none = phone.OpenFromDrawer("Unsynchronized Orders");

            Assert.Contains("[alert] Alert: Successfully ended session", ended);
            Assert.DoesNotContain("Al Noor", customers);
            Assert.Contains("Label nameLabel: Al Noor Building Materials", pending);
            Assert.Contains("Label Status: Status: Al Quoz", pending);   // data.json: Al Noor's area
            Assert.DoesNotContain("nameLabel", none);
            // data.json customers: Al Noor 5001, Gulf Star 5002
            Assert.Equal(new[] { "5001", "5002" },
                ServerHost.Data(server).Rows("visits", _ => true).Select(v => ServerData.Text(v, "CustomerId")).OrderBy(c => c));
        }

        [Fact]
        public void A_payment_reminder_asks_for_its_feedback_and_sends_the_saved_one_to_the_server()
        {
            using var phone = new Phone();
            phone.LogInAndOpen("rashid", "rashid123", "Notifications", "25.2 55.3");
            phone.Run("tap Update");   // Desert Rose Trading, the reminder due by today
            // Nine days ahead, in the same yyyy-MM-dd form that is answered to the date picker and
            // compared with the stored value.
            string reminder = DateTime.Today.AddDays(9).ToString("yyyy-MM-dd");

            // The first save, with no feedback, and the second, with Others but no details, are
            // each refused and closed with Ok; only after the text and a reminder date are given
            // does the save succeed.
            phone.Run("tap btnUpdates");
            var missing = phone.Run("answer Yes");
            phone.Run("answer Ok");
            phone.Run("pick collectionFeedback Others");
            phone.Run("tap btnUpdates");
            var noDetails = phone.Run("answer Yes");
            phone.Run("answer Ok");
            phone.Run("type otherFeedback Owner back next week");
            phone.Run("tap reminderOn");
            phone.Run("answer " + reminder);
            phone.Run("tap btnUpdates");
            var saved = phone.Run("answer Yes");
            var list = phone.Run("answer Ok");

            Assert.Contains("[alert] Alert: Collection feedback is mandatory", missing);
            Assert.Contains("[alert] Alert: Please enter feedback details and collection followup date", noDetails);
            Assert.Contains("[alert] Alert: Successfully saved feedback", saved);
            Assert.DoesNotContain("Desert Rose", list);
            // data.json: customer 5003 with a collection target of 3400.00; feedback "Others" is B2C3…7083|3
            var visit = phone.Data.Rows("visits", _ => true).Single();
            Assert.Equal(("5003", "B2C3D4E5-F607-4819-8A2B-3C4D5E6F7083", "Owner back next week", reminder, "3400.00", "55.3,25.2"),
                (ServerData.Text(visit, "CustomerId"), ServerData.Text(visit, "FeedbackId"), ServerData.Text(visit, "PaymentRemarks"),
                 ServerData.Text(visit, "PaymentReminderOn"), ServerData.Text(visit, "CollectionTarget"), ServerData.Text(visit, "PositionCoordinates")));
        }

        [Fact]
        public void In_a_comma_decimal_locale_the_cart_sums_the_server_rates_and_a_rate_below_the_original_goes_back()
        {
            // The whole body, Phone construction included, runs inside InGerman.
            Phone.InGerman(() =>
            {
                using var phone = new Phone();
                phone.StartSalesVisit();   // Al Noor Building Materials
                // The lower rate is refused, and the alert still quotes 18.50 with a dot, while
                // the cart's VAT and net show decimal commas.
                var below = phone.Run("type Entry#1 17.00");   // cement's rate, 18.50 in data.json products
                phone.Run("answer Ok");
                phone.Run("tap plus.png");
                phone.Run("tap plus.png");

                var cart = phone.Run("tap Continue Checkout");

                // 2 x 18.50 = 37.00, VAT 5 % 1.85, net 38.85, shown in de-DE
                Assert.Contains("[alert] Alert: Can't apply rate less than original rate (AED:18.50)", below);
                // Gross 37 has no fraction, so only VAT and net show the comma.
                Assert.Contains("Entry txtGross: 37 (disabled)", cart);
                Assert.Contains("Entry txtVat: 1,85 (disabled)", cart);
                Assert.Contains("Entry txtNet: 38,85 (disabled)", cart);
            });
        }
    }
}
