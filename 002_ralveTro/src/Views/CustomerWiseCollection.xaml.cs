/*
 * A Syncfusion backdrop page that shows a per-customer collection report in a data grid. The
 * constructor binds an AgeingViewModal and subscribes getReport to its DisplayInvalidLoginPrompt
 * event, so each raise of that event reloads the report. getReport builds a request URL from
 * static GeneralUrls values, parses the JSON reply, formats each amount, appends a totals row,
 * binds the grid and reveals the back layer.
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
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerWiseCollection : Syncfusion.XForms.Backdrop.SfBackdropPage
    {
        HttpClient client = new HttpClient();
        /// <summary>
        /// Replaced with a new list on every getReport call.
        /// </summary>
        List<GetCollectionDetails> dataList;
        AgeingViewModal vm;
        public CustomerWiseCollection()
        {

            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            BindingContext = vm;
            // Subscribed before InitializeComponent, so the handler is in place before any XAML
            // binding runs.
            vm.DisplayInvalidLoginPrompt += () => getReport();
            InitializeComponent();
            try
            {
                // Any failure building the greeting is swallowed, so the page still opens.
                greetingLbl.Text = GreetingsViewModal.setLabel();
            }
            catch (Exception e)
            {
                
            }
        }
        void hamburgerButton_Clicked(System.Object sender, System.EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }

        void Filter_Clicked(System.Object sender, System.EventArgs e)
        {
            // Hides the back layer; getReport reveals it again after a successful load.
            IsBackLayerRevealed = false;
        }

        void Logout_Clicked(System.Object sender, System.EventArgs e)
        {
            // Replaces the whole main page, which drops the current navigation stack.
            Application.Current.MainPage = new MainPage();
        }

        #region getRptData
        /// <summary>
        /// Loads the report rows from the server using the filters stored in GeneralUrls, then
        /// fills the grid and a final totals row.
        /// </summary>
        async void getReport()
        {
            try
            {
                // Totals are kept as raw doubles, not summed from the formatted strings.
                double pdctot = 0;
                double cdctot = 0;
                double cashtot = 0;
                double tot = 0;

                dataList = new List<GetCollectionDetails>();

                UserDialogs.Instance.ShowLoading("Loading Data...");   
                // The reply is a JSON object whose GetCollectionDetailsResult property is itself a
                // JSON string, so it is parsed twice. URL segments follow a fixed order, joined by
                // "/".
                var getConData = JsonConvert.DeserializeObject<GetCollectionDetailsResultOutPut>(await client.GetStringAsync(GeneralUrls.get_collection_details_report_url + GeneralUrls.LogSalesManId + "/" + GeneralUrls.CustomerValue + "/" + GeneralUrls.MonthValue + "/" + GeneralUrls.YearValue + "/" + GeneralUrls.AssigneeValue + "/" + GeneralUrls.CompanyValue + "/" + GeneralUrls.DivisionValue + "/" + GeneralUrls.IsInterBranch));

                foreach (var con in JsonConvert.DeserializeObject<List<GetCollectionDetails>>(getConData.GetCollectionDetailsResult))
                {

                    // Amounts are read with invariant culture and rewritten with "N" in the
                    // current culture; for example "1234.5" becomes "1,234.50" under en-US.
                    dataList.Add(new GetCollectionDetails
                    {
                        SalesManId = con.SalesManId,
                        Salesman = con.Salesman,
                        Branch = con.Branch,
                        CustomerId = con.CustomerId,
                        Customer = con.Customer,
                        ActualCollectedCDC = double.Parse(con.ActualCollectedCDC, CultureInfo.InvariantCulture).ToString("N"),
                        ActualCollectedPDC = double.Parse(con.ActualCollectedPDC, CultureInfo.InvariantCulture).ToString("N"),
                        ActualCollectedCash = double.Parse(con.ActualCollectedCash, CultureInfo.InvariantCulture).ToString("N"),
                        TotalCollection = double.Parse(con.TotalCollection, CultureInfo.InvariantCulture).ToString("N"),
                        CompanyType = con.CompanyType,
                        AssigneeId = con.AssigneeId,
                        Month = con.Month,
                        Year = con.Year,
                        DivisionId = con.DivisionId,
                        IsIncludeInterBranch = con.IsIncludeInterBranch,
                        SharePercentage = con.SharePercentage
                    });

                    // Summing the unrounded values keeps "N" rounding on each row out of the
                    // totals.
                    pdctot = pdctot + double.Parse(con.ActualCollectedPDC, CultureInfo.InvariantCulture);
                    cdctot = cdctot + double.Parse(con.ActualCollectedCDC, CultureInfo.InvariantCulture);
                    cashtot = cashtot + double.Parse(con.ActualCollectedCash, CultureInfo.InvariantCulture);
                    tot = tot + double.Parse(con.TotalCollection, CultureInfo.InvariantCulture);
                }

                // Added last, so it shows as the bottom row of the grid.
                dataList.Add(new GetCollectionDetails { SalesManId = "", Salesman = "", Branch = "", CustomerId = "", Customer = "Total:", ActualCollectedCDC = cdctot.ToString("N"), ActualCollectedPDC = pdctot.ToString("N"), ActualCollectedCash = cashtot.ToString("N"), TotalCollection = tot.ToString("N"), CompanyType = "", AssigneeId = "", Month = "", Year = "", DivisionId = "", IsIncludeInterBranch = "", SharePercentage = "100%" });

                dataGrid.ItemsSource = dataList;

                IsBackLayerRevealed = true;

                UserDialogs.Instance.HideLoading();
                
            }
            catch (Exception e)
            {
                // On any network or parse failure, the grid keeps its previous ItemsSource,
                // because it is only set after a full load.
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
        }
        #endregion
    }
}
