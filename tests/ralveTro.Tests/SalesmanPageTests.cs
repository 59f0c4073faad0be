using System.Linq;
using System.Threading;
using ralveTro.Utils;
using Xunit;

namespace ralveTro.Tests
{
    // The salesman's pages of issue 7: My Customer's search, the customer's outstanding link, TDS & MSDS.
    // Customers, products and files are the sample data's (stubs/Server/data.json).
    public class SalesmanPageTests
    {
        /// <summary>
        /// The caller disposes the returned phone.
        /// </summary>
        static Phone Salesman(string page)
        {
            var phone = new Phone();
            phone.LogInAndOpen("rashid", "rashid123", page);
            return phone;
        }

        /// <summary>
        /// 17 is the length of "Label nameLabel: ", so only the customer name is kept.
        /// </summary>
        static string[] Cards(string screen) =>
            screen.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("Label nameLabel: ")).Select(l => l.Substring(17)).ToArray();

        [Fact]
        public void My_Customer_search_after_a_sort_an_area_filter_and_Clear_All_shows_the_customer_picked()
        {
            using var phone = Salesman("My Customer");
            phone.Run("tap btnFilter");
            phone.Run("answer Sort By Credit Days");
            // A sort must not keep the search from narrowing the cards to the one customer.
            Assert.Equal(new[] { "Gulf Star Contracting" }, Cards(phone.Run("pick autoComplete Gulf Star Contracting")));
            phone.Run("tap btnFilter");
            phone.Run("answer Filter By Area");
            phone.Run("pick areaAutoComplete Al Quoz");
            Assert.Equal(new[] { "Al Noor Building Materials" }, Cards(phone.Run("pick autoComplete Al Noor Building Materials")));
            phone.Run("tap btnFilter");
            // Clear All must drop both the sort and the area filter before the last search.
            phone.Run("answer Clear All");

            var screen = phone.Run("pick autoComplete Desert Rose Trading");

            Assert.Equal(new[] { "Desert Rose Trading" }, Cards(screen));
        }

        [Fact]
        public void The_outstanding_link_opens_Cash_Outstanding_once_each_time_the_customer_is_shown()
        {
            // Desert Rose Trading's message names the cash customers, so its page shows the link
            using var phone = Salesman("My Customer");
            phone.Run("pick autoComplete Desert Rose Trading");
            Assert.StartsWith("== CustomerDetails ", phone.Run("tap View"));
            // Three rounds: each tap must open exactly one Cash Outstanding page, and back must
            // return to the details.
            for (int i = 0; i < 3; i++)
            {
                Assert.StartsWith("== CashOutstandingView ", phone.Run("tap Click here for more information"));

                Assert.StartsWith("== CustomerDetails ", phone.Run("back"));
            }
        }

        [Fact]
        public void The_TDS_icon_opens_the_products_file_and_a_product_without_one_shows_none()
        {
            using var phone = Salesman("TDS & MSDS");
            // the page loads its list in a Task that the phone does not see: look again until it is there
            for (int i = 0; i < 100 && !phone.Run("screen").Contains("Tile Adhesive 20kg"); i++) Thread.Sleep(50);
            phone.Run("pick autoComplete Steel Rebar 12mm");

            var screen = phone.Run("tap tds.png");

            // tdsmsds 9002 has a TDS; files holds Files/9002tds.pdf
            Assert.Contains($"(opened: {GeneralUrls.service_domain}Files/9002tds.pdf)", screen);
            Assert.DoesNotContain("[alert]", screen);
            // The text after the list header must have no image for this product; the index throws
            // if the list is absent.
            Assert.DoesNotContain("Image: ", phone.Run("pick autoComplete Tile Adhesive 20kg").Split("ListView itemListView")[1]);
            // with the server down the file is not called missing
            phone.Run("pick autoComplete Steel Rebar 12mm");
            // Stopped after the product is picked, so only the file request meets the dead server.
            phone.StopServer();
            Assert.Contains("[alert] Alert: Something went wrong.Please try again", phone.Run("tap tds.png"));
        }
    }
}
