/*
 * Shows a branch-wise margin report in a backdrop page: a view-model event triggers a fetch from a
 * URL built from shared filter values, and the rows fill a data grid followed by a totals row. The
 * constructor wires the page to an AgeingViewModal, whose DisplayInvalidLoginPrompt event calls
 * getReport. getReport switches the backdrop back to the revealed back layer once loading ends,
 * whether it succeeded or failed, while Filter_Clicked switches it away. The remaining handlers
 * toggle the navigation drawer and return to MainPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.Buttons;

namespace ralveTro.Views
{
    using Acr.UserDialogs;
    using Newtonsoft.Json;
    using ralveTro.Utils;
    using ralveTro.Modal;
    using ralveTro.ViewModal;
    using ralveTro.ViewModal.ReportFilterViewModals;
    using System.Net.Http;
    using System.Globalization;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BranchWiseMarginAnalysis : Syncfusion.XForms.Backdrop.SfBackdropPage
    {
        AgeingViewModal vm;
        public BranchWiseMarginAnalysis()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            this.BindingContext = vm;
            // The view model raises this event to request the report, so each time it fires a
            // fresh download and grid rebuild runs.
            vm.DisplayInvalidLoginPrompt += () => {
                getReport();
            };
             
            InitializeComponent();

            // Any failure while setting the greeting is swallowed, so the page still opens without
            // it.
            try
            {
                greetingLbl.Text = GreetingsViewModal.setLabel();
            }
            catch (Exception e)
            {
            }
        }
        
        /// <summary>
        /// One client per page instance, reused by every getReport call on this page.
        /// </summary>
        HttpClient client = new HttpClient();
        /// <summary>
        /// async void, so callers cannot await it; all errors must be handled by the catch below.
        /// </summary>
        private async void getReport()
        {
            try
            {
                double avg = 0.0;
                double totsales = 0.0;
                double cost = 0.0;
                double margin = 0.0;
                double marginperc = 0.0;

                List<GetBranchWiseMarginAnalysis> marginList = new List<GetBranchWiseMarginAnalysis>();

                UserDialogs.Instance.ShowLoading("Please wait...");

                var salesman = GeneralUrls.SalesmanValue;
                var customer = GeneralUrls.CustomerValue;
                var branch = GeneralUrls.BranchValue;
                var company = GeneralUrls.CompanyValue;
                var start = GeneralUrls.StartDateValue;
                var end = GeneralUrls.EndDateValue;
                var div = GeneralUrls.DivisionValue;
                var cat = GeneralUrls.CategoriesValue;
                var subcat = GeneralUrls.SubCategoriesValue;
                var prod = GeneralUrls.ProductValue;
                var interbranch = GeneralUrls.IsInterBranch;

                // Filter values are joined as path segments in a fixed order, so the endpoint
                // reads them by position.
                var uri = GeneralUrls.get_branch_wise_margin_report_url + salesman.ToString() + "/" + customer.ToString() + "/" + branch.ToString() + "/" + company.ToString() + "/" + start + "/" + end + "/" + div.ToString() + "/" + cat.ToString() + "/" + subcat.ToString() + "/" + prod.ToString() + "/" + interbranch.ToString();

                var json = await client.GetStringAsync(uri);
                GetBranchWiseMarginAnalysisOutPut output = JsonConvert.DeserializeObject<GetBranchWiseMarginAnalysisOutPut>(json);
                // The result property holds JSON text, so it is deserialized a second time to get
                // the rows.
                var rows = JsonConvert.DeserializeObject<List<GetBranchWiseMarginAnalysis>>(output.GetBranchWiseMarginAnalysisResult);

                foreach (var item in rows)
                {
                        // Numeric fields arrive as invariant-culture strings; null becomes 0, and
                        // each value is redisplayed with the "N" format of the current culture.
                        marginList.Add(new GetBranchWiseMarginAnalysis
                        {
                            BranchId = item.BranchId,
                            Branch = item.Branch,
                            Average = double.Parse(item.Average ?? "0", CultureInfo.InvariantCulture).ToString("N"),
                            TotalSales = double.Parse(item.TotalSales ?? "0", CultureInfo.InvariantCulture).ToString("N"),
                            Cost = double.Parse(item.Cost ?? "0", CultureInfo.InvariantCulture).ToString("N"),
                            Margin = double.Parse(item.Margin ?? "0", CultureInfo.InvariantCulture).ToString("N"),
                            MarginPercent = double.Parse(item.MarginPercent ?? "0", CultureInfo.InvariantCulture).ToString("N") + "%",
                            CompanyType = item.CompanyType,
                            CustomerId = item.CustomerId,
                            SalesManId = item.SalesManId,
                            StartDate = JsonEpochDateToDateTime.JsonDateToDateTime(item.StartDate, "yyyy-MM-dd"),
                            EndDate = JsonEpochDateToDateTime.JsonDateToDateTime(item.EndDate, "yyyy-MM-dd"),
                            DivisionId = item.DivisionId,
                            CategoryId = item.CategoryId,
                            SubCategoryId = item.SubCategoryId,
                            ProductId = item.ProductId,
                            IsIncludeInterBranch = item.IsIncludeInterBranch
                        });

                        // Running sums feed the totals row, using the same invariant parsing and
                        // null-as-zero rule as the displayed values.
                        avg = avg + double.Parse(item.Average ?? "0.00", CultureInfo.InvariantCulture);
                        totsales = totsales + double.Parse(item.TotalSales ?? "0.00", CultureInfo.InvariantCulture);
                        cost = cost + double.Parse(item.Cost ?? "0.00", CultureInfo.InvariantCulture);
                        margin = margin + double.Parse(item.Margin ?? "0.00", CultureInfo.InvariantCulture);
                        // Recomputed from the running sums on every row, so the final value is
                        // total margin over total sales. For example, rows with sales 200 and
                        // margin 50, then sales 300 and margin 30, give 80 / 500 * 100 = 16, shown
                        // as "16.00%". Zero sales gives 0 instead of dividing.
                        marginperc = totsales == 0 ? 0 : (margin / totsales) * 100;
                }

                // The grid always ends with a "Total" row. With no data rows, that row has blank
                // values instead of zeros.
                if (marginList.Count > 0)
                {
                    marginList.Add(new GetBranchWiseMarginAnalysis { BranchId = "", Branch = "Total", Average = avg.ToString("N"), TotalSales = totsales.ToString("N"), Cost = cost.ToString("N"), Margin = margin.ToString("N"), MarginPercent = marginperc.ToString("N") + "%", CompanyType = "", CustomerId = "", SalesManId = "", StartDate = "", EndDate = "", DivisionId = "", CategoryId = "", SubCategoryId = "", ProductId = "", IsIncludeInterBranch = "" });
                    dataGrid.ItemsSource = marginList;
                }
                else
                {
                    marginList.Add(new GetBranchWiseMarginAnalysis { BranchId = "", Branch = "Total", Average = "", TotalSales = "", Cost = "", Margin = "", MarginPercent = "", CompanyType = "", CustomerId = "", SalesManId = "", StartDate = "", EndDate = "", DivisionId = "", CategoryId = "", SubCategoryId = "", ProductId = "", IsIncludeInterBranch = "" });
                    dataGrid.ItemsSource = marginList;
                }

                // Reveals the back layer again and clears the loading overlay, the same steps the
                // catch block takes.
                this.IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception e)
            {
                this.IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
        }

        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }
        private void Filter_Clicked(object sender, EventArgs e)
        {
            // Sets the back layer to not revealed, reversing what getReport sets when it finishes.
            this.IsBackLayerRevealed = false;
        }
        private void Logout_Clicked(object sender, EventArgs e)
        {
            // Replaces the whole root page, so this page and its view model are no longer shown.
            Application.Current.MainPage = new MainPage();
        }
    }
}
