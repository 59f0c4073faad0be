/*
 * Loads a sales order status report into a data grid on a backdrop page. Filter values come from
 * statically imported settings and go to a server call that returns a count; a positive count
 * makes the page read rows from the local SQLite table and bind them to the grid, coloured by
 * status. Checking undelivered requests link type "0" and checking delivered requests "1". Show
 * and the view model's prompt event reload by toggling undelivered off and on. A successful load
 * saves the date range and as-on date for the Summary page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ralveTro.Modal;
using ralveTro.ViewModal;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.Backdrop;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static ralveTro.Utils.GeneralUrls;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderStatus : SfBackdropPage
    {
        /// <summary>
        /// The server call in getSalesOrderStatus goes through this object, and its numeric result
        /// decides whether local rows are read.
        /// </summary>
        GetServerDatas _data = new GetServerDatas();

        /// <summary>
        /// These stay null until a load succeeds, and Summary_Clicked passes them unchanged to the
        /// summary page.
        /// </summary>
        private string startDateTxt, endDateTxt, asOnDate;

        public SalesOrderStatus()
        {
            vm = new ViewModal.ReportFilterViewModals.AgeingViewModal
            {
                HideBackDrop = false
            };
            this.BindingContext = vm;

            // Raising this event reloads the report through the same check box toggle that Show
            // uses.
            vm.DisplayInvalidLoginPrompt += () => getReport();

            InitializeComponent();
            // Errors from building the greeting are swallowed so the page still opens without it.
            try
            {
                greetingLbl.Text = ViewModal.GreetingsViewModal.setLabel();
            }
            catch (Exception) { }
        }

        void hamburgerButton_Clicked(System.Object sender, System.EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }

        private void Filter_Clicked(object sender, EventArgs e)
        {
            // The back layer is revealed again at the end of every load, successful or not.
            this.IsBackLayerRevealed = false;
        }

        private void Logout_Clicked(object sender, EventArgs e)
        {
            // The main page is replaced outright, so nothing is left to navigate back to.
            Application.Current.MainPage = new MainPage();
        }

        private void Summary_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SalesOrderStatusReport(startDateTxt, endDateTxt, asOnDate));
        }

        private void getReport()
        {
            // Setting false first makes the following true a real state change, so
            // Undelivered_StateChanged fires and loads link type "0" even when the box was already
            // checked.
            undelivered.IsChecked = false;
            undelivered.IsChecked = true;
        }

        private void Show_Clicked(object sender, EventArgs e)
        {
            undelivered.IsChecked = false;
            undelivered.IsChecked = true;
        }

        private void Undelivered_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            // IsChecked is nullable, and only a true value starts a load, so unchecking never
            // queries.
            if (e.IsChecked != null)
            {
                if (e.IsChecked.Value)
                {
                    getSalesOrderStatus("0");
                }
            }
        }

        private void Delivered_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            if (e.IsChecked != null)
            {
                if (e.IsChecked.Value)
                {
                    getSalesOrderStatus("1");
                }
            }
        }

        private async void getSalesOrderStatus(string linkType)
        {
            try
            {
                List<SalesOrderStatusTable> saleslist = new List<SalesOrderStatusTable>();
                saleslist.Clear();
                // The grid is emptied before the request so old rows don't show while loading.
                dataGrid.ItemsSource = saleslist;
                lblLoading.IsVisible = true;
                lblSoStatus.IsVisible = false;
                Summary.IsEnabled = false;
                // These stay disabled during the request; the success and error paths enable them
                // again, and the no-data path does not.
                statusType.IsEnabled = false;

                var customer = CustomerValue;
                var salesPerson = SalesmanValue;
                var ReportStartDate = StartDateValue;
                var ReportEndDate = EndDateValue;
                var Warehouse = WarehouseValue;
                var Branch = BranchValue;
                var Company = CompanyValue;
                var product = ProductValue;
                var categories = CategoriesValue;
                var subCategories = SubCategoriesValue;
                var division = DivisionValue;
                var isInterBranch = IsInterBranch;
                var custStatus = Utils.GeneralUrls.CustStatus;
                // A result above zero leads to reading the local table; zero or less shows "No
                // data found".
                if (await _data.GetSalesOrderStatusData(
                     customer.ToString(),
                     salesPerson.ToString(),
                     Branch.ToString(),
                     Warehouse.ToString(),
                     Company.ToString(),
                     product.ToString(),
                     ReportStartDate,
                     ReportEndDate,
                     isInterBranch.ToString(),
                     categories.ToString(),
                     subCategories.ToString(),
                     linkType,
                     custStatus.ToString(),
                     division.ToString()) > 0)
                {
                    using (var conn = new SQLiteConnection(App.DatabasePath, true))
                    {
                        // Creating the table first lets the query run on a database where it
                        // doesn't yet exist.
                        conn.CreateTable<SalesOrderStatusTable>();
                        saleslist = conn.Table<SalesOrderStatusTable>().ToList();
                        // Removing the handler before adding it keeps exactly one subscription
                        // across repeated loads.
                        dataGrid.QueryRowStyle -= DataGrid_QueryRowStyle;
                        dataGrid.QueryRowStyle += DataGrid_QueryRowStyle;
                        dataGrid.ItemsSource = saleslist;
                        lblLoading.IsVisible = false;
                        Summary.IsEnabled = true;
                        statusType.IsEnabled = true;
                        // With no rows, saleslist[0] throws and the catch block runs. A null
                        // LastUpdatedOn falls back to today, which is parsed and shown as
                        // MMM-dd-yyyy.
                        lblSoStatus.Text = "Sales Order Status (" + ReportStartDate + " to " + ReportEndDate + ") As on " + Convert.ToDateTime(saleslist[0].LastUpdatedOn ?? DateTime.Now.ToString("yyyy-MM-dd")).ToString("MMM-dd-yyyy");
                        lblSoStatus.IsVisible = true;
                        // Unlike the label, this keeps LastUpdatedOn as stored and formats only
                        // the fallback.
                        asOnDate = saleslist[0].LastUpdatedOn ?? DateTime.Now.ToString("MMM-dd-yyyy");
                        startDateTxt = ReportStartDate;
                        endDateTxt = ReportEndDate;
                    }
                }
                else
                {
                    lblLoading.IsVisible = false;
                    await DisplayAlert("Sales Order Status", "No data found", "Ok");
                }
                this.IsBackLayerRevealed = true;
            }
            catch (Exception)
            {
                // On any error the controls are enabled again and the back layer is revealed, so
                // the page is not left in its loading state.
                this.IsBackLayerRevealed = true;
                lblLoading.IsVisible = false;
                Summary.IsEnabled = true;
                statusType.IsEnabled = true;
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
        }

        private void DataGrid_QueryRowStyle(object sender, QueryRowStyleEventArgs e)
        {
            SalesOrderStatusTable rowData = (SalesOrderStatusTable)e.RowData;
            // Status is matched by exact text, so any other value keeps the grid's default style.
            if (rowData.Status.Equals("Not Delivered"))
            {
                e.Style.ForegroundColor = Color.FromHex("#04598c");
                e.Style.BackgroundColor = Color.FromHex("#FFC0CB");
            }
            if (rowData.Status.Equals("Partially Delivered"))
            {
                e.Style.ForegroundColor = Color.FromHex("#04598c");
                e.Style.BackgroundColor = Color.FromHex("#FAFAD2");
            }
            if (rowData.Status.Equals("Fully Delivered"))
            {
                e.Style.ForegroundColor = Color.FromHex("#04598c");
                e.Style.BackgroundColor = Color.FromHex("#D5F5E3");
            }
            e.Handled = true;
        }

        ViewModal.ReportFilterViewModals.AgeingViewModal vm;
    }
}
