/*
 * Loads a customer credit-block report into a Syncfusion data grid on a backdrop page and colours
 * its rows by status. The view model's DisplayInvalidLoginPrompt event and the Show button both
 * run getBlockedStatus. That method reads filter values from static GeneralUrls properties and the
 * page's check controls, builds a slash-separated URL and fetches JSON whose result field is
 * itself a JSON string of rows. Each row's numeric strings are reformatted for display and summed
 * into a trailing Total row. DataGrid_QueryRowStyle then styles rows whose Status is "Open" or
 * "Blocked".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ralveTro.Utils;
using ralveTro.Modal;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerBlockedStatus : Syncfusion.XForms.Backdrop.SfBackdropPage
    {
        /// <summary>
        /// One client per page instance, reused for every report request this page makes.
        /// </summary>
        private HttpClient client = new HttpClient();

        /// <summary>
        /// Replaced on each load; holds the formatted customer rows followed by one total row and
        /// serves as the grid's ItemsSource.
        /// </summary>
        private List<GetCustomerBlockedStatusDetails> dataList;

        /// <summary>
        /// Bound as the page's BindingContext; raising its DisplayInvalidLoginPrompt event triggers
        /// a report load.
        /// </summary>
        ViewModal.ReportFilterViewModals.AgeingViewModal vm;

        public CustomerBlockedStatus()
        {
            vm = new ViewModal.ReportFilterViewModals.AgeingViewModal();
            vm.HideBackDrop = false;
            BindingContext = vm;

            // The handler touches controls created by InitializeComponent, so it works only when
            // the event is raised after construction finishes.
            vm.DisplayInvalidLoginPrompt += delegate {
                getBlockedStatus();
            };

            InitializeComponent();
            try
            {
                // Any failure while building the greeting is swallowed so the page still finishes
                // constructing.
                greetingLbl.Text = ViewModal.GreetingsViewModal.setLabel();
            }
            catch (Exception ex)
            {
            }
        }

        private async void getBlockedStatus()
        {
            try
            {
                // Clearing first keeps old rows off screen while the new request runs or if it
                // fails.
                dataGrid.ItemsSource = null;
                var com = GeneralUrls.CompanyValue;
                var div = GeneralUrls.DivisionValue;
                var bra = GeneralUrls.BranchValue;
                var war = GeneralUrls.WarehouseValue;
                var sat = GeneralUrls.SalesTypeValue;
                var sma = GeneralUrls.SalesmanValue;
                var cus = GeneralUrls.CustomerValue;
                var pmm = GeneralUrls.PaymentModeValue;
                // Radio buttons map to a type code: all = 0, active = 1, inactive = 2; if none is
                // checked the code stays 0.
                int type = 0;
                GeneralUrls.IncldBadCase = 0;

                if (alltype.IsChecked == true)
                {
                    type = 0;
                }
                else if (activetype.IsChecked == true)
                {
                    type = 1;
                }
                else if (inactivetype.IsChecked == true)
                {
                    type = 2;
                }

                // IsChecked is nullable, so an indeterminate state matches neither branch and the
                // 0 assigned above stands.
                if (badCase.IsChecked == true)
                {
                    GeneralUrls.IncldBadCase = 1;
                }
                else if (badCase.IsChecked == false)
                {
                    GeneralUrls.IncldBadCase = 0;
                }

                var ibc = GeneralUrls.IncldBadCase;

                // One running total per numeric column, summed from the raw values for the Total
                // row.
                double creditlimittot = 0;
                double netblcetot = 0;
                double avbllmt = 0;
                double exposurelmt = 0;
                double crosdamt = 0;
                double dueamt = 0;
                double pndngso = 0;
                double avgsale = 0;
                double pdchand = 0;
                double exposurevalue = 0;

                dataList = new List<GetCustomerBlockedStatusDetails>();

                // The loading indicator is hidden on both the success path and the catch path.
                UserDialogs.Instance.ShowLoading ("Loading Data...");

                // Segment order is fixed: company/division/branch/salesman/customer/payment
                // mode/bad-case flag/type, so values A, B, C, D, E, F with flag 1 and type 2 give
                // base + "A/B/C/D/E/F/1/2".
                var pgurl = GeneralUrls.get_blocked_customer_status_report_url + com + "/" + div + "/" + bra + "/" + sma + "/" + cus + "/" + pmm + "/" + ibc + "/" + type;

                var pgcontent = await client.GetStringAsync (pgurl);
                // The outer object is deserialized first; its result property is a string that is
                // deserialized again below into the row list.
                var pgdata = JsonConvert.DeserializeObject<GetCustomerBlockedStatusDetailsOutPut>(pgcontent);

                foreach (var item in JsonConvert.DeserializeObject<List<GetCustomerBlockedStatusDetails>>(pgdata.GetCustomerBlockedStatusDetailsResult))
                {
                    // Numeric fields are parsed with the invariant culture and reformatted with
                    // "N" in the current culture, so "1234.5" becomes "1,234.50" under en-US; a
                    // null or unparsable value throws and sends the whole load to the catch block.
                    dataList.Add(new GetCustomerBlockedStatusDetails
                        {
                            SalesManId = item.SalesManId,
                            SalesMan = item.SalesMan,
                            CustomerId = item.CustomerId,
                            CustomerName = item.CustomerName,
                            CreditDays = item.CreditDays,
                            ActualCreditDays = item.ActualCreditDays,
                            CreditLimit = double.Parse(item.CreditLimit, CultureInfo.InvariantCulture).ToString("N"),
                            NetBalance = double.Parse(item.NetBalance, CultureInfo.InvariantCulture).ToString("N"),
                            AvailableLimit = double.Parse(item.AvailableLimit, CultureInfo.InvariantCulture).ToString("N"),
                            MaxElapsedDays = float.Parse(item.MaxElapsedDays, CultureInfo.InvariantCulture).ToString("N"),
                            Status = item.Status,
                            BlockedReason = item.BlockedReason,
                            CompanyType = item.CompanyType,
                            Branch = item.Branch,
                            ExposureLimit = double.Parse(item.ExposureLimit, CultureInfo.InvariantCulture).ToString("N"),
                            DueAmount = double.Parse(item.DueAmount, CultureInfo.InvariantCulture).ToString("N"),
                            CrossedAmount = double.Parse(item.CrossedAmount, CultureInfo.InvariantCulture).ToString("N"),
                            PendingSOValue = double.Parse(item.PendingSOValue, CultureInfo.InvariantCulture).ToString("N"),
                            LastBilling = item.LastBilling,
                            AvgSale = double.Parse(item.AvgSale, CultureInfo.InvariantCulture).ToString("N"),
                            LastBilledMonth = item.LastBilledMonth,
                            CustomerStatus = item.CustomerStatus,
                            PDCInHand = double.Parse(item.PDCInHand, CultureInfo.InvariantCulture).ToString("N"),
                            Exposure = double.Parse(item.Exposure, CultureInfo.InvariantCulture).ToString("N"),
                        });

                    // Totals re-parse the raw strings instead of the formatted ones, whose group
                    // separators would not parse back the same way.
                    creditlimittot = creditlimittot + double.Parse(item.CreditLimit, CultureInfo.InvariantCulture);
                    netblcetot = netblcetot + double.Parse(item.NetBalance, CultureInfo.InvariantCulture);
                    avbllmt = avbllmt + double.Parse(item.AvailableLimit, CultureInfo.InvariantCulture);
                    exposurelmt = exposurelmt + double.Parse(item.ExposureLimit, CultureInfo.InvariantCulture);
                    crosdamt = crosdamt + double.Parse(item.CrossedAmount, CultureInfo.InvariantCulture);
                    dueamt = dueamt + double.Parse(item.DueAmount, CultureInfo.InvariantCulture);
                    pndngso = pndngso + double.Parse(item.PendingSOValue, CultureInfo.InvariantCulture);
                    avgsale = avgsale + double.Parse(item.AvgSale, CultureInfo.InvariantCulture);
                    pdchand = pdchand + double.Parse(item.PDCInHand, CultureInfo.InvariantCulture);
                    exposurevalue = exposurevalue + double.Parse(item.Exposure, CultureInfo.InvariantCulture);
                }

                // "Total:" sits in the ActualCreditDays column; text fields are empty strings, so
                // Status is "" and the row keeps the grid's default style.
                dataList.Add(new GetCustomerBlockedStatusDetails
                    {
                        SalesManId = "",
                        SalesMan = "",
                        CustomerId = "",
                        CustomerName = "",
                        CreditDays = "",
                        ActualCreditDays = "Total:",
                        CreditLimit = creditlimittot.ToString("N"),
                        NetBalance = netblcetot.ToString("N"),
                        AvailableLimit = avbllmt.ToString("N"),
                        MaxElapsedDays = "",
                        Status = "",
                        BlockedReason = "",
                        CompanyType = "",
                        Branch = "",
                        ExposureLimit = exposurelmt.ToString("N"),
                        DueAmount = dueamt.ToString("N"),
                        CrossedAmount = crosdamt.ToString("N"),
                        PendingSOValue = pndngso.ToString("N"),
                        LastBilling = "",
                        AvgSale = avgsale.ToString("N"),
                        LastBilledMonth = "",
                        CustomerStatus = "",
                        PDCInHand = pdchand.ToString("N"),
                        Exposure = exposurevalue.ToString("N"),
                    });

                dataGrid.ItemsSource = dataList;
                // Removing before adding keeps the handler attached exactly once however many
                // times the report is reloaded.
                dataGrid.QueryRowStyle -= DataGrid_QueryRowStyle;
                dataGrid.QueryRowStyle += DataGrid_QueryRowStyle;

                // Show is re-enabled and the backdrop state set identically here and in the catch
                // block, so the page returns to the same state either way.
                IsBackLayerRevealed = true;
                Show.IsEnabled = true;

                UserDialogs.Instance.HideLoading ();
            }
            catch(Exception ex)
            {
                // Network, JSON and number-parsing errors all land here and produce the same
                // generic alert.
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
                Show.IsEnabled = true;
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
        }

        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            navigationDrawer.ToggleDrawer ();
        }

        private void Filter_Clicked(object sender, EventArgs e)
        {
            // Clears the backdrop flag; the next load sets it back to true.
            IsBackLayerRevealed = false;
        }

        private void Logout_Clicked(object sender, EventArgs e)
        {
            // Replacing the application's main page discards this page and its loaded data.
            Application.Current.MainPage = new MainPage ();
        }

        private void Show_Clicked(object sender, EventArgs e)
        {
            // getBlockedStatus is async void, so this handler returns before the request completes
            // and errors are handled inside it.
            getBlockedStatus ();
        }

        private void DataGrid_QueryRowStyle(object sender, QueryRowStyleEventArgs e)
        {
            // The cast holds because ItemsSource is always dataList; a row with a null Status
            // would throw on Equals.
            var value = (GetCustomerBlockedStatusDetails)e.RowData;
            if (value.Status.Equals("Open"))
            {
                e.Style.ForegroundColor = Color.FromHex("#04598c");
                e.Style.BackgroundColor = Color.FromHex("#F3D3A0");
            }

            // Both statuses share the text colour and differ only in background; any other Status
            // value leaves e.Style as the grid supplied it.
            if (value.Status.Equals("Blocked"))
            {
                e.Style.ForegroundColor = Color.FromHex("#04598c");
                e.Style.BackgroundColor = Color.FromHex("#EEB252");
            }

            // Marks the event handled so the grid applies whatever e.Style now holds.
            e.Handled = true;
        }
    }
}
