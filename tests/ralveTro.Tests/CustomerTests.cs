/*
 * Tests the customer screens driven through Phone: a sales visit's product list and cart, the RP
 * user's add-customer form with a new area, Sync All, duplicate names and notifications. Each test
 * keeps the screens returned by Run and asserts on them, then checks the server's tables through
 * phone.Data. FillRpCustomer is shared by the RP tests and leaves the add form filled but unsaved,
 * so each caller picks the area before Save Customer. One test stops the server to see both
 * add-customer forms report the failure without hanging.
 */
using System;
using System.Linq;
using ralveTro.Server;
using Xunit;

namespace ralveTro.Tests
{
    public class CustomerTests
    {
        [Fact]
        public void Add_to_cart_lists_the_products_and_View_Cart_sums_the_two_added()
        {
            using var phone = new Phone();

            var products = phone.StartSalesVisit();   // Al Noor Building Materials
            // Two plus taps add two of the first row, and 5 typed into the third row's quantity
            // brings the cart count to 7.
            phone.Run("tap plus.png");
            phone.Run("tap plus.png");
            var added = phone.Run("type txtQty#3 5");
            // A rate above the original is accepted, so the cart uses 24.00 for the third row.
            phone.Run("type Entry#3 24.00");   // the third row's rate
            var cart = phone.Run("tap Continue Checkout");

            // data.json products: the base units (UnitId 0) of 9001, 9002, 9003, each with its other unit
            Assert.Contains("Label: Cement OPC 50kg", products);
            Assert.Contains("SfComboBox unitComboBox: KG  (options: KG | TON)", products);
            Assert.Contains("Label: Tile Adhesive 20kg", products);
            Assert.Contains("Label txtCartLbl: 7", added);   // 2 bags of cement + 5 of tile adhesive
            // gross 2 x 18.50 (cement) + 5 x 24.00 (tile adhesive, typed above its 22.00) = 157.00; VAT 5 % = 7.85; net 164.85
            Assert.StartsWith("== ViewCart ", cart);
            Assert.Contains("Entry txtGross: 157 (disabled)", cart);
            Assert.Contains("Entry txtVat: 7.85 (disabled)", cart);
            Assert.Contains("Entry txtNet: 164.85 (disabled)", cart);
        }

        [Fact]
        public void The_RP_user_adds_a_customer_in_a_new_area_who_shows_after_Sync_All_and_the_same_name_is_a_duplicate()
        {
            using var phone = new Phone();
            phone.LogInAndOpen("imran", "imran123", "My Customer");
            FillRpCustomer(phone, "Palm Marine Works");
            // On this form plus.png adds an area: the answer names it, Ok closes the confirmation,
            // and the new area is then picked.
            phone.Run("tap plus.png");
            phone.Run("answer Khalifa City");
            phone.Run("answer Ok");
            phone.Run("pick area Khalifa City");

            var saved = phone.Run("tap Save Customer");
            phone.Run("answer Ok");
            // Sync All runs before My Customer is reopened, so the list read next includes the new
            // customer.
            phone.OpenFromDrawer("Synchronize");
            phone.Run("tap Sync All");
            var customers = phone.OpenFromDrawer("My Customer");
            // The same name with the same area is entered again; saving it gives the duplicate
            // alert instead of a second customer.
            FillRpCustomer(phone, "Palm Marine Works");
            phone.Run("pick area Khalifa City");
            var again = phone.Run("tap Save Customer");

            Assert.Contains("[alert] New Customer: Successfully created new customer", saved);
            Assert.Contains("Label nameLabel: Harbor Marine Supplies", customers);
            Assert.Contains("Label nameLabel: Palm Marine Works", customers);
            Assert.Contains("[alert] New Customer: Duplicate customer name", again);
            // the new area is the next after data.json's RP areas 31 and 32
            var kept = phone.Data.Rows("customers", r => ServerData.Text(r, "Customer") == "Palm Marine Works").Single();
            Assert.Equal(("4", "33", "Khalifa City"), (ServerData.Text(kept, "SalesManId"), ServerData.Text(kept, "AreaID"), ServerData.Text(kept, "Area")));
        }

        [Fact]
        public void Both_add_customer_forms_say_so_when_the_server_is_down_and_an_RP_area_keeps_a_slash_in_its_name()
        {
            // with the server down: a new area, then the customer saved; what each shows
            static (string Area, string Customer) Down(Phone phone)
            {
                // Stops the server, then adds an area and saves the customer on the form already
                // open, returning both screens; as a static local it uses only the phone passed
                // in.
                phone.StopServer();
                phone.Run("tap plus.png");
                var area = phone.Run("answer Karama");
                phone.Run("answer Ok");
                return (area, phone.Run("tap Save Customer"));
            }

            string picked, rpArea;
            (string Area, string Customer) rpDown, down;
            // Each Phone has its own using block, so the first is disposed before the second user
            // logs in.
            using (var phone = new Phone())
            {
                phone.LogInAndOpen("imran", "imran123", "My Customer");
                FillRpCustomer(phone, "Palm Marine Works");
                phone.Run("tap plus.png");
                phone.Run("answer Marina / Phase 2");
                phone.Run("answer Ok");
                picked = phone.Run("pick area Marina / Phase 2");
                // The stored area is read back as name|region while the server still runs, before
                // Down stops it, and joining the rows would expose any duplicate.
                rpArea = string.Join(",", phone.Data.Rows("rpareas", r => ServerData.Text(r, "MasterId") == "33")
                    .Select(r => ServerData.Text(r, "Name") + "|" + ServerData.Text(r, "RegionId")));
                rpDown = Down(phone);
            }
            using (var phone = new Phone())
            {
                phone.LogInAndOpen("rashid", "rashid123", "My Customer");
                // The salesman's add form uses its own field names and picks its area from the
                // list, instead of adding one, before the same Down sequence.
                phone.Run("tap addCust");
                foreach (var field in new[] { "txtname Palm Works", "contactPerson Omar", "email omar@palm.ae", "mobileNo 0501234567",
                    "telephone 042345678", "fax 042345679" })
                    phone.Run("type " + field);
                phone.Run("pick region Dubai");
                phone.Run("pick area Deira");
                phone.Run("pick plannedFrom Monday 1");
                down = Down(phone);
            }

            // data.json rpregions: Abu Dhabi is 22; the new area the next after rpareas 31 and 32
            Assert.Contains("SfAutoComplete area [Select Area]: Marina / Phase 2", picked);
            Assert.Equal("Marina / Phase 2|22", rpArea);
            foreach (var screen in new[] { rpDown.Area, rpDown.Customer, down.Area, down.Customer })
            {
                // All four screens, area and customer on both forms, must show the generic failure
                // alert and no loading marker.
                Assert.Contains("[alert] Alert: Something went wrong.Please try again", screen);
                Assert.DoesNotContain("(loading", screen);
            }
        }

        /// <summary>
        /// Opens the RP add-customer form, types the name and two contacts with their numbers and
        /// emails, then picks the region and planned day; the area and the save are left to the
        /// caller.
        /// </summary>
        static void FillRpCustomer(Phone phone, string name)
        {
            phone.Run("tap addCust");
            foreach (var field in new[] { "txtcname " + name, "txtsname1 Omar", "txtsnumber1 0501234567", "txtsemail1 omar@palm.ae",
                "txtcname1 Sara", "txtcnumber1 0507654321", "txtcemail1 sara@palm.ae" })
                phone.Run("type " + field);
            phone.Run("pick region Abu Dhabi");
            phone.Run("pick plannedFrom Monday 1");
        }

        [Fact]
        public void Notifications_list_the_reminders_due_by_today_and_a_new_date_keeps_one_away_after_Sync_All()
        {
            using var phone = new Phone();
            var due = phone.LogInAndOpen("rashid", "rashid123", "Notifications", "25.2 55.3");
            // Three days ahead is after today, so the updated reminder no longer counts as due.
            string newDate = DateTime.Today.AddDays(3).ToString("yyyy-MM-dd");

            // Update opens the due reminder; the feedback, a new reminder date, an expected value
            // and the PDC tick are all set before the save.
            phone.Run("tap Update");
            phone.Run("pick collectionFeedback Check will be ready on");
            phone.Run("tap reminderOn");
            phone.Run("answer " + newDate);
            phone.Run("type expectedValue 3400");
            phone.Run("tap pdc");
            phone.Run("tap btnUpdates");
            var saved = phone.Run("answer Yes");
            var after = phone.Run("answer Ok");
            phone.OpenFromDrawer("Synchronize");
            phone.Run("tap Sync All");
            var synced = phone.OpenFromDrawer("Notifications");

            // data.json followups: Desert Rose due yesterday, Gulf Star in four days
            Assert.Contains("Label: Desert Rose Trading", due);
            Assert.DoesNotContain("Gulf Star", due);
            Assert.Contains("[alert] Alert: Successfully saved feedback", saved);
            Assert.DoesNotContain("Desert Rose", after);
            Assert.DoesNotContain("Desert Rose", synced);
            // Single shows that the customer's followup was updated rather than duplicated, and
            // its ReminderOn is the new date.
            var reminder = phone.Data.Rows("followups", r => ServerData.Text(r, "CustomerId") == "5003").Single();
            Assert.Equal(newDate, ServerData.Text(reminder, "ReminderOn"));
        }
    }
}
