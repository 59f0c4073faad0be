/*
 * Builds a month-by-customer margin report page with two data grids, one for detail rows and one
 * for summary rows. When the view model raises its prompt event, the page fills the day pickers
 * from the stored start and end dates and then fetches the report. The fetch builds a
 * slash-separated URL from the static filter values in GeneralUrls and the picker days. It splits
 * the single JSON result text into a detail array and a summary array. Each array's grid gets one
 * numeric column per key of its first row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using ralveTro.Modal;
using ralveTro.Utils;
using ralveTro.ViewModal;
using ralveTro.ViewModal.ReportFilterViewModals;
using Newtonsoft.Json;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonthlyCustomerWiseMarginAnalysis : Syncfusion.XForms.Backdrop.SfBackdropPage
    {
        /// <summary>
        /// View model created in the constructor, bound as the page's binding context, and the
        /// source of the event that triggers each report load.
        /// </summary>
        AgeingViewModal vm;
        /// <summary>
        /// Rebuilt on each load. It is first set to the detail rows and then replaced by the
        /// summary rows, so after a load it holds the summary rows.
        /// </summary>
        public ObservableCollection<DynamicModel> DynamicCollection { get; set; } 
        /// <summary>
        /// Raw rows parsed from the response; PopulateData reads this property, so it must be
        /// assigned before each PopulateData call.
        /// </summary>
        public List<Dictionary<string, object>> DynamicJsonCollection { get; set; }
        HttpClient client = new HttpClient();

        public MonthlyCustomerWiseMarginAnalysis()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            BindingContext = vm;
            // FillDays runs before getReport so the day pickers already hold the date's day
            // numbers when getReport reads them; getReport is async void and is not awaited.
            vm.DisplayInvalidLoginPrompt += () => { FillDays(); getReport(); };
            InitializeComponent();
            try
            {
                // A failure to build the greeting is ignored so the page still opens.
                greetingLbl.Text = GreetingsViewModal.setLabel();
            }
            catch (Exception Ex) { }
            
        }
        /// <summary>
        /// Fetches the report and rebuilds the columns of both grids; any exception from the
        /// request, parsing or grid setup shows one alert instead of a partial error.
        /// </summary>
        async void getReport()
        {
            UserDialogs.Instance.ShowLoading("Please wait...");
            DispatchEntry entryDetails = new DispatchEntry();
            DispatchEntrySummaryTable summaryDetails = new DispatchEntrySummaryTable();
            try
            {
                int Company = GeneralUrls.CompanyValue;
                int Customer = GeneralUrls.CustomerValue;
                int Salesman = GeneralUrls.SalesmanValue;
                string FromDate = GeneralUrls.StartDateValue;
                string ToDate = GeneralUrls.EndDateValue;
                int Branch = GeneralUrls.BranchValue;
                int Warehouse = GeneralUrls.WarehouseValue;
                int Product = GeneralUrls.ProductValue;
                int Category = GeneralUrls.CategoriesValue;
                int SubCategory = GeneralUrls.SubCategoriesValue;
                int Division = GeneralUrls.DivisionValue;
                // Convert.ToInt32 on a null SelectedItem yields 0, so an empty picker sends 0 as
                // the day.
                int FromDay = Convert.ToInt32(fromDay.SelectedItem);
                int ToDay = Convert.ToInt32(toDay.SelectedItem);
                int InterBranch = GeneralUrls.IsInterBranch;
                int SalesType = GeneralUrls.SalesTypeValue;
                int PaymentMode = GeneralUrls.PaymentModeValue;
                int custStatus = GeneralUrls.CustStatus;
                // Segment order must match the endpoint's path order: company, customer, salesman,
                // dates, branch, warehouse, product, category, subcategory, division, days,
                // inter-branch, sales type, payment mode, customer status.
                var response = await client.GetStringAsync(GeneralUrls.get_customer_wise_monthly_report_url + Company.ToString() + "/" + Customer.ToString() + "/" + Salesman.ToString() + "/" + FromDate + "/" + ToDate + "/" + Branch.ToString() + "/" +
                    Warehouse.ToString() + "/" + Product.ToString() + "/" + Category.ToString() + "/" + SubCategory.ToString() + "/" + Division.ToString() + "/" + FromDay.ToString() +  "/" + ToDay.ToString() + "/" +
                    InterBranch.ToString() + "/" + SalesType.ToString() + "/" + PaymentMode.ToString() + "/" + custStatus.ToString());
                var data = JsonConvert.DeserializeObject<GetCustomerWiseMonthlyAnalysisOutPut>(response);
                var jsondataLive = ((GetCustomerWiseMonthlyAnalysisOutPut)data).GetCustomerWiseMonthlyAnalysisResult;

                // The result is one string holding both arrays around the "summaryData" key;
                // fixed-count trims at each end leave plain JSON array texts, and any mismatch
                // makes the parse below throw into the catch.
                string detailsPart = ((GetDataList.Before(jsondataLive, "summaryData"))).Remove(0, 13);
                string dataDynamic = detailsPart.Remove(detailsPart.Length - 3, 3);
                string summaryPart = ((GetDataList.After(jsondataLive, "summaryData"))).Remove(0, 3);
                string dataSummary = summaryPart.Remove(summaryPart.Length - 2, 2);

                DynamicJsonCollection = new List<Dictionary<string, object>>();
                DynamicCollection = new ObservableCollection<DynamicModel>();

                DynamicJsonCollection = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(dataDynamic);
                DynamicCollection = PopulateData();

                // The count is captured once in i and index 0 is removed that many times, so every
                // existing column is cleared before new ones are added.
                if (dataGridMonth.Columns.Count > 0)
                {
                    for (int i = dataGridMonth.Columns.Count, j = 0;
                        j < i;
                        j++)
                    {
                        dataGridMonth.Columns.RemoveAt(0);
                    }
                }
                dataGridMonth.ItemsSource = DynamicCollection;

                // Columns come only from the first row's keys, so an empty array leaves the grid
                // with no columns.
                foreach (var item in DynamicJsonCollection.Count > 0 ? DynamicJsonCollection[0] : new Dictionary<string, object>())
                {
                    // These three keys are never shown as columns.
                    if (!(item.Key.Equals("SalesMan") || item.Key.Equals("BlockedStatus") || item.Key.Equals("BlockedReason")))
                    {
                        string colName = item.Key;

                        if (item.Key.Contains("-"))
                        {
                            //Changing Header ofr Coloumns Starts here
                            colName = SetNewColumnHeader(item.Key);
                            //Changing Header ofr Coloumns Ends here
                        }
                        // The mapping "Values[key]" binds through the DynamicModel.Values
                        // dictionary indexer; format "N" shows numbers with group separators.
                        dataGridMonth.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridNumericColumn()
                        {
                            HeaderText = colName,
                            MappingName = "Values[" + (item.Key) + "]",
                            Format = "N"
                        });
                    }
                }

                DynamicJsonCollection = new List<Dictionary<string, object>>();
                DynamicCollection = new ObservableCollection<DynamicModel>();

                // Same steps as the detail grid, now applied to the summary array and the summary
                // grid.
                DynamicJsonCollection = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(dataSummary);
                DynamicCollection = PopulateData();
                if (dataGridMonthSummary.Columns.Count > 0)
                {
                    for (int i = dataGridMonthSummary.Columns.Count, j = 0;
                        j < i;
                        j++)
                    {
                        dataGridMonthSummary.Columns.RemoveAt(0);
                    }
                }
                dataGridMonthSummary.ItemsSource = DynamicCollection;

                foreach (var item in DynamicJsonCollection.Count > 0 ? DynamicJsonCollection[0] : new Dictionary<string, object>())
                {
                    if (!(item.Key.Equals("SalesMan") || item.Key.Equals("BlockedStatus") || item.Key.Equals("BlockedReason")))
                    {
                        string colName = item.Key;

                        if (item.Key.Contains("-"))
                        {
                            //Changing Header ofr Coloumns Starts here
                            colName = SetNewColumnHeader(item.Key);
                            //Changing Header ofr Coloumns Ends here
                        }
                        dataGridMonthSummary.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridNumericColumn()
                        {
                            HeaderText = colName,
                            MappingName = "Values[" + (item.Key) + "]",
                            Format = "N"
                        });
                    }
                }             
                
            }
            catch (Exception Ex)
            {
                // The back layer is revealed and the loading dialog hidden before the alert so it
                // is not hidden behind the spinner.
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
            // Runs on both the success and the failure path.
            IsBackLayerRevealed = true;
            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Sets both pickers' choices to the numbers 1 through 31 and selects the day of month of
        /// each stored date; for example, a start date on the 5th selects 5. A date that cannot be
        /// parsed leaves the pickers unchanged.
        /// </summary>
        protected void FillDays()
        {
            try
            {
                var FromDay = Convert.ToDateTime(GeneralUrls.StartDateValue).Day;
                var ToDay = Convert.ToDateTime(GeneralUrls.EndDateValue).Day;
                List<string> days = new List<string>();
                for (int i = 1; i <= 31; i++)
                {
                    days.Add(i.ToString());
                }
                fromDay.AutoCompleteSource = days;
                fromDay.SelectedValue = FromDay;
                toDay.AutoCompleteSource = days;
                toDay.SelectedValue = ToDay;
            }
            catch (Exception Ex)
            {
                
            }
        }

        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            this.navigationDrawer.ToggleDrawer();
        }
        private void Filter_Clicked(object sender, EventArgs e)
        {
            // Conceals the back layer; getReport reveals it again when it finishes.
            IsBackLayerRevealed = false;
        }
        private void Logout_Clicked(object sender, EventArgs e)
        {
            // Replaces the whole navigation root, so this page and its state are discarded.
            Application.Current.MainPage = new MainPage();
        }

        /// <summary>
        /// Wraps each parsed row dictionary in a DynamicModel, keeping the row order; an empty list
        /// gives an empty collection.
        /// </summary>
        private ObservableCollection<DynamicModel> PopulateData()
        {
            var collection = new ObservableCollection<DynamicModel>();

            foreach (var row in DynamicJsonCollection)
            {
                var dynamicModel = new DynamicModel { Values = row };
                collection.Add(dynamicModel);
            }
            return collection;
        }
        private void Summary_Clicked(object sender, EventArgs e)
        {
            // Reruns the full fetch with the current filters and picker days.
            getReport();
        }

        /// <summary>
        /// Drops the last character of headers longer than eight characters; for example
        /// "ABCD-EFGH" (9 characters) becomes "ABCD-EFG", while "AB-CD" is returned unchanged.
        /// </summary>
        protected string SetNewColumnHeader(string columnHeader)
        {
            try
            {
                string returnHeader;
                if (columnHeader.Length > 8)
                {
                    returnHeader = columnHeader.Remove(columnHeader.Length - 1, 1);
                }
                else
                {
                    returnHeader = columnHeader;
                }
                return returnHeader;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
