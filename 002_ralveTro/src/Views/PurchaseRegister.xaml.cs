/*
 * Fetches a purchase register report and shows it in a backdrop page's data grid. Raising the view
 * model's DisplayInvalidLoginPrompt event starts the fetch, which reads filter values from static
 * GeneralUrls fields and builds a slash-separated GET URL. The JSON reply holds a second JSON
 * string with the rows, which are reformatted and summed into a trailing Total row. After a fetch,
 * successful or failed, the back layer is revealed; the Filter button sets that state back to
 * false.
 */
using System;
using System.Globalization;
using System.Net.Http;
using ralveTro.Utils;
using ralveTro.ViewModal;
using ralveTro.ViewModal.ReportFilterViewModals;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using System.Collections.Generic;
using ralveTro.Modal;
using ralveTro.Context;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseRegister : Syncfusion.XForms.Backdrop.SfBackdropPage
    {
        AgeingViewModal vm;
        /// <summary>
        /// One client per page instance, reused by every fetch this page makes.
        /// </summary>
        HttpClient client = new HttpClient();
        public PurchaseRegister()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            BindingContext = vm;
            // Subscribed before InitializeComponent, so each later raise reloads the report with
            // whatever GeneralUrls values are current at that moment.
            vm.DisplayInvalidLoginPrompt += () =>
            {
                getPurchaseRegister();
            };
            InitializeComponent();
            try
            {
                // Runs after InitializeComponent because greetingLbl exists only then; any failure
                // is swallowed so the page still opens.
                greetingLbl.Text = GreetingsViewModal.setLabel();
            }
            catch (Exception e)
            {

            }
        }
        private async void getPurchaseRegister() 
        {
            try
            {

                // Running totals over all rows; rate is summed like the other columns rather than
                // averaged.
                double qty = 0, rate = 0, gross = 0, discount = 0, vat = 0, net = 0;
                List<GetPurchaseRegisterDetails> purchaseList = new List<GetPurchaseRegisterDetails>();
                UserDialogs.Instance.ShowLoading("Please wait...");

                int company = GeneralUrls.CompanyValue;
                int supplier = GeneralUrls.SupplierValue;
                int warehouse = GeneralUrls.WarehouseValue;
                int branch = GeneralUrls.BranchValue;
                int category = GeneralUrls.CategoriesValue;
                int subcategory = GeneralUrls.SubCategoriesValue;
                int product = GeneralUrls.ProductValue;
                string StartDate = GeneralUrls.StartDateValue;
                string EndDate = GeneralUrls.EndDateValue;
                int IsInterBranch = GeneralUrls.IsInterBranch;

                // Segment order must match the endpoint: company, supplier, warehouse, branch,
                // category, subcategory, product, start date, end date, inter-branch flag, e.g.
                // base + "1/0/2/3/0/0/0/" + StartDate + "/" + EndDate + "/0".
                string getPurchaseRegByParamsUrl = GeneralUrls.get_purchase_reg_report_url + company + "/" + supplier + "/" + warehouse + "/" 
                    + branch + "/" + category + "/" + subcategory + "/" + product + "/" + StartDate + "/" + EndDate + "/" + IsInterBranch;
                var purchaseRegResponse = await client.GetStringAsync(getPurchaseRegByParamsUrl);
                var purchaseRegResult = JsonConvert.DeserializeObject<GetPurchaseRegisterDetailsOutPut>(purchaseRegResponse);
                // The outer object's GetPurchaseRegisterDetailsResult is itself a JSON array in
                // string form, so it is deserialized a second time.
                var purchaseRegList = JsonConvert.DeserializeObject<List<GetPurchaseRegisterDetails>>(purchaseRegResult.GetPurchaseRegisterDetailsResult);
                foreach (var report in purchaseRegList) {
                    // Amounts are parsed with the invariant culture and shown with "N" in the
                    // current culture, e.g. "1234.5" becomes "1,234.50" under en-US; Quantity is
                    // copied unformatted.
                    purchaseList.Add(new GetPurchaseRegisterDetails() { Date = report.Date, Supplier = report.Supplier, Product = report.Product, Branch = report.Branch, Warehouse = report.Warehouse, PreparedBy = report.PreparedBy, BillNo = report.BillNo, SupplierDNNo = report.SupplierDNNo, LPONo = report.LPONo, LCTRNo = report.LCTRNo, TRExpiryDate = report.TRExpiryDate, DateOfBooking = report.DateOfBooking, Unit = report.Unit, Quantity = report.Quantity, Rate = double.Parse(report.Rate, CultureInfo.InvariantCulture).ToString("N"),Gross = double.Parse(report.Gross, CultureInfo.InvariantCulture).ToString("N"),Discount = double.Parse(report.Discount, CultureInfo.InvariantCulture).ToString("N"),VAT = double.Parse(report.VAT, CultureInfo.InvariantCulture).ToString("N"),Net = double.Parse(report.Net, CultureInfo.InvariantCulture).ToString("N")});
                    // Any value that fails to parse throws into the catch, leaving the grid's
                    // previous items in place.
                    qty = qty + (double.Parse(report.Quantity, CultureInfo.InvariantCulture));
                    rate = rate + (double.Parse(report.Rate, CultureInfo.InvariantCulture));
                    gross = gross + (double.Parse(report.Gross, CultureInfo.InvariantCulture));
                    discount = discount + (double.Parse(report.Discount, CultureInfo.InvariantCulture));
                    vat = vat + (double.Parse(report.VAT, CultureInfo.InvariantCulture));
                    net = net + (double.Parse(report.Net, CultureInfo.InvariantCulture));
                }
                // The Total label sits in the Unit column, with every text column blank.
                if (purchaseList.Count > 0) {
                    purchaseList.Add(new GetPurchaseRegisterDetails() { Date = "", Supplier = "", Product = "", Branch = "", Warehouse = "", PreparedBy = "", BillNo = "", SupplierDNNo = "", LPONo = "", LCTRNo = "", TRExpiryDate = "", DateOfBooking = "", Unit = "Total", Quantity = qty.ToString("N"), Rate = rate.ToString("N"), Gross = gross.ToString("N"), Discount = discount.ToString("N"), VAT = vat.ToString("N"), Net = net.ToString("N") });
                } else {
                    // An empty result still yields a lone Total row with blank amounts.
                    purchaseList.Add(new GetPurchaseRegisterDetails() { Date = "", Supplier = "", Product = "", Branch = "", Warehouse = "", PreparedBy = "", BillNo = "", SupplierDNNo = "", LPONo = "", LCTRNo = "",TRExpiryDate = "", DateOfBooking = "", Unit = "Total", Quantity = "", Rate = "", Gross = "", Discount = "", VAT = "", Net = ""});
                }
                dataGrid.ItemsSource = purchaseList;
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception e)
            {
                // Failure path mirrors success: dismiss loading, reveal the back layer, then
                // alert.
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
        }

        /// <summary>
        /// Wrapping in quotes makes the input a JSON string literal, so Json.NET's date parsing
        /// converts it, e.g. an ISO 8601 timestamp.
        /// </summary>
        public DateTime WrapStringInQuotes(string input)
        {
            return JsonConvert.DeserializeObject<DateTime>($"\"{input}\"");

        }
        void hamburgerButton_Clicked(System.Object sender, System.EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }

        void Filter_Clicked(System.Object sender, System.EventArgs e)
        {
            IsBackLayerRevealed = false;
        }

        void Logout_Clicked(System.Object sender, System.EventArgs e)
        {
            // Replacing the root page discards this page and its navigation stack.
            Application.Current.MainPage = new MainPage();
        }
    }
}
