/*
 * Shows a filtered sales register in a data grid on a backdrop page. The constructor binds an
 * AgeingViewModal and hooks getSalesRegister to its DisplayInvalidLoginPrompt event, so each time
 * the view model raises it the page reloads. A reload reads the filter values held in GeneralUrls,
 * builds the request path, fetches JSON and turns each record into a display row. It also sums the
 * numeric columns into the total fields and appends a "Total:" row. The back layer is revealed
 * when a load ends, whether it succeeded or failed, and Filter_Clicked sets it back to false.
 */
using ralveTro.Modal;
using ralveTro.Utils;
using ralveTro.ViewModal;
using ralveTro.ViewModal.ReportFilterViewModals;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Backdrop;
using Toasts.Forms.Plugin.Abstractions;

namespace ralveTro.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SalesRegister : SfBackdropPage
	{
        /// <summary>
        /// One client per page instance, reused for every reload.
        /// </summary>
        HttpClient client = new HttpClient();
        /// <summary>
        /// Running sums for the "Total:" row, reset at the start of each load so repeated loads
        /// don't pile up.
        /// </summary>
        private double qtyTotal;
        private double rateTotal;
        private double grossTotal;
        private double discTotal;
        private double vatTotal;
        private double netTotal;
        private AgeingViewModal vm; // this id the viewmodel instance that i am going to use

        public SalesRegister ()
		{
            // HideBackDrop is set before the view model becomes the BindingContext, so bindings
            // see the value from the start.
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            BindingContext = vm;
            // The handler is async void, so its errors are caught inside getSalesRegister and
            // never reach the event's raiser.
            vm.DisplayInvalidLoginPrompt += () => getSalesRegister();
            // Named elements such as greetingLbl exist only after this call, so the greeting must
            // be set below it.
            InitializeComponent ();
            // A failing greeting is ignored so the page still opens.
            try
            {
                greetingLbl.Text = GreetingsViewModal.setLabel();
            }
            catch (Exception)
            {

            }
        }

        private async void getSalesRegister()
        {
            try
            {

                qtyTotal = rateTotal = grossTotal = discTotal = vatTotal = netTotal = 0;
                List<SalesReport> salesItem = new List<SalesReport>();
                //if we have an elements in our list, we gonna clear it
                salesItem.Clear();
                //loading indicator
                UserDialogs.Instance.ShowLoading("Please wait...");

                /* START : for ReportFilter */
                int CustNo = GeneralUrls.CustomerValue,
                    SalManNo = GeneralUrls.SalesmanValue;
                // The dates are inserted into the path exactly as stored, while the numbers go
                // through ToString.
                String StDate = GeneralUrls.StartDateValue,
                       EDate = GeneralUrls.EndDateValue;
                int WareHouseNo = GeneralUrls.WarehouseValue,
                BranchNo = GeneralUrls.BranchValue,
                ComNo = GeneralUrls.CompanyValue,
                ProdNo = GeneralUrls.ProductValue,
                CategoriesNo = GeneralUrls.CategoriesValue,
                SubCatNo = GeneralUrls.SubCategoriesValue,
                DivNo = GeneralUrls.DivisionValue,
                InterBranch = GeneralUrls.IsInterBranch;
                /* END : for ReportFilter */
                string dataUrl = GeneralUrls.get_sales_register_url + CustNo.ToString() + "/" + SalManNo.ToString() + "/" + StDate + "/" + EDate + "/" + WareHouseNo.ToString() + "/" + BranchNo.ToString() + "/" + ComNo.ToString() + "/" + ProdNo.ToString() + "/" + CategoriesNo.ToString() + "/" + SubCatNo.ToString() + "/" + DivNo.ToString() + "/" + InterBranch.ToString() + "/" + GeneralUrls.LogUserId;
                // A non-success HTTP status throws here and goes to the catch block.
                var data = await client.GetStringAsync(dataUrl);

                // The response wraps a string property that itself holds a JSON array, so the
                // payload is deserialized twice.
                GetSalesRegister returnAllSalesRegister = JsonConvert.DeserializeObject<GetSalesRegister>(data);
                var result = returnAllSalesRegister.GetSalesRegisterResult;
                // Numeric strings are parsed with the invariant culture and re-shown with "N" in
                // the current culture, e.g. "1234.5" becomes "1,234.50" under en-US; Quantity is
                // copied unformatted.
                foreach (var item in JsonConvert.DeserializeObject<List<SalesReport>>(result))
                {
                    // we are creating a new item here which wold push to the list
                    salesItem.Add(new SalesReport
                    {
                        InVoiceDate = JsonEpochDateToDateTime.JsonDateToDateTime(item.InVoiceDate, "yyyy-MM-dd"),
                        VoucherNo = item.VoucherNo,
                        SalesMan = item.SalesMan,
                        Branch = item.Branch,
                        CustomerName = item.CustomerName,
                        ProductName = item.ProductName,
                        Quantity = item.Quantity,
                        Unit = item.Unit,
                        Rate = double.Parse(item.Rate, CultureInfo.InvariantCulture).ToString("N"),
                        Gross = double.Parse(item.Gross, CultureInfo.InvariantCulture).ToString("N"),
                        DiscAmt = double.Parse(item.DiscAmt, CultureInfo.InvariantCulture).ToString("N"),
                        VatValue = double.Parse(item.VatValue, CultureInfo.InvariantCulture).ToString("N"),
                        NetAmount = double.Parse(item.NetAmount, CultureInfo.InvariantCulture).ToString("N"),
                        RemarksYH = item.RemarksYH
                   });
                    // Totals are summed from the raw item strings; any value that fails to parse
                    // throws, so the grid keeps its previous rows.
                    qtyTotal += double.Parse(item.Quantity, CultureInfo.InvariantCulture);
                    rateTotal += double.Parse(item.Rate, CultureInfo.InvariantCulture);
                    grossTotal += double.Parse(item.Gross, CultureInfo.InvariantCulture);
                    discTotal += double.Parse(item.DiscAmt, CultureInfo.InvariantCulture);
                    vatTotal += double.Parse(item.VatValue, CultureInfo.InvariantCulture);
                    netTotal += double.Parse(item.NetAmount, CultureInfo.InvariantCulture);
                }

                // With rows present the total row carries the sums; with none it still shows
                // "Total:" but leaves every number blank.
                if (salesItem.Count > 0)
                {
                    salesItem.Add(new SalesReport
                    {
                        InVoiceDate = "",
                        VoucherNo = "",
                        SalesMan = "",
                        Branch = "",
                        CustomerName = "",
                        ProductName = "Total:",
                        Quantity = qtyTotal.ToString("N"),
                        Unit = "",
                        Rate = rateTotal.ToString("N"),
                        Gross = grossTotal.ToString("N"),
                        DiscAmt = discTotal.ToString("N"),
                        VatValue = vatTotal.ToString("N"),
                        NetAmount = netTotal.ToString("N"),
                        RemarksYH = ""
                    });
                }
                else
                {
                    salesItem.Add(new SalesReport
                    {
                        InVoiceDate = "",
                        VoucherNo = "",
                        SalesMan = "",
                        Branch = "",
                        CustomerName = "",
                        ProductName = "Total:",
                        Quantity = "",
                        Unit = "",
                        Rate = "",
                        Gross = "",
                        DiscAmt = "",
                        VatValue = "",
                        NetAmount = "",
                        RemarksYH = ""
                    });
                }
                // Assigning a new list replaces the grid's rows rather than adding to them.
                dataGrid.ItemsSource = salesItem;
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception)
            {
                // The same cleanup as the success path runs here, so the loading dialog is always
                // closed.
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
        }

        /// <summary>
        /// Quoting the input makes Json.NET read it as a JSON string and convert it to DateTime;
        /// text it can't read as a date throws.
        /// </summary>
        public DateTime WrapStringInQuotes(string input)
        {
            return JsonConvert.DeserializeObject<DateTime>($"\"{input}\"");
        }

        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            // Opens the drawer when closed and closes it when open.
            navigationDrawer.ToggleDrawer();
        }

        private void Filter_Clicked(object sender, EventArgs e)
        {
            // Turns the revealed back layer off again.
            IsBackLayerRevealed = false;
        }

       

        private void Logout_Clicked(object sender, EventArgs e)
        {
            // Replacing the root page drops this page and the whole navigation stack.
            Application.Current.MainPage = new MainPage();
        }
    }

}
