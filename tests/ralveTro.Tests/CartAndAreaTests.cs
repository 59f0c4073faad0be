using Xunit;

namespace ralveTro.Tests
{
    public class CartAndAreaTests
    {
        [Fact]
        public void The_RP_users_area_filter_lists_the_RP_areas_and_keeps_that_areas_customers()
        {
            using var phone = new Phone();
            phone.LogInAndOpen("imran", "imran123", "My Customer");
            phone.Run("tap btnFilter");

            // Filter By Area is the choice in the sheet that btnFilter opened; the area list is
            // read from this screen.
            var areas = phone.Run("answer Filter By Area");
            var mussafah = phone.Run("pick areaAutoComplete Mussafah");
            // Jebel Ali is picked after Mussafah, so the customer coming back shows that a second
            // pick replaces the first area rather than narrowing within it.
            var jebelAli = phone.Run("pick areaAutoComplete Jebel Ali");

            // data.json rpareas: Jebel Ali, Mussafah; imran's one customer, Harbor Marine Supplies, is in Jebel Ali
            Assert.Contains("SfAutoComplete areaAutoComplete [Search Area]:   (options: Jebel Ali | Mussafah)", areas);
            Assert.DoesNotContain("Harbor Marine Supplies", mussafah);
            Assert.Contains("Label nameLabel: Harbor Marine Supplies", jebelAli);
        }

        [Fact]
        public void Add_to_cart_after_a_search_keeps_its_quantity_and_the_cart_holds_the_quantity_typed()
        {
            using var phone = new Phone();
            phone.StartSalesVisit();   // Al Noor Building Materials

            phone.Run("pick autoComplete Tile Adhesive 20kg");
            phone.Run("tap plus.png");
            phone.Run("tap plus.png");
            var cleared = phone.Run("type autoComplete");
            // Typing 5 replaces the 2 added in the search, so the cart count becomes 5, not 7.
            var typed = phone.Run("type txtQty#3 5");
            var cart = phone.Run("tap Continue Checkout");

            // the full list's third row is Tile Adhesive 20kg (data.json products 9001, 9002, 9003), the two added in the search
            Assert.Contains("Label txtCartLbl: 2", cleared);
            Assert.Contains("Entry txtQty: 2", cleared);
            Assert.Contains("Label txtCartLbl: 5", typed);
            // 5 x 22.00 (Tile Adhesive's rate) = 110.00
            Assert.Contains("Entry txtGross: 110 (disabled)", cart);
        }

        [Fact]
        public void A_cleared_rate_goes_back_to_the_original_rate()
        {
            using var phone = new Phone();
            phone.StartSalesVisit();   // Al Noor Building Materials

            var cleared = phone.Run("type Entry#3");   // the third row's rate: Tile Adhesive 20kg at 22.00 (data.json products)
            var back = phone.Run("answer Ok");
            // One unit at the restored rate, so the gross checks that 22.00 is back and not the
            // cleared value.
            phone.Run("tap plus.png#3");
            var cart = phone.Run("tap Continue Checkout");

            Assert.Contains("[alert] Alert: Can't apply rate less than original rate (AED:22.00)", cleared);
            Assert.Contains("Entry: 22.00", back);
            Assert.Contains("Entry txtGross: 22 (disabled)", cart);   // 1 x 22.00
        }
    }
}
