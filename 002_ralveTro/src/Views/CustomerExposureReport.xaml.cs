/*
 * Loads a customer exposure report into a Syncfusion data grid on a backdrop page. The constructor
 * binds an AgeingViewModal and runs getAgeing each time that view model raises
 * DisplayInvalidLoginPrompt. getAgeing builds a request from four filter values in
 * Utils.GeneralUrls and reads JSON whose GetCustomerExposureResult field holds a second JSON
 * string. It reformats each row's amounts for display and appends a totals row before binding. The
 * back layer is revealed again after every load, whether it succeeds or fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using Acr.UserDialogs;
using ralveTro.Modal;
using ralveTro.ViewModal;
using ralveTro.ViewModal.ReportFilterViewModals;
using Newtonsoft.Json;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views

{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerExposureReport : Syncfusion.XForms.Backdrop.SfBackdropPage
    {
        /// <summary>
        /// One HttpClient per page instance, reused by every reload.
        /// </summary>
        HttpClient client = new HttpClient();
        /// <summary>
        /// Rebuilt from scratch on each load and then used as the grid's item source.
        /// </summary>
        List<GetCustomerExposure> dataList;
        AgeingViewModal vm;
        public CustomerExposureReport()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            BindingContext = vm;
            // The handler only reloads the grid; the filter values come from Utils.GeneralUrls,
            // not from the event.
            vm.DisplayInvalidLoginPrompt += () => 
            {
                getAgeing();
            };
            InitializeComponent();

            try
            {  
                 // Any exception from setLabel is swallowed, so the label keeps the text it has
                 // before this call.
                 greetingLbl.Text = GreetingsViewModal.setLabel();
            }
            catch (Exception)
            {
                
            }
        }
        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            this.navigationDrawer.ToggleDrawer();
        }
        private void Filter_Clicked(object sender, EventArgs e)
        {
            // getAgeing sets this back to true once a load finishes.
            this.IsBackLayerRevealed = false;
        }

        private void Logout_Clicked(object sender, System.EventArgs e)
        {
            // Replaces the application's root page rather than popping this one.
            Application.Current.MainPage = new MainPage();
        }

        private async void getAgeing()
        {
            try
            {
                // Cleared first so a failed load leaves an empty grid instead of stale rows.
                dataGrid.ItemsSource = null;
                int cust = Utils.GeneralUrls.CustomerValue;
                int sm = Utils.GeneralUrls.SalesmanValue;
                int com = Utils.GeneralUrls.CompanyValue;
                int div = Utils.GeneralUrls.DivisionValue;
                double netblnc = 0;
                double pdchand = 0;
                double totexpr = 0;
                double pendso = 0;
                dataList = new List<GetCustomerExposure>();
                UserDialogs.Instance.ShowLoading("Loading Data...");

                // The four values are appended with slashes directly after the base URL, e.g. 5,
                // 2, 1, 3 add "5/2/1/3".
                string res = await client.GetStringAsync(Utils.GeneralUrls.get_customer_exposure_report_url + cust + "/" + sm + "/" + com + "/" + div);
                GetCustomerExposureResultOutPut result = JsonConvert.DeserializeObject<GetCustomerExposureResultOutPut>(res);
                // The wrapper's property is itself a JSON string, so a second deserialization
                // yields the rows.
                List<GetCustomerExposure> resList = JsonConvert.DeserializeObject<List<GetCustomerExposure>>(result.GetCustomerExposureResult);

                foreach (var item in resList)
                {
                    // Amounts are parsed with the invariant culture and reformatted with "N",
                    // which uses the current culture and two decimals: "1234.5" becomes "1,234.50"
                    // under en-US. One unparsable amount throws and discards the whole load.
                    dataList.Add(new GetCustomerExposure
                                    {
                                        CustomerId = item.CustomerId,
                                        CustomerName =item.CustomerName,
                                        SalesMan = item.SalesMan,
                                        Assignee = item.Assignee,
                                        CreditDays = item.CreditDays,
                                        CreditLimit = double.Parse(item.CreditLimit, CultureInfo.InvariantCulture).ToString("N"),
                                        ExposureLimit = double.Parse(item.ExposureLimit, CultureInfo.InvariantCulture).ToString("N"),
                                        NetBalance = double.Parse(item.NetBalance, CultureInfo.InvariantCulture).ToString("N"),
                                        PDCInHand = double.Parse(item.PDCInHand, CultureInfo.InvariantCulture).ToString("N"),
                                        TotalExposure = double.Parse(item.TotalExposure, CultureInfo.InvariantCulture).ToString("N"),
                                        CompanyType = item.CompanyType,
                                        CreditStatus = item.CreditStatus,
                                        PendingSO = double.Parse(item.PendingSO, CultureInfo.InvariantCulture).ToString("N")
                                    });

                    // Totals are summed from the parsed numbers, not the formatted strings, and
                    // only these four columns are totalled.
                    netblnc = netblnc + double.Parse(item.NetBalance, CultureInfo.InvariantCulture);
                    pdchand = pdchand + double.Parse(item.PDCInHand, CultureInfo.InvariantCulture);
                    totexpr = totexpr + double.Parse(item.TotalExposure, CultureInfo.InvariantCulture);
                    pendso = pendso + double.Parse(item.PendingSO, CultureInfo.InvariantCulture);
                }

                // The totals row is an ordinary item with "Total:" under Assignee and blanks
                // elsewhere; with no rows returned it is the only row, showing 0.00 sums.
                dataList.Add(new GetCustomerExposure
                {
                    CustomerId = "",
                    CustomerName = "",
                    SalesMan = "",
                    Assignee = "Total:",
                    CreditDays = "",
                    CreditLimit = "",
                    ExposureLimit = "",
                    NetBalance = netblnc.ToString("N"),
                    PDCInHand = pdchand.ToString("N"),
                    TotalExposure = totexpr.ToString("N"),
                    CompanyType = "",
                    CreditStatus = "",
                    PendingSO = pendso.ToString("N")
                });

                 dataGrid.ItemsSource = dataList;
                 this.IsBackLayerRevealed = true;
                 UserDialogs.Instance.HideLoading();
               
            }
            catch (Exception )
            {
                // The failure path also reveals the back layer and hides the loading dialog before
                // the alert is awaited.
                this.IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
        }
    }
}
