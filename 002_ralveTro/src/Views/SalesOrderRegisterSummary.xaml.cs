/*
 * Fetches a sales register summary report from a web service and shows it in a Syncfusion data
 * grid, ending with a totals row. The filter values come from static GeneralUrls fields, not from
 * this page. The constructor binds an AgeingViewModal and subscribes to its
 * DisplayInvalidLoginPrompt event, so each time that event fires getSalesRegister runs again.
 * After every fetch, whether it succeeds or fails, the backdrop's back layer is revealed; the
 * Filter button hides it again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ralveTro.Utils;
using ralveTro.Modal;
using ralveTro.ViewModal;
using Xamarin.Essentials;
using Syncfusion.XForms.Backdrop;
using Syncfusion.SfDataGrid.XForms;
using Newtonsoft.Json;
using ralveTro.ViewModal.ReportFilterViewModals;
using Syncfusion.SfNavigationDrawer.XForms;
namespace ralveTro.Views
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderRegisterSummary : SfBackdropPage
    {
        AgeingViewModal vm;
        /// <summary>
        /// One HttpClient per page instance, reused by every fetch this page makes.
        /// </summary>
        HttpClient client = new HttpClient();
        public SalesOrderRegisterSummary()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            this.BindingContext = vm;

            // The lambda captures this page, so the view model keeps the page alive for as long as
            // the subscription stays.
            vm.DisplayInvalidLoginPrompt += () =>
            {
                this.getSalesRegister();
            };

            // The greeting label only exists after InitializeComponent, so setting its text has to
            // come after this call.
            InitializeComponent();
            // Any exception from setLabel is swallowed, and the label keeps whatever text the XAML
            // gave it.
            try
            {
                greetingLbl.Text = GreetingsViewModal.setLabel();
            }
            catch (Exception e)
            {

            }


        }

        /// <summary>
        /// This is async void, so callers cannot await it; every failure, whether network, JSON or
        /// number parsing, ends in the catch block below.
        /// </summary>
        async void getSalesRegister()
        {
            try
            {
                // Running totals for the five amount columns, summed over all returned rows.
                double gross = 0, discount = 0, vat = 0, netamnt = 0, adjusted = 0;
                List<GetSalesRegisterSummary> salesItem = new List<GetSalesRegisterSummary>();
                salesItem.Clear();
                UserDialogs.Instance.ShowLoading("Please wait...");
                int customer = GeneralUrls.CustomerValue;
                int salesman = GeneralUrls.SalesmanValue;
                String startDate = GeneralUrls.StartDateValue;
                String endDate = GeneralUrls.EndDateValue;
                int warehouse = GeneralUrls.WarehouseValue;
                int branch = GeneralUrls.BranchValue;
                int company = GeneralUrls.CompanyValue;
                int product = GeneralUrls.ProductValue;
                int category = GeneralUrls.CategoriesValue;
                int subcategory = GeneralUrls.SubCategoriesValue;
                int division = GeneralUrls.DivisionValue;
                int interBranch = GeneralUrls.IsInterBranch;



                // The twelve filter values are appended as path segments in a fixed order; the
                // date strings go in unescaped, exactly as stored.
                var fullurl = GeneralUrls.get_sales_reg_summary_report_url + customer.ToString() + "/" + salesman.ToString()
                                     + "/" + startDate + "/" + endDate + "/" + warehouse.ToString() + "/" + branch.ToString()
                                     + "/" + company.ToString() + "/" + product.ToString() + "/" + category.ToString() + "/"
                                     + subcategory.ToString() + "/" + division.ToString() + "/" + interBranch.ToString();
                var content = await client.GetStringAsync(fullurl);
                // The outer JSON only wraps a string property that itself holds JSON, so the rows
                // need a second deserialization.
                var response = JsonConvert.DeserializeObject<GetSalesRegisterSummaryResultOutPut>(content);
                var orders = JsonConvert.DeserializeObject<List<GetSalesRegisterSummary>>(response.GetSalesRegisterSummaryResult);

                foreach (var order in orders)
                {
                    // Each amount is parsed with the invariant culture (a dot decimal) and
                    // reformatted with "N" in the current culture, e.g. "1234.5" becomes
                    // "1,234.50" under en-US. One malformed value throws, and the grid keeps its
                    // old rows.
                    salesItem.Add(new GetSalesRegisterSummary
                    {
                        CustomerName = order.CustomerName,
                        SalesMan = order.SalesMan,
                        Branch = order.Branch,
                        VoucherNo = order.VoucherNo,
                        InVoiceDate = JsonEpochDateToDateTime.JsonDateToDateTime(order.InVoiceDate, "yyyy-MM-dd"),
                        Gross = double.Parse(order.Gross, CultureInfo.InvariantCulture).ToString("N"),
                        DiscAmt = double.Parse(order.DiscAmt, CultureInfo.InvariantCulture).ToString("N"),
                        VatValue = double.Parse(order.VatValue, CultureInfo.InvariantCulture).ToString("N"),
                        NetAmount = double.Parse(order.NetAmount, CultureInfo.InvariantCulture).ToString("N"),
                        AdjustedAmt = double.Parse(order.AdjustedAmt, CultureInfo.InvariantCulture).ToString("N"),
                        Status = order.Status,
                    });
                    // Totals are summed from the raw parsed values, not the two-decimal display
                    // strings, so they add up unrounded amounts.
                    gross = gross + double.Parse(order.Gross, CultureInfo.InvariantCulture);
                    discount = discount + double.Parse(order.DiscAmt, CultureInfo.InvariantCulture);
                    vat = vat + double.Parse(order.VatValue, CultureInfo.InvariantCulture);
                    netamnt = netamnt + double.Parse(order.NetAmount, CultureInfo.InvariantCulture);
                    adjusted = adjusted + double.Parse(order.AdjustedAmt, CultureInfo.InvariantCulture);
                }

                // A "Total" row is always appended; with no orders its amount cells are blank
                // rather than 0.00.
                if (salesItem.Count > 0)
                {
                    salesItem.Add(new GetSalesRegisterSummary
                    {
                        CustomerName = "Total",
                        SalesMan = "",
                        Branch = "",
                        VoucherNo = "",
                        InVoiceDate = "",
                        Gross = gross.ToString("N"),
                        DiscAmt = discount.ToString("N"),
                        VatValue = vat.ToString("N"),
                        NetAmount = netamnt.ToString("N"),
                        AdjustedAmt = adjusted.ToString("N"),
                        Status = "",
                    });
                }
                else
                {
                    salesItem.Add(new GetSalesRegisterSummary
                    {
                        CustomerName = "Total",
                        SalesMan = "",
                        Branch = "",
                        VoucherNo = "",
                        InVoiceDate = "",
                        Gross = "",
                        DiscAmt = "",
                        VatValue = "",
                        NetAmount = "",
                        AdjustedAmt = "",
                        Status = "",
                    });
                }

                dataGrid.ItemsSource = salesItem;
                // The back layer is revealed only after the grid has its new source, and the catch
                // path reveals it as well.
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception e)
            {
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
        }

        /// <summary>
        /// Wraps the input in quotes to make a JSON string literal, then lets Json.NET parse it as
        /// a DateTime.
        /// </summary>
        public DateTime WrapStringInQuotes(string input)
        {
            return JsonConvert.DeserializeObject<DateTime>("\"" + input + "\"");
        }

        void hamburgerButton_Clicked(System.Object sender, System.EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }

        void Filter_Clicked(System.Object sender, System.EventArgs e)
        {
            // Hides the back layer so the front layer can be used; the next fetch reveals the back
            // layer again.
            IsBackLayerRevealed = false;
        }
        void Logout_Clicked(System.Object sender, System.EventArgs e)
        {
            // Replacing MainPage outright drops this page and its navigation stack instead of
            // popping it.
            Application.Current.MainPage = new MainPage();
        }
    }
}
