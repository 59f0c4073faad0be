/*
 * Shows a dispatch order status report on a backdrop page. Checking one of three status radio
 * buttons stores a link type in the shared static GeneralUrls settings and then fetches the
 * report, and all the other filter values are read from those same settings. The fetch builds a
 * slash-separated URL, reads a wrapped JSON payload, reformats the dates and money fields, and
 * binds the rows to a Syncfusion data grid whose rows are colored by delivery status. The view
 * model's DisplayInvalidLoginPrompt event reruns the report by re-checking the All button, and
 * each load reveals the back layer whether it succeeds or fails.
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
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.Backdrop;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DispatchOrderStatusReport : SfBackdropPage
    {
        private AgeingViewModal vm;
        /// <summary>
        /// One HttpClient per page instance, reused for every report request this page makes.
        /// </summary>
        private HttpClient client = new HttpClient();
        public DispatchOrderStatusReport()
        {
            vm = new AgeingViewModal
            {
                HideBackDrop = false
            };
            BindingContext = vm;

            // Subscribed before InitializeComponent, but the handler touches allbtn only when the
            // event is raised, after the XAML controls exist.
            vm.DisplayInvalidLoginPrompt += () =>
            {
                getReport();
            };
            InitializeComponent();

            // If building the greeting throws, the label keeps its XAML text and the page still
            // opens.
            try
            {
                greetingLbl.Text = GreetingsViewModal.setLabel();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Unchecking and then re-checking makes StateChanged fire with a checked state even when
        /// allbtn was already checked, so Allbtn_StateChanged sets LinkType to 2 and fetches again.
        /// </summary>
        private void getReport()
        {
            allbtn.IsChecked = false;
            allbtn.IsChecked = true;
        }

        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            // Open or close the NavigationDrawer
            navigationDrawer.ToggleDrawer();
        }

        private void Filter_Clicked(object sender, EventArgs e)
        {
            // hide backlayer if revealed
            IsBackLayerRevealed = false;
        }

        /// <summary>
        /// Replaces the root page instead of pushing, so back navigation cannot return to this
        /// report.
        /// </summary>
        private void Logout_Clicked(object sender, EventArgs e)
        {
            // Page redirect code   
            Application.Current.MainPage = new MainPage();
        }

        /// <summary>
        /// Loads the report for the current GeneralUrls values. The radio handlers call this async
        /// void method without awaiting it, so any error is caught here: the loading dialog is
        /// hidden and an alert is shown.
        /// </summary>
        private async void getDispatchOrderStatus()
        {
            UserDialogs.Instance.ShowLoading("Please wait...");
            List<GetDispatchOrderStatus> mainDispatchData = new List<GetDispatchOrderStatus>();
            try
            {
                int CompanyValue = GeneralUrls.CompanyValue;
                int SupplierVal = GeneralUrls.SupplierValue;
                int BranchVal = GeneralUrls.BranchValue;
                int WarehouseVal = GeneralUrls.WarehouseValue;
                int ProductVal = GeneralUrls.ProductValue;
                string StartDateVal = GeneralUrls.StartDateValue;
                string EndDateVal = GeneralUrls.EndDateValue;
                int IsInterBranchVal = GeneralUrls.IsInterBranch;
                int CategoriesVal = GeneralUrls.CategoriesValue;
                int SubCategoriesVal = GeneralUrls.SubCategoriesValue;
                int CustomerVal = GeneralUrls.CustomerValue;
                int LinkTypeVal = GeneralUrls.LinkType;
                // Path segments go in order: company, supplier, branch, warehouse, product, start
                // date, end date, inter-branch flag, category, subcategory, customer, link type.
                // For example, values 1, 0 and 2 for the first three produce the base URL followed
                // by "1/0/2/…", ending with the link type and no trailing slash.
                string url = GeneralUrls.get_dispatch_order_report_url + $"{CompanyValue}/" + $"{SupplierVal}/" + $"{BranchVal}/" +
                $"{WarehouseVal}/" + $"{ProductVal}/" + $"{StartDateVal}/" + $"{EndDateVal}/" + $"{IsInterBranchVal}/" + $"{CategoriesVal}/" +
                $"{SubCategoriesVal}/" + $"{CustomerVal}/" + $"{LinkTypeVal}";
                // hit the api service
                var response = await client.GetStringAsync(url);
                var ServerResultsPayload = JsonConvert.DeserializeObject<GetDispatchOrderStatusOutPut>(response);
                // The outer object carries the row list as a JSON string, so that string is
                // deserialized a second time into the row models.
                List<GetDispatchOrderStatus> dispatchOrders = JsonConvert.DeserializeObject<List<GetDispatchOrderStatus>>(ServerResultsPayload.GetDispatchOrderStatusResult);
                // set into a local list.
                foreach (var referenceTable in dispatchOrders)
                { // convert all items in the api and add it to our model class then add it to our list // Convert timestamp epoch dates into readable dates
                    // Amounts arrive as strings and are parsed with the invariant culture, so
                    // "1234.5" reads as 1234.5 whatever the device locale. ToString("N") then
                    // formats them with the current culture and two decimals, giving "1,234.50"
                    // under en-US. A null amount becomes "0.00", and a non-numeric one throws and
                    // ends in the catch. Invoice and balance fields are copied unchanged.
                    mainDispatchData.Add(new GetDispatchOrderStatus
                    {
                        DispatchDate = JsonEpochDateToDateTime.JsonDateToDateTime(referenceTable.DispatchDate, "yyyy-MM-dd"),
                        DPVoucherNo = referenceTable.DPVoucherNo,
                        VendorName = referenceTable.VendorName,
                        TruckNo = referenceTable.TruckNo,
                        DriverName = referenceTable.DriverName,
                        DeliveryType = referenceTable.DeliveryType,
                        ProductName = referenceTable.ProductName,
                        CementCategory = referenceTable.CementCategory,
                        DPTransQty = referenceTable.DPTransQty,
                        DPUnit = referenceTable.DPUnit,
                        DPRate = double.Parse(referenceTable.DPRate ?? "0.00", CultureInfo.InvariantCulture).ToString("N"),
                        DPGross = double.Parse(referenceTable.DPGross ?? "0.00", CultureInfo.InvariantCulture).ToString("N"),
                        DPNetAmount = double.Parse(referenceTable.DPNetAmount ?? "0.00", CultureInfo.InvariantCulture).ToString("N"),
                        SalesOrderDate = JsonEpochDateToDateTime.JsonDateToDateTime(referenceTable.SalesOrderDate, "yyyy-MM-dd"),
                        SOVoucherNo = referenceTable.SOVoucherNo,
                        LPONo = referenceTable.LPONo,
                        CustomerName = referenceTable.CustomerName,
                        SONarration = referenceTable.SONarration,
                        SalesMan = referenceTable.SalesMan,
                        Branch = referenceTable.Branch,
                        Warehouse = referenceTable.Warehouse,
                        SOProductName = referenceTable.SOProductName,
                        SOTransQty = referenceTable.SOTransQty,
                        SOUnit = referenceTable.SOUnit,
                        SORate = double.Parse(referenceTable.SORate ?? "0.00", CultureInfo.InvariantCulture).ToString("N"),
                        SOGross = double.Parse(referenceTable.SOGross ?? "0.00", CultureInfo.InvariantCulture).ToString("N"),
                        SONetAmount = double.Parse(referenceTable.SONetAmount ?? "0.00", CultureInfo.InvariantCulture).ToString("N"),
                        INVDate = referenceTable.INVDate,
                        INVVoucherNo = referenceTable.INVVoucherNo,
                        INVQty = referenceTable.INVQty,
                        INVRate = referenceTable.INVRate,
                        INVGross = referenceTable.INVGross,
                        INVNetAmount = referenceTable.INVNetAmount,
                        BalanceQty = referenceTable.BalanceQty,
                        BalanceAmt = referenceTable.BalanceAmt,
                        BalanceGross = referenceTable.BalanceGross,
                        Status = referenceTable.Status,
                        Remarks = referenceTable.Remarks
                    });
                }
                // Removing before adding keeps a single subscription, so reloading the report does
                // not attach the style handler again on every fetch.
                dataGrid.QueryRowStyle -= DataGrid_QueryRowStyle;
                dataGrid.QueryRowStyle += DataGrid_QueryRowStyle;

                dataGrid.ItemsSource = mainDispatchData;
                // Revealing the back layer shows the filled grid; Filter_Clicked hides it again.
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();

            }
            catch (Exception)
            {
                // On failure the grid keeps whatever rows it showed before, and the back layer is
                // still revealed.
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
        }

        private void Undelivered_StateChanged(object sender, StateChangedEventArgs e)
        {
            // IsChecked is nullable, and only a change to checked triggers a fetch. The previously
            // selected button being unchecked therefore does not cause a second reload.
            if (e.IsChecked != null && (bool)e.IsChecked)
            {
                // The link type is sent as the last URL segment: this button uses 0, Delivered
                // uses 1 and All uses 2.
                GeneralUrls.LinkType = 0;
                getDispatchOrderStatus();
            }
        }

        private void Delivered_StateChanged(object sender, StateChangedEventArgs e)
        {
            if (e.IsChecked != null && (bool)e.IsChecked)
            {
                GeneralUrls.LinkType = 1;
                getDispatchOrderStatus();
            }
        }

        private void Allbtn_StateChanged(object sender, StateChangedEventArgs e)
        {
            if (e.IsChecked != null && (bool)e.IsChecked)
            {
                GeneralUrls.LinkType = 2;
                getDispatchOrderStatus();
            }
        }

        private void DataGrid_QueryRowStyle(object sender, QueryRowStyleEventArgs e)
        {
            // Status must match one of the three strings exactly, including case. Any other value
            // leaves the row style as it was.
            var Status = ((GetDispatchOrderStatus)e.RowData).Status;
            if (Status.Equals("Not Delivered"))
            {
                e.Style.ForegroundColor = Color.FromHex("#04598c");
                e.Style.BackgroundColor = Color.FromHex("#FFC0CB");
            }
            if (Status.Equals("Partially Delivered"))
            {
                e.Style.ForegroundColor = Color.FromHex("#04598c");
                e.Style.BackgroundColor = Color.FromHex("#FAFAD2");
            }
            if (Status.Equals("Fully Delivered"))
            {
                e.Style.ForegroundColor = Color.FromHex("#04598c");
                e.Style.BackgroundColor = Color.FromHex("#D5F5E3");
            }
            // Marks the event handled for every row, whether or not a color was applied.
            e.Handled = true;
        }

        private void Summary_Clicked(object sender, EventArgs e)
        {
            // Opens the summary page on top of this one, leaving this report on the navigation
            // stack to return to.
            Navigation.PushAsync(new DispatchEntrySummary());
        }
    }
}
