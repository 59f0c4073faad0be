/*
 * Loads and shows a salesman-wise margin report on a backdrop page. The view model's
 * DisplayInvalidLoginPrompt event runs getReport, which reads the current filter values from
 * static GeneralUrls members and builds a slash-separated GET address. It fetches JSON through the
 * page's shared HttpClient. Each record's figures are reformatted for display and added into
 * running totals, a "Total" row is appended, and the list is bound to dataGrid. The Filter button
 * hides the back layer again, the hamburger button toggles the drawer, and Logout replaces the
 * application's main page.
 */
using ralveTro.Utils;
using ralveTro.ViewModal;
using ralveTro.ViewModal.ReportFilterViewModals;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using Xamarin.Forms;
using ralveTro.Modal;
using Newtonsoft.Json;
using Xamarin.Forms.Internals;
using Acr.UserDialogs;
namespace ralveTro.Views
{    
    public partial class SalesmanWiseMarginAnalysis : Syncfusion.XForms.Backdrop.SfBackdropPage
    {
        /// <summary>
        /// The view model is the page's binding context, and its DisplayInvalidLoginPrompt event is
        /// the only trigger shown here for loading the report.
        /// </summary>
        AgeingViewModal vm;
        public SalesmanWiseMarginAnalysis()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
          
            BindingContext = vm;           
            // The handler runs each time the event fires, and each run replaces the grid's items
            // with a fresh list.
            vm.DisplayInvalidLoginPrompt += () => {  getReport(); };
            InitializeComponent();

            // Any exception from setLabel is caught and ignored, so the page is still built with
            // the label left as the XAML sets it.
            try
            {

                greetingLbl.Text = GreetingsViewModal.setLabel();
            }
            catch (Exception ex)
            {

            }
        }


        async void getReport()
        {
            try
            {
                // These are running totals over all rows, and together they feed the final "Total"
                // row.
                double avg = 0;
                double totsales = 0;
                double cost = 0;
                double margin = 0;
                double marginperc = 0;

                List<GetSalesmanWiseMarginAnalysis> marginList = new List<GetSalesmanWiseMarginAnalysis>();

                // The success path and the catch path both hide this indicator.
                UserDialogs.Instance.ShowLoading("Please wait...");
                // The filters are read when the method is called, so each run uses whatever values
                // the static members hold at that moment.
                int SalesManId= GeneralUrls.SalesmanValue;
                int CustomerId = GeneralUrls.CustomerValue;
                int BranchId = GeneralUrls.BranchValue;
                int CompanyId = GeneralUrls.CompanyValue;
                string StartDate = GeneralUrls.StartDateValue;
                string EndDate = GeneralUrls.EndDateValue;
                int DivisionId = GeneralUrls.DivisionValue;
                int CategoriesId = GeneralUrls.CategoriesValue;
                int SubCategoriesId = GeneralUrls.SubCategoriesValue;
                int ProductId = GeneralUrls.ProductValue;
                int IscludeInter = GeneralUrls.IsInterBranch;

                // The segments follow a fixed order, for example base + "5/0/2/1/" + StartDate +
                // "/" + EndDate + "/0/0/0/0/1", and the date strings are inserted exactly as held.
                var apiAddress = GeneralUrls.get_sales_wise_margin_report_url+ SalesManId + "/" + CustomerId + "/" + BranchId + "/" + CompanyId + "/" + StartDate + "/" + EndDate + "/" + DivisionId + "/" + CategoriesId + "/" + SubCategoriesId + "/" + ProductId + "/" + IscludeInter;        
                           

                // GetStringAsync throws on a non-success status, which ends in the catch block and
                // its alert.
                string responsestr = await client.GetStringAsync(apiAddress);               
                var output = JsonConvert.DeserializeObject<GetSalesmanWiseMarginAnalysisOutPut>(responsestr);

                // The outer object carries the rows as a JSON string, so that string is
                // deserialized a second time into the row list.
                var ObjectResultStr = output.GetSalesmanWiseMarginAnalysisResult;
                var rows = JsonConvert.DeserializeObject<List<GetSalesmanWiseMarginAnalysis>>(ObjectResultStr);

                // If the inner JSON yields null, this loop throws and the catch block shows the
                // alert.
                foreach (var aRecord in rows)
                {
                    
                        // Each display copy parses the numeric strings with the invariant culture
                        // and formats them with "N" in the current culture, so "1234.5" shows as
                        // "1,234.50" under en-US and null shows as "0.00". A string that cannot be
                        // parsed throws, and the whole report then fails to the alert.
                        marginList.Add(new GetSalesmanWiseMarginAnalysis
                        {

                            SalesManId = aRecord.SalesManId,
                            SalesMan = aRecord.SalesMan,
                           
                            Average = double.Parse(aRecord.Average ?? "0", CultureInfo.InvariantCulture).ToString("N"),
                            TotalSales = double.Parse(aRecord.TotalSales ?? "0", CultureInfo.InvariantCulture).ToString("N"),
                            Cost = double.Parse(aRecord.Cost ?? "0", CultureInfo.InvariantCulture).ToString("N"),
                            Margin = double.Parse(aRecord.Margin ?? "0", CultureInfo.InvariantCulture).ToString("N"),
                            MarginPercent = double.Parse(aRecord.MarginPercent ?? "0", CultureInfo.InvariantCulture).ToString("N") + "%",
                          
                            CompanyType = aRecord.CompanyType,
                            CustomerId = aRecord.CustomerId,
                            BranchId = aRecord.BranchId,

                            StartDate = JsonEpochDateToDateTime.JsonDateToDateTime(aRecord.StartDate, "yyyy-MM-dd"),
                            EndDate = JsonEpochDateToDateTime.JsonDateToDateTime(aRecord.EndDate, "yyyy-MM-dd"),


                            DivisionId = aRecord.DivisionId,
                            CategoryId = aRecord.CategoryId,
                            SubCategoryId = aRecord.SubCategoryId,
                            ProductId = aRecord.ProductId,
                            IsIncludeInterBranch = aRecord.IsIncludeInterBranch



                        });

                        // Average is summed like the other columns, so the Total row shows the sum
                        // of the per-salesman averages.
                        avg += double.Parse(aRecord.Average == null ? "0.00" : aRecord.Average, CultureInfo.InvariantCulture);
                        totsales += double.Parse(aRecord.TotalSales == null ? "0.00" : aRecord.TotalSales, CultureInfo.InvariantCulture);
                        cost += double.Parse(aRecord.Cost == null ? "0.00" : aRecord.Cost, CultureInfo.InvariantCulture);
                        margin += double.Parse(aRecord.Margin == null ? "0.00" : aRecord.Margin, CultureInfo.InvariantCulture);
                        // This is recomputed from the cumulative totals, so after the loop it is
                        // the overall percentage. For example, margins 20 and 30 on sales 100 and
                        // 400 give 50 / 500 * 100 = 10.
                        marginperc = totsales == 0 ? 0 : margin / totsales * 100;                        
                }

                // A Total row with figures is added only when at least one record arrived.
                if (marginList.Count > 0)
                {
                    marginList.Add(new GetSalesmanWiseMarginAnalysis
                    {

                        SalesManId = "",
                        SalesMan = "Total",


                        Average = avg.ToString("N"),
                        TotalSales = totsales.ToString("N"),
                        Cost = cost.ToString("N"),
                        Margin = margin.ToString("N"),
                        MarginPercent = marginperc.ToString("N") + "%",
                      
                        CompanyType = "",                      
                        CustomerId = "",
                        BranchId = "",

                        StartDate = "",
                        EndDate = "",
                        DivisionId = "",
                        CategoryId = "",
                        SubCategoryId = "",
                        ProductId = "",
                        IsIncludeInterBranch = ""


                    });
                }
                else
                {
                    // With no records the grid still gets a single "Total" row, with every figure
                    // left blank.
                    marginList.Add(new GetSalesmanWiseMarginAnalysis
                    {

                        SalesManId = "",
                        SalesMan = "Total",


                        Average = "",
                        TotalSales = "",
                        Cost = "",
                        Margin = "",
                        MarginPercent = "",
                        
                        CompanyType = "",
                        CustomerId = "",
                        BranchId = "",

                        StartDate = "",
                        EndDate = "",
                        DivisionId = "",
                        CategoryId = "",
                        SubCategoryId = "",
                        ProductId = "",
                        IsIncludeInterBranch = ""


                    });
                }

                // Assigning a new list replaces whatever the grid showed before.
                dataGrid.ItemsSource = marginList;
                // The back layer is revealed on both success and failure, so a fetch always leaves
                // the page in the same layer state.
                this.IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                this.IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
                // The exception details are not shown to the user.
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
        }

        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            this.navigationDrawer.ToggleDrawer();
        }

        private void Filter_Clicked(object sender, EventArgs e)
        {
            // This sets the back layer back to hidden, the opposite of the state getReport leaves
            // behind.
            this.IsBackLayerRevealed = false;
        }

        private void Logout_Clicked(object sender, EventArgs e)
        {
            // A new MainPage replaces the whole navigation root.
            Application.Current.MainPage = new MainPage();
        }

        /// <summary>
        /// This field initializer runs before the constructor body, so the client exists before any
        /// getReport call and is reused by every report fetch.
        /// </summary>
        HttpClient client = new HttpClient();

   

    }
}
