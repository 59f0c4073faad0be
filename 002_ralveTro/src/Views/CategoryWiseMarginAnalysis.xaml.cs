/*
 * Shows a category-wise margin report on a backdrop page. When the view model raises its
 * DisplayInvalidLoginPrompt event, getReport builds a request URL from filter values held in
 * static GeneralUrls properties, downloads JSON and fills the data grid. Each numeric string is
 * reformatted for display and added to running totals. A final "Total" row is appended even when
 * no rows come back. The filter button hides the back layer, and getReport reveals it again
 * whether the load succeeds or fails.
 */
using ralveTro.Modal;
using ralveTro.Utils;
using ralveTro.ViewModal;
using ralveTro.ViewModal.ReportFilterViewModals;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryWiseMarginAnalysis : Syncfusion.XForms.Backdrop.SfBackdropPage
    {
        /// <summary>
        /// Acts as the page's binding context, and its DisplayInvalidLoginPrompt event is the only
        /// shown trigger for a report load.
        /// </summary>
        AgeingViewModal vm;
        /// <summary>
        /// Created once per page instance and reused for every report request.
        /// </summary>
        private HttpClient client = new HttpClient();
        public CategoryWiseMarginAnalysis()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            BindingContext = vm;
            // Subscribed before InitializeComponent, and every raise of the event starts a new,
            // independent fetch.
            vm.DisplayInvalidLoginPrompt += () =>
            {
                getReport();
            };
            InitializeComponent();
            // A failure while building the greeting is swallowed, so it cannot stop the page from
            // being constructed.
            try
            {
                greetingLbl.Text = GreetingsViewModal.setLabel();
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Being async void, it cannot pass exceptions to its caller, so the catch below must
        /// handle every failure, including network and JSON errors.
        /// </summary>
        private async void getReport()
        {
            try
            {
                // Running sums over all rows, used only for the Total row.
                double totsales = 0;
                double cost = 0;
                double margin = 0;
                double marginperc = 0;
                List<GetCategoryWiseMarginAnalysis> marginList = new List<GetCategoryWiseMarginAnalysis>();
                UserDialogs.Instance.ShowLoading("Please wait...");
                var salesman = GeneralUrls.SalesmanValue;
                var customer = GeneralUrls.CustomerValue;
                var branch = GeneralUrls.BranchValue;
                var company = GeneralUrls.CompanyValue;
                var startDate = GeneralUrls.StartDateValue;
                var endDate = GeneralUrls.EndDateValue;
                var division = GeneralUrls.DivisionValue;
                var categories = GeneralUrls.CategoriesValue;
                var subCategories = GeneralUrls.SubCategoriesValue;
                var product = GeneralUrls.ProductValue;
                var isIncludeInterBranch = GeneralUrls.IsInterBranch;
                // Segments are joined with "/" in a fixed order, and the date values are inserted
                // as they are held, with no reformatting.
                var url =GeneralUrls.get_category_wise_margin_report_url + salesman.ToString()+"/"+customer.ToString()+"/"+branch.ToString()+"/"+company.ToString()+"/"+startDate+"/"+endDate+"/"+division.ToString()+"/"+categories.ToString()+"/"+subCategories.ToString()+"/"+product.ToString()+"/"+isIncludeInterBranch.ToString();
                var response = await client.GetStringAsync(url);

                // The outer object carries the rows as a JSON string, so the string is
                // deserialized a second time into the row list.
                GetCategoryWiseMarginAnalysisOutPut output = JsonConvert.DeserializeObject<GetCategoryWiseMarginAnalysisOutPut>(response);
                foreach (var item in JsonConvert.DeserializeObject<List<GetCategoryWiseMarginAnalysis>> (output.GetCategoryWiseMarginAnalysisResult))
                {
                    // A null numeric field counts as zero and is parsed with the invariant
                    // culture. It is then formatted with "N" in the current culture, so under
                    // en-US "1234.5" becomes "1,234.50".
                    marginList.Add(new GetCategoryWiseMarginAnalysis()
                    {
                        CategoryId= item.CategoryId,
                        Category =item.Category,
                        TotalSales =double.Parse(item.TotalSales ?? "0", CultureInfo.InvariantCulture).ToString("N"),
                        Cost=double.Parse(item.Cost ?? "0", CultureInfo.InvariantCulture).ToString("N"),
                        Margin=double.Parse(item.Margin ?? "0", CultureInfo.InvariantCulture).ToString("N"),
                        MarginPercent=double.Parse(item.MarginPercent ?? "0", CultureInfo.InvariantCulture).ToString("N") + "%",
                        CompanyType = item.CompanyType,
                        CustomerId= item.CustomerId,
                        SalesManId= item.SalesManId,
                        StartDate= JsonEpochDateToDateTime.JsonDateToDateTime(item.StartDate,"yyyy-MM-dd"),
                        EndDate=JsonEpochDateToDateTime.JsonDateToDateTime(item.EndDate,"yyyy-MM-dd"),
                        DivisionId=item.DivisionId,
                        BranchId=item.BranchId,
                        SubCategoryId=item.SubCategoryId,
                        ProductId=item.ProductId,
                        IsIncludeInterBranch=item.IsIncludeInterBranch
                    });
                    totsales = totsales + double.Parse(item.TotalSales ?? "0.00", CultureInfo.InvariantCulture);
                    cost = cost + double.Parse(item.Cost ?? "0.00", CultureInfo.InvariantCulture);
                    margin = margin + double.Parse(item.Margin ?? "0.00", CultureInfo.InvariantCulture);
                    // Derived from the totals rather than averaged per row: sales 200 and margin
                    // 50 give 25. A zero sales total yields 0 instead of an infinite or NaN value.
                    // Only the value from the last iteration is used.
                    marginperc = totsales == 0 ? 0 : (margin / totsales)*100;
                }
                if (marginList.Count > 0)
                {

                    // The sums are formatted the same way as the data rows, so the Total row lines
                    // up with them.
                    marginList.Add(new GetCategoryWiseMarginAnalysis()
                    {
                        CategoryId= "",
                        Category = "Total",
                        TotalSales = totsales.ToString("N"),
                        Cost = cost.ToString("N"),
                        Margin = margin.ToString("N"),
                        MarginPercent = marginperc.ToString("N") + "%",
                        CompanyType ="",
                        CustomerId="",
                        SalesManId="",
                        StartDate="",
                        EndDate="",
                        DivisionId="",
                        BranchId="",
                        SubCategoryId="",
                        ProductId="",
                        IsIncludeInterBranch="",
                    });
                }
                else
                {
                    // With no rows returned, a blank Total row is still added, so the grid never
                    // ends up empty.
                    marginList.Add(new GetCategoryWiseMarginAnalysis()
                    {
                        CategoryId="",
                        Category = "Total",
                        TotalSales = "",
                        Cost = "",
                        Margin = "",
                        MarginPercent ="",
                        CompanyType = "",
                        CustomerId = "",
                        SalesManId = "",
                        StartDate = "",
                        EndDate = "",
                        DivisionId = "",
                        BranchId = "",
                        SubCategoryId = "",
                        ProductId = "",
                        IsIncludeInterBranch = "",
                    });
                }

                // Replaces the grid's items with the new list rather than adding to them.
                dataGrid.ItemsSource = marginList;
                this.IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception)
            {
                // On failure the grid keeps its previous items, and the back layer is revealed
                // before the alert is shown.
                this.IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }


        }

        void hamburgerButton_Clicked(System.Object sender, System.EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }

        private void Filter_Clicked(object sender, EventArgs e)
        {
            this.IsBackLayerRevealed = false;
        }
        private void Logout_Clicked(object sender, EventArgs e)
        {
            // Replacing the main page with a new MainPage discards this page along with its view
            // model and HTTP client.
            Application.Current.MainPage = new MainPage();
        }
    }
}
