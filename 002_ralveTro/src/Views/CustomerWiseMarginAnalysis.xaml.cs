/*
 * Shows a customer-wise margin report in a grid, with a backdrop, a navigation drawer and a logout
 * action. The constructor creates the view model, makes it the binding context and subscribes to
 * its DisplayInvalidLoginPrompt event, so each raise of that event runs getReport. getReport reads
 * the current filter values from static GeneralUrls properties and requests the report over HTTP.
 * It reformats each returned row, appends a Total row and binds the list to dataGrid.
 * Filter_Clicked hides the back layer and getReport reveals it again once loading finishes or
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using ralveTro.Modal;
using ralveTro.Utils;
using ralveTro.ViewModal;
using ralveTro.ViewModal.ReportFilterViewModals;
using Newtonsoft.Json;
using Syncfusion.XForms.Backdrop;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerWiseMarginAnalysis
    {
        /// <summary>
        /// Shared view model; its event is the only path shown that triggers a report load.
        /// </summary>
        AgeingViewModal vm;

        /// <summary>
        /// One HttpClient per page instance, reused for every report request the page makes.
        /// </summary>
        HttpClient client = new HttpClient();

        public CustomerWiseMarginAnalysis()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            BindingContext = vm;
            // Subscribed before InitializeComponent, and never unsubscribed, so every raise of the
            // event starts another fetch.
            vm.DisplayInvalidLoginPrompt += () =>
            {
                getReport();
            };
            InitializeComponent();
            try
            {
                // A failure while building the greeting is caught so the page still finishes
                // constructing.
                greetingLbl.Text = GreetingsViewModal.setLabel();
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// async void: nothing awaits this method, so the surrounding try/catch is what turns
        /// errors into the alert instead of unhandled exceptions.
        /// </summary>
        async void getReport()
        {
            try
            {
                // Running sums over all rows, used only for the appended Total row.
                double avg = 0;
                double totsales = 0;
                double cost = 0;
                double margin = 0;
                double marginperc = 0;
                List<GetCustomerWiseMarginAnalysis> marginList = new List<GetCustomerWiseMarginAnalysis>();
                // The loading dialog is hidden on both the success path and the catch path.
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Please wait...");

                int salesmn = GeneralUrls.SalesmanValue;
                int cstmr = GeneralUrls.CustomerValue;
                int brnch = GeneralUrls.BranchValue;
                int cmpny = GeneralUrls.CompanyValue;
                string startdte = GeneralUrls.StartDateValue;
                string enddte = GeneralUrls.EndDateValue;
                int division = GeneralUrls.DivisionValue;
                int category = GeneralUrls.CategoriesValue;
                int subcategory = GeneralUrls.SubCategoriesValue;
                int product = GeneralUrls.ProductValue;
                int inbrnch = GeneralUrls.IsInterBranch;

                // Segments are positional: salesman, customer, branch, company, start date, end
                // date, division, category, subcategory, product, inter-branch flag, each joined
                // with "/".
                string fullURL = GeneralUrls.get_customer_wise_margin_report_url + salesmn
                       + "/" + cstmr + "/" + brnch + "/" + cmpny + "/" + startdte + "/" + enddte
                       + "/" + division + "/" + category
                       + "/" + subcategory + "/" + product + "/" + inbrnch;

                // Two-stage parse: the response is a wrapper object whose result property is
                // itself a JSON string, which the next line parses into the row list.
                GetCustomerWiseMarginAnalysisOutPut output = JsonConvert.DeserializeObject<GetCustomerWiseMarginAnalysisOutPut>(await client.GetStringAsync(fullURL));
                var rows = JsonConvert.DeserializeObject<List<GetCustomerWiseMarginAnalysis>>(output.GetCustomerWiseMarginAnalysisResult);
                // A null row list makes this loop throw, which lands in the catch and shows the
                // alert.
                foreach (var data in rows)
                {
                    // Null numeric strings become "0.00"; values are parsed with the invariant
                    // culture and formatted with "N" in the current culture, e.g. "1234.5" shows
                    // as "1,234.50" under en-US. MarginPercent gets a "%" suffix, and dates are
                    // reformatted as yyyy-MM-dd.
                    marginList.Add(new GetCustomerWiseMarginAnalysis
                    {
                        CustomerId = data.CustomerId,
                        Customer = data.Customer,
                        PaymentMode = data.PaymentMode,
                        SalesManId = data.SalesManId,
                        SalesMan = data.SalesMan,
                        Average = double.Parse(data.Average == null ? "0.00" : data.Average, CultureInfo.InvariantCulture).ToString("N"),
                        TotalSales = double.Parse(data.TotalSales == null ? "0.00" : data.TotalSales, CultureInfo.InvariantCulture).ToString("N"),
                        Cost = double.Parse(data.Cost == null ? "0.00" : data.Cost, CultureInfo.InvariantCulture).ToString("N"),
                        Margin = double.Parse(data.Margin == null ? "0.00" : data.Margin, CultureInfo.InvariantCulture).ToString("N"),
                        MarginPercent = double.Parse(data.MarginPercent == null ? "0.00" : data.MarginPercent, CultureInfo.InvariantCulture).ToString("N") + "%",
                        CompanyType = data.CompanyType,
                        BranchId = data.BranchId,
                        SalesManId1 = data.SalesManId1,
                        StartDate = JsonEpochDateToDateTime.JsonDateToDateTime(data.StartDate, "yyyy-MM-dd"),
                        EndDate = JsonEpochDateToDateTime.JsonDateToDateTime(data.EndDate, "yyyy-MM-dd"),
                        DivisionId = data.DivisionId,
                        CategoryId = data.CategoryId,
                        SubCategoryId = data.SubCategoryId,
                        ProductId = data.ProductId,
                        IsIncludeInterBranch = data.IsIncludeInterBranch
                    });
                    // Totals re-parse the raw strings, not the formatted "N" text, so thousands
                    // separators never reach double.Parse.
                    avg = avg + double.Parse(data.Average == null ? "0.00" : data.Average, CultureInfo.InvariantCulture);
                    totsales = totsales + double.Parse(data.TotalSales == null ? "0.00" : data.TotalSales, CultureInfo.InvariantCulture);
                    cost = cost + double.Parse(data.Cost == null ? "0.00" : data.Cost, CultureInfo.InvariantCulture);
                    margin = margin + double.Parse(data.Margin == null ? "0.00" : data.Margin, CultureInfo.InvariantCulture);
                    // Recomputed from the running sums on every row, so the final value is overall
                    // margin over overall sales: rows (sales 100, margin 20) and (sales 300,
                    // margin 30) give 50/400*100 = 12.5%, not the 15% an average of row
                    // percentages would give. Zero total sales yields 0.
                    marginperc = totsales == 0 ? 0 : (margin / totsales) * 100;
                }
                // The Total row is always the last item in the list.
                if (marginList.Count > 0)
                {
                    marginList.Add(new GetCustomerWiseMarginAnalysis
                    {
                        CustomerId = "",
                        Customer = "Total",
                        PaymentMode = "",
                        SalesManId = "",
                        SalesMan = "",
                        Average = avg.ToString("N"),
                        TotalSales = totsales.ToString("N"),
                        Cost = cost.ToString("N"),
                        Margin = margin.ToString("N"),
                        MarginPercent = marginperc.ToString("N") + "%",
                        CompanyType = "",
                        BranchId = "",
                        SalesManId1 = "",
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
                    // With no data rows, a Total row with blank figures is still added, so the
                    // grid shows one row.
                    marginList.Add(new GetCustomerWiseMarginAnalysis
                    {
                        CustomerId = "",
                        Customer = "Total",
                        PaymentMode = "",
                        SalesManId = "",
                        SalesMan = "",
                        Average = "",
                        TotalSales = "",
                        Cost = "",
                        Margin = "",
                        MarginPercent = "",
                        CompanyType = "",
                        BranchId = "",
                        SalesManId1 = "",
                        StartDate = "",
                        EndDate = "",
                        DivisionId = "",
                        CategoryId = "",
                        SubCategoryId = "",
                        ProductId = "",
                        IsIncludeInterBranch = ""
                    });
                }
                // Replaces the grid's whole item source with the new list.
                dataGrid.ItemsSource = marginList;
                IsBackLayerRevealed = true;
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                // On any failure (network, parsing, null data) the back layer is revealed, the
                // loader is closed and the previous grid contents stay in place.
                IsBackLayerRevealed = true;
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }

        }

        void hamburgerButton_Clicked(object sender, System.EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }

        void Filter_Clicked(object sender, EventArgs e)
        {
            // Hides the back layer; a new report is fetched only when the view model raises its
            // event.
            IsBackLayerRevealed = false;
        }

        void Logout_Clicked(object sender, System.EventArgs e)
        {
            // Replacing the root page discards this page and its navigation stack.
            Application.Current.MainPage = new MainPage();
        }
    }
}
