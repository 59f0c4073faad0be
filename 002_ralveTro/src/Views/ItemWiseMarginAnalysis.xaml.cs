/*
 * Loads an item-wise margin report into a data grid on a backdrop page. The constructor binds an
 * AgeingViewModal and runs getReport whenever the view model raises DisplayInvalidLoginPrompt.
 * getReport reads the filter values held in static GeneralUrls fields, joins them into a
 * slash-separated GET URL, and decodes a JSON envelope whose result is itself a JSON string of
 * rows. It reformats each row's numbers for display, accumulates column totals, and appends a
 * Total row. The Filter button lowers the back layer, and a finished or failed load raises it
 * again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using Acr.UserDialogs;
using ralveTro.Modal;
using ralveTro.Utils;
using ralveTro.ViewModal;
using ralveTro.ViewModal.ReportFilterViewModals;
using Newtonsoft.Json;
using Syncfusion.XForms.Backdrop;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemWiseMarginAnalysis : SfBackdropPage
    {
        /// <summary>
        /// One client per page instance, reused by every report load this page makes.
        /// </summary>
        HttpClient client = new HttpClient();
        AgeingViewModal vm;
		public ItemWiseMarginAnalysis()
		{
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            this.BindingContext = vm;
            // The constructor fetches nothing itself; the report is loaded only through this
            // handler.
            vm.DisplayInvalidLoginPrompt += () => {
               getReport();
            };
            InitializeComponent();
            // A failure while building the greeting is swallowed, so the page still opens with the
            // label as defined in XAML.
            try
            {
                greetingLbl.Text = GreetingsViewModal.setLabel();
            }
            catch (Exception)
            {

            }

        }

        async void getReport()
        {
            try
            {
                // Running totals, one per numeric column; qty is a float while the money totals
                // are doubles.
                float qty = 0;
                double sprice = 0;
                double reven = 0;
                double lstprchsprice = 0;
                double costgoods = 0;
                double profi = 0;
                double grossprofi = 0;
                double profimrgn = 0;
                List<GetItemWiseMarginAnalysis> marginList = new List<GetItemWiseMarginAnalysis>();
                UserDialogs.Instance.ShowLoading("Please wait...");
                int SalesManValue = GeneralUrls.SalesmanValue;
                int CustomerValue = GeneralUrls.CustomerValue;
                int BranchValue = GeneralUrls.BranchValue;
                int CompanyValue = GeneralUrls.CompanyValue;
                string StartDateValue = GeneralUrls.StartDateValue;
                string EndDateValue = GeneralUrls.EndDateValue;
                int DivisionValue = GeneralUrls.DivisionValue;
                int CategoriesValue = GeneralUrls.CategoriesValue;
                int SubCategoriesValue = GeneralUrls.SubCategoriesValue;
                int ProductValue = GeneralUrls.ProductValue;
                int IsInterBranch = GeneralUrls.IsInterBranch;
                // Segments are concatenated without encoding in a fixed order: salesman, customer,
                // branch, company, start date, end date, division, category, subcategory, product,
                // inter-branch flag.
                var url = GeneralUrls.get_item_wise_margin_report_url + SalesManValue + "/" + CustomerValue + "/" + BranchValue + "/" + CompanyValue + "/" + StartDateValue + "/" + EndDateValue + "/"+DivisionValue+"/"+CategoriesValue+"/"+ SubCategoriesValue+"/"+ProductValue + "/" + IsInterBranch;
                var output = JsonConvert.DeserializeObject<GetItemWiseMarginAnalysisOutPut>(await client.GetStringAsync(url));
                var result = output.GetItemWiseMarginAnalysisResult;
                // The envelope's result property is a string holding a second JSON array, so it is
                // deserialized a second time.
                var rows = JsonConvert.DeserializeObject<List<GetItemWiseMarginAnalysis>>(result);
                foreach (var item in rows)
                {
                    // Raw numeric strings are parsed with the invariant culture (dot decimal) and
                    // shown with the current culture's formats; for example, in en-US a Revenue of
                    // "1234.5" becomes "1,234.50", and Quantity uses N0, so "3.6" shows as "4". A
                    // null field counts as zero.
                    marginList.Add(new GetItemWiseMarginAnalysis 
                    {
                        InvoiceDateInt=item.InvoiceDateInt,
                        InvoiceDate = JsonEpochDateToDateTime.JsonDateToDateTime(item.InvoiceDate, "yyyy-MM-dd"),
                        VoucherNo = item.VoucherNo,
                        Customer = item.Customer,
                        Category = item.Category,
                        SubCategory = item.SubCategory,
                        ProductId = item.ProductId,
                        Product = item.Product,
                        ProductGroup = item.ProductGroup,
                        Branch = item.Branch,
                        SalesMan = item.SalesMan,
                        LPONo = item.LPONo,
                        TransUnit = item.TransUnit,
                        Quantity = Convert.ToDouble(item.Quantity ?? "0", CultureInfo.InvariantCulture).ToString("N0"),
                        QuantityBase = item.QuantityBase,
                        SellingPrice = double.Parse(item.SellingPrice ?? "0.00", CultureInfo.InvariantCulture).ToString("N"),
                        Revenue = double.Parse(item.Revenue ?? "0.00", CultureInfo.InvariantCulture).ToString("N"),
                        AvgCost = double.Parse(item.AvgCost ?? "0.00", CultureInfo.InvariantCulture).ToString("N"),
                        CostofGoods = double.Parse(item.CostofGoods ?? "0.00", CultureInfo.InvariantCulture).ToString("N"),
                        Profit = double.Parse(item.Profit ?? "0.00", CultureInfo.InvariantCulture).ToString("N"),
                        GrossProfit = double.Parse(item.GrossProfit ?? "0.00", CultureInfo.InvariantCulture).ToString("N"),
                        ProfitMarginPercent = double.Parse(item.ProfitMarginPercent ?? "0.00", CultureInfo.InvariantCulture).ToString("N")+"%",
                        CompanyType= item.CompanyType,
                        Region= item.Region,
                    });
                    // Totals parse the raw strings again rather than the formatted ones, so
                    // thousands separators never reach the parser.
                    qty += (float)Convert.ToDouble(item.Quantity??"0", CultureInfo.InvariantCulture);
                    sprice += double.Parse(item.SellingPrice ?? "0.00", CultureInfo.InvariantCulture);
                    reven += double.Parse(item.Revenue ?? "0.00", CultureInfo.InvariantCulture);
                    lstprchsprice += double.Parse(item.AvgCost ?? "0.00", CultureInfo.InvariantCulture);
                    costgoods += double.Parse(item.CostofGoods ?? "0.00", CultureInfo.InvariantCulture);
                    profi += double.Parse(item.Profit ?? "0.00", CultureInfo.InvariantCulture);
                    grossprofi += double.Parse(item.GrossProfit ?? "0.00", CultureInfo.InvariantCulture);
                    // Recomputed on each pass from the running sums, so after the loop it equals
                    // total gross profit over total revenue, not an average of row percentages.
                    // For example, rows with revenue 100 and gross profit 20 and with revenue 300
                    // and gross profit 30 give 50/400×100 = 12.50%, not 15%. Zero revenue gives 0.
                    profimrgn = reven == 0 ? 0 : (grossprofi / reven) * 100;
                }
                // The quantity total uses an unformatted ToString, unlike the N0 row cells. An
                // empty result still gets a blank "Total:" row, so the grid always shows at least
                // one line.
                if(marginList.Count>0)
                    marginList.Add(new GetItemWiseMarginAnalysis { InvoiceDateInt="", InvoiceDate = "", VoucherNo = "", Customer = "", Category = "", SubCategory = "", ProductId = "", Product = "Total", ProductGroup = "", Branch = "", SalesMan = "", LPONo = "", TransUnit = "", Quantity = qty.ToString(), QuantityBase = "", SellingPrice = sprice.ToString("N"), Revenue =reven.ToString("N"), AvgCost=lstprchsprice.ToString("N"), CostofGoods= costgoods.ToString("N"), Profit= profi.ToString("N"), GrossProfit= grossprofi.ToString("N"), ProfitMarginPercent= profimrgn.ToString("N")+"%",CompanyType="",Region=""});
                else
                    marginList.Add(new GetItemWiseMarginAnalysis { InvoiceDateInt = "", InvoiceDate = "", VoucherNo = "", Customer = "", Category = "", SubCategory = "", ProductId = "", Product = "Total:", ProductGroup = "", Branch = "", SalesMan = "", LPONo = "", TransUnit = "", Quantity ="", QuantityBase = "", SellingPrice="", Revenue ="", AvgCost = "", CostofGoods ="", Profit ="", GrossProfit ="", ProfitMarginPercent ="",CompanyType="",Region="" });
                // Replaces the whole item list on each load.
                dataGrid.ItemsSource = marginList;
                // Raising the back layer again shows the grid after the filter step lowered it.
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception)
            {
                // Any network, JSON or number-parsing failure ends here; one unparsable value
                // aborts the whole report, and the grid keeps its previous items.
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
        }
        void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }
        void Filter_Clicked(object sender, EventArgs e)
        {
            // Only lowers the back layer; no request is made until the view model raises its
            // event.
            IsBackLayerRevealed = false;
        }
        void Logout_Clicked(System.Object sender, System.EventArgs e)
        {
            // Replaces the root page; the filter values in GeneralUrls are left as they are.
            Application.Current.MainPage = new MainPage();
        }
        
    }
}
