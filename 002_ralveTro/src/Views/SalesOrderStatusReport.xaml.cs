/*
 * Fills a three-tab report page from local SQLite tables: each of three tables is read in full,
 * bound to its grid, and given a header showing the supplied date range and the formatted as-on
 * date.
 */
using System;
using System.Linq;
using ralveTro.Modal;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderStatusReport : TabbedPage
    {
		public SalesOrderStatusReport (string startDate,string endDate,string asOnDate)
		{
			InitializeComponent();
            // One connection serves all three reads; ToList copies the rows out before the
            // connection is disposed.
            using (SQLiteConnection con = new SQLiteConnection(App.DatabasePath))
            {
                // CreateTable creates the table if it is missing, so a fresh database gives an
                // empty grid instead of a query error.
                con.CreateTable<CustomerStatusTable>();
                var custStatusList = con.Table<CustomerStatusTable>().ToList();
                gvCustStatus.ItemsSource = custStatusList;
                // startDate and endDate appear unchanged, but asOnDate is parsed with the current
                // culture, so an unparseable string throws here.
                lblCustStatus.Text = "Customer Status (" + startDate + " to " + endDate + ") As on " + Convert.ToDateTime(asOnDate).ToString("MMM-dd-yyyy");

                con.CreateTable<SalesmanWiseCustomerStatusTable>();
                var salesManWiseList = con.Table<SalesmanWiseCustomerStatusTable>().ToList();
                gvSalesManWise.ItemsSource = salesManWiseList;
                lblSalesManWise.Text = "Salesman Wise Customer Status (" + startDate + " to " + endDate + ") As on " + Convert.ToDateTime(asOnDate).ToString("MMM-dd-yyyy");

                con.CreateTable<SalesOrderStatusSummaryTable>();
                var sosSummaryList = con.Table<SalesOrderStatusSummaryTable>().ToList();
                gvSOSSummary.ItemsSource = sosSummaryList;
                lblSOSSummary.Text = "Sales Order Status Summary (" + startDate + " to " + endDate + ") As on " + Convert.ToDateTime(asOnDate).ToString("MMM-dd-yyyy");
            }

        }
	}
}
