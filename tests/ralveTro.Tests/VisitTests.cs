/*
 * Covers a salesman's customer visits from the customer page: starting a session with a purpose,
 * the cash-customers info link, blocks on sales, ending a session with collection feedback, and
 * uploading a POS picture. Most tests open a customer through OpenCustomer or LogInAndOpen with
 * the position "25.2 55.3". Some first edit server tables through phone.Data. Results are then
 * read from the phone's database or from the rows the server received.
 */
using System;
using System.IO;
using System.Linq;
using ralveTro.Modal;
using ralveTro.Server;
using Xunit;

namespace ralveTro.Tests
{
    public class VisitTests
    {
        // My Customer's cards (data.json): 1 Al Noor Building Materials, 2 Gulf Star Contracting, 3 Desert Rose Trading.
        static Phone OpenCustomer(int card)
        {
            var phone = new Phone();
            // Logs in as the salesman with position "25.2 55.3" and opens the card numbered card
            // through its "View#" button.
            phone.LogInAndOpen("rashid", "rashid123", "My Customer", "25.2 55.3");
            phone.Run("tap View#" + card);
            return phone;
        }

        [Fact]
        public void Start_Session_asks_for_a_purpose_then_opens_the_visit_with_its_type_position_and_a_new_visit_id()
        {
            using var phone = OpenCustomer(2);
            var none = phone.Run("tap Start Session");
            // Dismisses the missing-purpose alert before a purpose is chosen.
            phone.Run("answer Ok");

            var page = phone.StartSession("phone");

            Assert.Contains("[alert] Alert: Please select purpose of visit", none);
            Assert.StartsWith("== DataForm ", page);
            Assert.Contains("Button: [Add Items]", page);   // an order over phone may take items
            using var db = phone.Database();
            // Single fails unless exactly one visit header was saved for customer 5002.
            var visit = db.Table<SalesVisitHeaderData>().Single(v => v.CustomerId == "5002");
            // Order Over Phone is visit type 2; the position is "longitude,latitude"; data.json's visit id of Gulf Star is ...9C02
            Assert.Equal(("1", "2", "55.3,25.2"), (visit.IsOpenSession, visit.VisitType, visit.PositionCoordinates));
            Assert.True(Guid.TryParse(visit.VisitId, out _));
            // The visit id must parse as a GUID and differ from the sample data's id for this
            // customer, so a new one was generated.
            Assert.NotEqual("3F2B6C1A-8D4E-4B7A-9C21-5E6F7A8B9C02", visit.VisitId.ToUpperInvariant());
        }

        [Fact]
        public void The_info_link_lists_the_cash_customers_invoices_or_says_there_are_none()
        {
            using var phone = new Phone();
            // Gulf Star (5002) gets the cash customers' message, but data.json's cashoutstanding has no row of its own
            var customers = phone.Data.Get("customers").AsArray();
            // Giving customer 5002 the cash-customers message makes its page show the info link,
            // although no outstanding row belongs to it.
            customers.Single(c => (string)c["CustomerId"] == "5002")["Message"] = "Some of your cash/credit customers have outstanding invoices.";
            phone.Data.Set("customers", customers);
            phone.LogInAndOpen("rashid", "rashid123", "My Customer");
            phone.Run("tap View#3");

            var invoices = phone.Run("tap infolink");
            phone.Run("back");
            // The two backs leave the outstanding list and then the customer page, returning to
            // the card list.
            phone.Run("back");
            phone.Run("tap View#2");
            var none = phone.Run("tap infolink");

            // data.json cashoutstanding: Desert Rose's invoice SI-2026-0088 of 12 days ago
            Assert.StartsWith("== CashOutstandingView \"Outstanding List - Cash Customers\"", invoices);
            Assert.Contains("SfDataGrid dataGrid: Customer Name | Voucher No | Invoice Date | Balance | Elapsed Days | Credit Days | LPO No", invoices);
            Assert.Contains($"[0] Desert Rose Trading | SI-2026-0088 | {DateTime.Today.AddDays(-12):yyyy-MM-dd} | 3400.00 | 12 | 0 | LPO-5003", invoices);
            Assert.Contains("[alert] Alert: Currently data not available.Try again!", none);
        }

        [Fact]
        public void A_block_keeps_sales_away_the_salesmans_from_the_customer_shown_again_and_a_cash_customers_from_Add_Items()
        {
            using var phone = new Phone();
            // salesman 3 (rashid) is blocked; Desert Rose (5003) blocks the sales of all for its outstanding invoices
            var status = phone.Data.Get("salesmanstatus").AsArray();
            // Status "2" blocks salesman 3; setting it back to "1" later lifts the block.
            status.Single(s => (string)s["SalesManId"] == "3")["StatusId"] = "2";
            phone.Data.Set("salesmanstatus", status);
            var customers = phone.Data.Get("customers").AsArray();
            customers.Single(c => (string)c["CustomerId"] == "5003")["Message"] = "Some of your cash/credit customers have outstanding invoices.";
            // The block flag is stored as the string "true", as the table's other text cells are.
            customers.Single(c => (string)c["CustomerId"] == "5003")["BlockSales"] = "true";
            phone.Data.Set("customers", customers);
            phone.LogInAndOpen("rashid", "rashid123", "My Customer", "25.2 55.3");
            phone.Run("tap View#1");
            phone.OpenFromDrawer("Ageing Details");
            // Opening another page and going back shows the customer page again, which is the
            // state checked as again.
            var again = phone.Run("back");
            status = phone.Data.Get("salesmanstatus").AsArray();
            status.Single(s => (string)s["SalesManId"] == "3")["StatusId"] = "1";
            // The block is lifted while the customer page is open, so only the next View shows its
            // effect.
            phone.Data.Set("salesmanstatus", status);
            phone.Run("back");
            var unblocked = phone.Run("tap View#1");
            var visit = phone.StartSession("sales");

            Assert.StartsWith("== CustomerDetails ", again);
            Assert.Contains("Sales (disabled)", again);
            Assert.Contains("Order Over Phone (disabled)", again);
            // unblocked, he may sell to Al Noor again; Desert Rose still keeps Add Items away
            Assert.Contains("SfRadioButton sales: ( ) Sales\n", unblocked.Replace("\r", ""));
            Assert.StartsWith("== DataForm ", visit);
            Assert.DoesNotContain("[Add Items]", visit);
            Assert.Contains("[End Session]", visit);
        }

        [Fact]
        public void End_Session_wants_a_collection_feedback_then_ends_the_visit_and_sends_it_to_the_server()
        {
            using var phone = OpenCustomer(3);
            phone.StartSession("collection");
            string reminder = DateTime.Today.AddDays(3).ToString("yyyy-MM-dd");

            phone.Run("tap End Session");
            // The first End Session has no feedback, so the confirmation leads to the
            // mandatory-feedback alert instead of ending the visit.
            var none = phone.Run("answer Yes");
            phone.Run("answer Ok");
            phone.Run("pick Feedback Check will be ready on");
            phone.Run("tap Reminder On");
            phone.Run("answer " + reminder);
            phone.Run("type Expected 3400");
            phone.Run("tap PDC");
            phone.Run("type Remarks Shop closed for renovation");
            phone.Run("tap End Session");
            var ended = phone.Run("answer Yes");
            var after = phone.Run("answer Ok");

            Assert.Contains("[alert] Alert: Collection feedback is mandatory", none);   // Desert Rose's collection target is 3400.00
            Assert.Contains("[alert] Alert: Successfully ended session", ended);
            Assert.StartsWith("== Dashboard ", after);
            // data.json: "Check will be ready on" is feedback ...7082; a collection visit is type 1; PDC is cheque type 0
            var visit = phone.Data.Rows("visits", _ => true).Single();
            // The expected position "55.3,25.2" swaps the order of the login's "25.2 55.3".
            // ChequeType "0" comes from tapping PDC.
            Assert.Equal(new[] { "5003", "3", "1", "B2C3D4E5-F607-4819-8A2B-3C4D5E6F7082", reminder, "3400", "0", "false", "Shop closed for renovation", "55.3,25.2" },
                new[] { "CustomerId", "SalesmanId", "VisitType", "FeedbackId", "PaymentReminderOn", "ExpectedValue", "ChequeType", "IsPOSExists",
                    "POSRemarks", "PositionCoordinates" }.Select(c => ServerData.Text(visit, c)));
            Assert.NotEqual("3F2B6C1A-8D4E-4B7A-9C21-5E6F7A8B9C03", ServerData.Text(visit, "VisitId").ToUpperInvariant());
            // Desert Rose's payment reminder now falls on the reminder day and expects the 3400 by PDC
            var followup = phone.Data.Rows("followups", r => ServerData.Text(r, "CustomerId") == "5003").Single();
            Assert.Equal(new[] { reminder, "3400", "0", "PDC" },
                new[] { "ReminderOn", "ExpectedAmount", "ChequeType", "ChequeTypeName" }.Select(c => ServerData.Text(followup, c)));
        }

        [Fact]
        public void A_POS_picture_from_the_camera_is_saved_and_the_server_holds_its_bytes()
        {
            using var phone = OpenCustomer(2);
            phone.StartSession("collection");
            var picture = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "pos.jpg");
            // The JPEG start bytes are followed by 500 pattern bytes; i * 7 wraps modulo 256 in
            // the byte cast.
            var bytes = new byte[] { 0xFF, 0xD8, 0xFF, 0xE0 }.Concat(Enumerable.Range(0, 500).Select(i => (byte)(i * 7))).ToArray();
            File.WriteAllBytes(picture, bytes);

            phone.Run("tap POS Exists");
            phone.Run("camera " + picture);
            var preview = phone.Run("tap Take Picture");
            var saved = phone.Run("tap Save");
            var back = phone.Run("answer Ok");

            Assert.StartsWith("== ViewPicture ", preview);
            Assert.Contains("[alert] Image Upload: Image saved successfully", saved);
            Assert.StartsWith("== DataForm ", back);
            // the picture is named <time>_<customer id>.jpg: Gulf Star is 5002
            var upload = phone.Data.Rows("files", r => ServerData.Text(r, "Path").StartsWith("Uploads/")).Single();
            Assert.EndsWith("_5002.jpg", ServerData.Text(upload, "Path"));
            // The upload's Base64 text must decode to exactly the bytes written to the camera
            // file.
            Assert.Equal(bytes, Convert.FromBase64String(ServerData.Text(upload, "Base64")));
        }
    }
}
