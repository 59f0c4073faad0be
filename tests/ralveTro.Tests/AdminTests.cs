/*
 * Drives the admin's Block/Unblock screen through a Phone: first an empty save, then two status
 * changes for one salesman, each read back by picking him again. The screens returned by Run are
 * kept and asserted at the end, and the server's salesmanstatus row is then checked after the last
 * change.
 */
using System.Linq;
using ralveTro.Server;
using Xunit;

namespace ralveTro.Tests
{
    public class AdminTests
    {
        [Fact]
        public void Block_Unblock_asks_for_every_field_then_blocks_a_salesman_and_opens_him_again()
        {
            using var phone = new Phone();
            phone.LogInAndOpen("admin", "admin123", "Block/Unblock");

            // Saving before anything is picked is the empty case; Ok closes its alert before the
            // form is filled.
            var empty = phone.Run("tap Save");
            phone.Run("answer Ok");
            // sets Rashid Khan's status, then picks him again to read it
            string SetStatus(string action, string remarks)
            {
                // After the save, the same company and salesman are picked again, and the screen
                // of that last pick is returned, so the caller sees the status, remarks and
                // offered actions as reloaded.
                phone.Run("pick companyEntry Trading");
                phone.Run("pick salesmanEntry Rashid Khan");
                phone.Run("pick actionEntry " + action);
                phone.Run("type txtRemarks " + remarks);
                Assert.Contains("[alert] Alert: Status changed for salesman", phone.Run("tap Save"));
                phone.Run("answer Ok");
                phone.Run("pick companyEntry Trading");
                return phone.Run("pick salesmanEntry Rashid Khan");
            }
            var blocked = SetStatus("Block", "Overdue cheques");
            var opened = SetStatus("Open", "Cheques cleared");

            Assert.Contains("[alert] Alert: Please fill all the fields", empty);
            // data.json salesmanstatus: Rashid Khan (company 1, salesman 3) is Open, so Block is the only action offered
            Assert.Contains("Label lblCurStatus: Block", blocked);
            Assert.Contains("Label lblRemarks: Overdue cheques", blocked);
            Assert.Contains("SfAutoComplete actionEntry [Action]:   (options: Open)", blocked);
            Assert.Contains("Label lblCurStatus: Open", opened);
            Assert.Contains("Label lblRemarks: Cheques cleared", opened);
            Assert.Contains("SfAutoComplete actionEntry [Action]:   (options: Block)", opened);
            // Single requires exactly one status row for salesman 3, so the two saves share one
            // row; the tuple checks company, status id and creator in one assert.
            var status = phone.Data.Rows("salesmanstatus", r => ServerData.Text(r, "SalesManId") == "3").Single();
            Assert.Equal(("1", "1", "101"), (ServerData.Text(status, "CompanyId"), ServerData.Text(status, "StatusId"), ServerData.Text(status, "CreatedBy")));
        }
    }
}
