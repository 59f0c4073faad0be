/*
 * Fetches a salesman-wise monthly margin report from a web service and shows it in two Syncfusion
 * grids, a detail grid and a summary grid. The view model's DisplayInvalidLoginPrompt callback and
 * the Summary button both start getReport. getReport builds a slash-separated URL from the shared
 * GeneralUrls filter values and the days picked in fromDay and toDay. It then cuts the response
 * into a detail part and a summary part and parses each into a list of dictionaries. PopulateData
 * wraps each dictionary as a DynamicModel row, and each grid's columns are rebuilt from the keys
 * of its first row.
 */
using ralveTro.Modal;
using ralveTro.Utils;
using ralveTro.ViewModal;
using ralveTro.ViewModal.ReportFilterViewModals;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using ralveTro.Modal.ReportModals;
using static ralveTro.Utils.DTO;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonthlySalesManWiseMarginAnalysis : Syncfusion.XForms.Backdrop.SfBackdropPage
    {
        /// <summary>
        /// The binding context; its DisplayInvalidLoginPrompt event is what loads the report.
        /// </summary>
        AgeingViewModal vm;
        public ObservableCollection<DynamicModel> DynamicCollection { get; set; }
        /// <summary>
        /// Holds the detail rows first and then the summary rows; PopulateData reads whichever list
        /// is current, so it must be assigned before each call.
        /// </summary>
        public List<Dictionary<string, object>> DynamicJsonCollection { get; set; }
        HttpClient client = new HttpClient();
        public MonthlySalesManWiseMarginAnalysis()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            BindingContext = vm;

            // The day pickers are filled before the report is requested, so the URL carries the
            // days taken from the filter's start and end dates.
            vm.DisplayInvalidLoginPrompt += () =>
            {
                FillDays();
                getReport();
            };
            InitializeComponent();

            try
            {
                // Any failure here is swallowed, so the page still opens without a greeting.
                greetingLbl.Text = ralveTro.ViewModal.GreetingsViewModal.setLabel();
            }
            catch (Exception ex)
            {
            }

        }
        private async void getReport()
        {
            // The catch does not return, so both paths reach the lines after the try, which hide
            // the loading dialog and reveal the back layer.
            UserDialogs.Instance.ShowLoading("Please wait...");
            try
            {

                int CompanyId = GeneralUrls.CompanyValue;
                int CustomerValue = GeneralUrls.CustomerValue;
                int SalesmanValue = GeneralUrls.SalesmanValue;
                string startDateValue = GeneralUrls.StartDateValue;
                string endDateValue = GeneralUrls.EndDateValue;
                int BranchValue = GeneralUrls.BranchValue;
                int WarehouseValue = GeneralUrls.WarehouseValue;
                int ProductValue = GeneralUrls.ProductValue;
                int CategoriesValue = GeneralUrls.CategoriesValue;
                int SubCategoriesValue = GeneralUrls.SubCategoriesValue;
                int DivisionValue = GeneralUrls.DivisionValue;
                // The picker items are strings such as "5", converted here to integers for the
                // URL.
                int startDayValue = Convert.ToInt32(fromDay.SelectedItem);
                int endDayValue = Convert.ToInt32(toDay.SelectedItem);
                int IsInterBranch = GeneralUrls.IsInterBranch;
                int SalesTypeValue = GeneralUrls.SalesTypeValue;
                int PaymentModeValue = GeneralUrls.PaymentModeValue;


                // The segments are positional, so their order must match what the service expects;
                // for example, a company of 1 followed by a customer of 0 gives "1/0/...".
                var Url = GeneralUrls.get_salesman_wise_monthly_report_url + CompanyId + "/" + CustomerValue + "/" + SalesmanValue + "/" + startDateValue + "/" + endDateValue + "/" + BranchValue + "/" + WarehouseValue + "/" + ProductValue + "/" + CategoriesValue + "/" + SubCategoriesValue + "/" + DivisionValue + "/" + startDayValue + "/" + endDayValue + "/" + IsInterBranch + "/" + SalesTypeValue + "/" + PaymentModeValue ;


                var response = await client.GetStringAsync(Url);
                var output = JsonConvert.DeserializeObject<GetSalesmanWiseMonthlyAnalysisOutPut>(response);
                var DynamicReport = output.GetSalesmanWiseMonthlyAnalysisResult;
                // The fixed trims drop 13 leading and 3 trailing characters, so what is left must
                // be a bare JSON array for the parse below; any other response layout fails there
                // and lands in the catch.
                var monthlywisedata = GetDataList.Before(DynamicReport, "summaryData");
                monthlywisedata = monthlywisedata.Remove(0, 13);
                monthlywisedata = monthlywisedata.Remove(monthlywisedata.Length-3,3);

                // The summary part is trimmed the same way, but by 3 leading and 2 trailing
                // characters.
                var summaryData = GetDataList.After(DynamicReport, "summaryData");
                summaryData = summaryData.Remove(0, 3);
                summaryData = summaryData.Remove(summaryData.Length-2,2);


                // These empty instances are replaced at once by the parsed list and by
                // PopulateData's result.
                DynamicJsonCollection = new List<Dictionary<string, object>>();
                DynamicCollection = new ObservableCollection<DynamicModel>();
                DynamicJsonCollection = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(monthlywisedata);
                DynamicCollection = PopulateData();

                // Removing existing columns
                if (dataGridMonth.Columns.Count > 0)
                {
                    // Removing index 0 once per original column clears every column, so the same
                    // grid can be rebuilt on each run.
                    for (var i = dataGridMonth.Columns.Count; i > 0; i--)
                    {
                        dataGridMonth.Columns.RemoveAt(0);
                    }
                }
                dataGridMonth.ItemsSource = DynamicCollection;
                // Columns come only from the first row's keys, and an empty result yields no
                // columns.
                foreach (KeyValuePair<string, object> column in DynamicJsonCollection.Count > 0 ? DynamicJsonCollection[0] : new Dictionary<string, object>())
                {
                    // The "SalesMan" key gets a text column and every other key gets a numeric
                    // column in "N" format. "Values[key]" binds to the DynamicModel.Values
                    // dictionary entry with that key.
                    if (column.Key.Equals("SalesMan"))
                    {
                        dataGridMonth.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridTextColumn
                        {
                            HeaderText = column.Key,
                            MappingName = "Values[" + column.Key + "]"
                        });
                    }
                    else
                    {
                        string col_header = column.Key;

                        // Only keys containing "-" have their header changed; the mapping name
                        // always keeps the full key.
                        if (column.Key.Contains("-"))
                        {
                            col_header = SetNewColumnHeader(column.Key);

                        }
                        dataGridMonth.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridNumericColumn
                        {
                            HeaderText = col_header,
                            MappingName = "Values[" + column.Key + "]",
                            Format = "N"

                        });
                    }
                }
                // The same steps repeat for the summary grid using the summary part of the
                // response.
                DynamicJsonCollection = new List<Dictionary<string, object>>();
                DynamicCollection = new ObservableCollection<DynamicModel>();
                DynamicJsonCollection = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(summaryData);
                DynamicCollection = PopulateData();

                // Removing existing columns
                if (dataGridMonthSummary.Columns.Count > 0)
                {
                    for (var i = dataGridMonthSummary.Columns.Count; i > 0; i--)
                    {
                        dataGridMonthSummary.Columns.RemoveAt(0);
                    }
                }
                dataGridMonthSummary.ItemsSource = DynamicCollection;
                foreach (KeyValuePair<string, object> column in DynamicJsonCollection.Count > 0 ? DynamicJsonCollection[0] : new Dictionary<string, object>())
                {
                    if (column.Key.Equals("SalesMan"))
                    {
                        dataGridMonthSummary.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridTextColumn
                        {
                            HeaderText = column.Key,
                            MappingName = "Values[" + column.Key + "]"
                        });
                    }
                    else
                    {
                        string col_header = column.Key;

                        if (column.Key.Contains("-"))
                        {
                            col_header = SetNewColumnHeader(column.Key);

                        }
                        dataGridMonthSummary.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridNumericColumn
                        {
                            HeaderText = col_header,
                            MappingName = "Values[" + column.Key + "]",
                            Format = "N"

                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure, the back layer is revealed and an alert is shown.
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            };
            IsBackLayerRevealed = true;
            UserDialogs.Instance.HideLoading();
        }
        /// <summary>
        /// Always offers days 1 to 31, whatever the month. The initial picks are the day numbers of
        /// the shared start and end dates, and a parse failure is swallowed, leaving the pickers
        /// unset.
        /// </summary>
        protected void FillDays()
        {
            try
            {

                int startDayValue = Convert.ToDateTime(GeneralUrls.StartDateValue).Day;
                int endDayValue = Convert.ToDateTime(GeneralUrls.EndDateValue).Day;

                List<string> days = new List<string> { };
                for (int i = 1; i <= 31; i++)
                {
                    days.Add(i.ToString());
                }

                fromDay.AutoCompleteSource = days;
                // An int is assigned while the source items are strings.
                fromDay.SelectedValue = startDayValue;
                toDay.AutoCompleteSource = days;
                toDay.SelectedValue = endDayValue;
            }
            catch (Exception ex)
            {
            }

        }
        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            // Opens or closes the side drawer.
            navigationDrawer.ToggleDrawer();
        }

        private void Filter_Clicked(object sender, EventArgs e)
        {
            // Hides the back layer, the opposite of what getReport sets when it finishes.
            IsBackLayerRevealed = false;
        }
        private void Logout_Clicked(object sender, EventArgs e)
        {
            // Logging out replaces the whole main page with a new MainPage.
            Application.Current.MainPage = new MainPage();

        }

        private void Summary_Clicked(object sender, EventArgs e)
        {
            getReport();
        }

        /// <summary>
        /// Headers longer than 8 characters lose their last character; for example, "abcd-efgh" (9
        /// characters) becomes "abcd-efg", while "ab-cd" stays unchanged.
        /// </summary>
        protected string SetNewColumnHeader(string columnHeader)
        {
            try
            {
                string finalHeader;
                if (columnHeader.Length > 8)
                {
                    finalHeader = columnHeader.Remove(columnHeader.Length - 1, 1);
                }
                else { finalHeader = columnHeader; }
                return finalHeader;
            }
            catch (Exception ex)
            {
                // The exception is rethrown to getReport's catch.
                throw ex;
            }
        }
        private ObservableCollection<DynamicModel> PopulateData()
        {
            ObservableCollection<DynamicModel> collection = new ObservableCollection<DynamicModel>();
            foreach (Dictionary<string, object> data in DynamicJsonCollection)
            {
                // Each row takes the parsed dictionary itself as Values, so the grid binds to the
                // same objects the JSON produced.
                DynamicModel row = new DynamicModel() { Values = data };
                collection.Add(row);
            }
            return collection;
        }
    }
}
