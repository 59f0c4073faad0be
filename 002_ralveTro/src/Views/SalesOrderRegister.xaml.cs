/*
 * A Xamarin.Forms backdrop page that loads a sales order register report from a web service and
 * shows it in a data grid with a totals row at the end. The filter values are read from
 * GeneralUrls, and the order type ("1" or "2") depends on which toggle fires. The Show button and
 * the view model's DisplayInvalidLoginPrompt event both reload by unchecking and rechecking the
 * active toggle. That recheck raises Active_StateChanged, which calls getSalesOrderRegister. The
 * running total fields are shared by every load and are reset at the start of each one.
 */
using Acr.UserDialogs;
using ralveTro.Modal;
using ralveTro.Utils;
using ralveTro.ViewModal;
using ralveTro.ViewModal.ReportFilterViewModals;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using Syncfusion.XForms.Buttons;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderRegister : Syncfusion.XForms.Backdrop.SfBackdropPage
    {
        /// <summary>
        /// One client instance is reused for every report request made by this page.
        /// </summary>
        HttpClient client = new HttpClient();
        /// <summary>
        /// These running sums are filled by getSalesOrderRegister and written into the final
        /// "Total:" row.
        /// </summary>
        private double qtyTotal=0;
        private double rateTotal=0;
        private double grossTotal=0;
        private double discTotal=0;
        private double vatTotal=0;
        private double netTotal=0;
        AgeingViewModal vm;
        public SalesOrderRegister()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            this.BindingContext = vm;
            // Raising this event reloads the report with order type "1", the same as pressing
            // Show.
            vm.DisplayInvalidLoginPrompt += () => setSalesOrderRegister();
            InitializeComponent();
            // If the greeting cannot be built, the error is ignored so the page still opens.
            try
            {
                greetingLbl.Text = GreetingsViewModal.setLabel();
            }
            catch (Exception ex)
            {

            }
        }
        void setSalesOrderRegister()
        {
            // Unchecking first means the change back to true always raises a state change, even
            // when the toggle was already checked.
            active.IsChecked = false;
            active.IsChecked = true;
        }
        void hamburgerButton_Clicked(System.Object sender, System.EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }
        void Filter_Clicked(System.Object sender, System.EventArgs e)
        {
            // The back layer is shown again after every load, whether it succeeds or fails.
            this.IsBackLayerRevealed = false;
        }
        void Logout_Clicked(System.Object sender, System.EventArgs e)
        {
            // This replaces the whole main page, so the current navigation stack is dropped.
            Application.Current.MainPage = new MainPage();
        }
        async void getSalesOrderRegister(string ordertype)
        {
            try
            {
                List<SalesReport> salesItem = new List<SalesReport>();
                salesItem.Clear();
                // The loading dialog is hidden on both the success path and the failure path.
                UserDialogs.Instance.ShowLoading("Please wait...");
                var customervalue = GeneralUrls.CustomerValue;
                var salesmanvalue = GeneralUrls.SalesmanValue;
                var startDatevalue = GeneralUrls.StartDateValue;
                var endDatevalue = GeneralUrls.EndDateValue;
                int warehouseValue = GeneralUrls.WarehouseValue;
                int branchValue = GeneralUrls.BranchValue;
                int companyValue = GeneralUrls.CompanyValue;
                int productValue = GeneralUrls.ProductValue;
                int catagoriesValue = GeneralUrls.CategoriesValue;
                int subCatagoriesValue = GeneralUrls.SubCategoriesValue;
                int DivisionValue = GeneralUrls.DivisionValue;
                int IsInterBranch = GeneralUrls.IsInterBranch;
                // The URL is the base address followed by twelve filter values and then the order
                // type, each separated by "/", in this fixed order. For example, customer 5 and
                // salesman 3 produce ".../5/3/...", ending in "/1" for the active type.
                string urlvalue = GeneralUrls.get_sales_order_register_url
                    + customervalue + "/"
                    + salesmanvalue + "/"
                    + startDatevalue + "/"
                    + endDatevalue + "/"
                    + warehouseValue + "/"
                    + branchValue + "/"
                    + companyValue + "/"
                    + productValue + "/"
                    + catagoriesValue + "/"
                    + subCatagoriesValue + "/"
                    + DivisionValue + "/"
                    + IsInterBranch + "/"
                    + ordertype;


                // Any network error, HTTP error or JSON error from here onward goes to the catch
                // block.
                var result = await client.GetStringAsync(urlvalue);
                var output = JsonConvert.DeserializeObject<GetSalesOrderRegister>(result);
                // The response field holds the rows as a JSON string, so it is deserialized a
                // second time.
                List<SalesReport> salesList = JsonConvert.DeserializeObject<List<SalesReport>>(output.GetSalesOrderRegisterResult);
                // The totals are reset here so that repeated loads do not add to the previous
                // totals.
                netTotal = vatTotal = discTotal = grossTotal = rateTotal = qtyTotal = 0;
                foreach (SalesReport s in salesList)
                {
                    // Amounts arrive with "." as the decimal point and are reformatted with "N" in
                    // the current culture. For example, "1234.5" becomes "1,234.50" under en-US.
                    // The quantity is kept as the raw string.
                    salesItem.Add(new SalesReport
                    {
                        InVoiceDate = JsonEpochDateToDateTime.JsonDateToDateTime(s.InVoiceDate, "yyyy-MM-dd"),
                        VoucherNo = s.VoucherNo,
                        SalesMan = s.SalesMan,
                        Branch = s.Branch,
                        Warehouse = s.Warehouse,
                        CustomerName = s.CustomerName,
                        ProductName = s.ProductName,
                        Quantity = s.Quantity,
                        Unit = s.Unit,
                        Rate = double.Parse(s.Rate, CultureInfo.InvariantCulture).ToString("N"),
                        Gross = double.Parse(s.Gross, CultureInfo.InvariantCulture).ToString("N"),
                        DiscAmt = double.Parse(s.DiscAmt, CultureInfo.InvariantCulture).ToString("N"),
                        VatValue = double.Parse(s.VatValue, CultureInfo.InvariantCulture).ToString("N"),
                        NetAmount = double.Parse(s.NetAmount, CultureInfo.InvariantCulture).ToString("N"),
                    });
                    // Totals are summed from the raw strings rather than the formatted ones,
                    // because the "N" output can contain group separators. The rate total is a
                    // plain sum of the row rates.
                    qtyTotal = qtyTotal + double.Parse(s.Quantity, CultureInfo.InvariantCulture);
                    rateTotal=rateTotal + double.Parse(s.Rate, CultureInfo.InvariantCulture);
                    grossTotal=grossTotal + double.Parse(s.Gross, CultureInfo.InvariantCulture);
                    discTotal=discTotal + double.Parse(s.DiscAmt, CultureInfo.InvariantCulture);
                    vatTotal=vatTotal + double.Parse(s.VatValue, CultureInfo.InvariantCulture);
                    netTotal=netTotal + double.Parse(s.NetAmount, CultureInfo.InvariantCulture);
                }
                
                // When there are rows, the "Total:" row is added last, carrying the sums formatted
                // with "N".
                if (salesItem.Count>0)
                {
                    salesItem.Add(new SalesReport
                    {
                        InVoiceDate ="",
                        VoucherNo ="",
                        SalesMan ="",
                        Branch ="",
                        Warehouse ="",
                        CustomerName ="",
                        ProductName ="Total:",
                        Quantity = qtyTotal.ToString("N"),
                        Unit ="",
                        Rate = rateTotal.ToString("N"),
                        Gross = grossTotal.ToString("N"),
                        DiscAmt = discTotal.ToString("N"),
                        VatValue = vatTotal.ToString("N"),
                        NetAmount = netTotal.ToString("N"),
                    });
                }
                else 
                {
                    // With no rows, a blank "Total:" row is still added, so the grid shows a
                    // single row.
                    salesItem.Add(new SalesReport
                    {
                        InVoiceDate = "",
                        VoucherNo = "",
                        SalesMan = "",
                        Branch = "",
                        Warehouse = "",
                        CustomerName = "",
                        ProductName = "Total:",
                        Quantity = "",
                        Unit = "",
                        Rate = "",
                        Gross = "",
                        DiscAmt = "",
                        VatValue = "",
                        NetAmount = "",
                        RemarksYH = "",
                    });
                }
                // The grid gets a new list on each load instead of an update to the old one.
                dataGrid.ItemsSource = salesItem;
                this.IsBackLayerRevealed = true;
                // This control is enabled only after a load succeeds.
                activeType.IsEnabled = true;
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                // On failure the grid keeps whatever items it already had.
                this.IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
        }
        void Show_Clicked(System.Object sender, System.EventArgs e)
        {

            // Show reloads through the same uncheck-then-check sequence, which leads to a load
            // with type "1".
            active.IsChecked = false;
            active.IsChecked = true;
        }
        void Active_StateChanged(System.Object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            // Only a change to true starts a load; unchecking the toggle and a null state are both
            // ignored.
            bool? isChecked = e.IsChecked;
            if (isChecked.HasValue)
            {
                bool value = isChecked.Value;
                if (value == true)
                    getSalesOrderRegister("1");
            }
        }
        void Blocked_StateChanged(System.Object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            // This works like Active_StateChanged but requests order type "2".
            bool? isChecked = e.IsChecked;
            if (isChecked.HasValue)
            {
                bool value = isChecked.Value;
                if (value == true)
                    getSalesOrderRegister("2");
            }
        }
    }
}
