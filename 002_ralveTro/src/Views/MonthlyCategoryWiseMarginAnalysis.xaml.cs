/*
 * Loads a category-wise monthly margin report into two Syncfusion data grids, one for detail rows
 * and one for a summary. When the view model raises DisplayInvalidLoginPrompt, FillDays sets the
 * day pickers from the shared start and end dates, and then getReport runs. getReport builds a
 * request URL from the filter values in GeneralUrls and the chosen days, then splits the returned
 * string at "summaryData" into two JSON arrays. It rebuilds each grid's columns from the keys of
 * that array's first row. DynamicJsonCollection and DynamicCollection are shared with
 * PopulateData, which reads whatever list was assigned last.
 */
using Acr.UserDialogs;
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

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonthlyCategoryWiseMarginAnalysis
    {
        /// <summary>
        /// View model used as the binding context; its event is what starts each report load.
        /// </summary>
        AgeingViewModal vm;
        public ObservableCollection<DynamicModel> DynamicCollection { get; set; }
        public List<Dictionary<string, object>> DynamicJsonCollection { get; set; }
        /// <summary>
        /// One HttpClient instance, reused for every report request this page makes.
        /// </summary>
        HttpClient client = new HttpClient();

        public MonthlyCategoryWiseMarginAnalysis()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            BindingContext = vm;
            // FillDays runs first so that the day pickers hold the filter's start and end days
            // before getReport reads them.
            vm.DisplayInvalidLoginPrompt += () =>
            {
                FillDays();
                getReport();
            };
            InitializeComponent();
            // If building the greeting label fails, the error is ignored and the page still loads.
            try
            {
                greetingLbl.Text = GreetingsViewModal.setLabel();

            }
            catch (Exception)
            {
                
            }
        }

        async void getReport()
        {
            // The loading dialog is hidden at the end of getReport, whether the request succeeds
            // or fails.
            UserDialogs.Instance.ShowLoading("Please wait...");
            try
            {
                int CompanyID = GeneralUrls.CompanyValue;
                int CustomerID = GeneralUrls.CustomerValue;
                int SalesmanID = GeneralUrls.SalesmanValue;
                string StartDate = GeneralUrls.StartDateValue;
                string EndDate = GeneralUrls.EndDateValue;
                int BranchID = GeneralUrls.BranchValue;
                int WarehouseID = GeneralUrls.WarehouseValue;
                int ProductID = GeneralUrls.ProductValue;
                int CategoryID = GeneralUrls.CategoriesValue;
                int SubCategoryID = GeneralUrls.SubCategoriesValue;
                int DivisionID = GeneralUrls.DivisionValue;
                // Convert.ToInt32 turns a null selection into 0, so an empty picker sends 0 as the
                // day.
                int FromDay = Convert.ToInt32(fromDay.SelectedItem);
                int ToDay = Convert.ToInt32(toDay.SelectedItem);
                int IsInterBranch = GeneralUrls.IsInterBranch;
                int SalesTypeID = GeneralUrls.SalesTypeValue;
                int PaymentModeID = GeneralUrls.PaymentModeValue;
                // The URL segments must stay in this order; the dates are inserted as the raw
                // strings held in GeneralUrls.
                var responce = await client.GetStringAsync(GeneralUrls.get_category_wise_monthly_report_url + CompanyID + "/" + CustomerID + "/" + SalesmanID + "/" + StartDate + "/" + EndDate + "/" + BranchID + "/" + WarehouseID + "/" + ProductID + "/" + CategoryID + "/" + SubCategoryID + "/" + DivisionID + "/" + FromDay + "/" + ToDay + "/" + IsInterBranch + "/" + SalesTypeID + "/" + PaymentModeID);
                var output = JsonConvert.DeserializeObject<GetCategoryWiseMonthlyAnalysisOutPut>(responce);

                string responseCollections = output.GetCategoryWiseMonthlyAnalysisResult;
                // Fixed character counts are cut from each side of the "summaryData" split so that
                // what remains parses as a JSON array. If the response is shaped differently,
                // Remove throws on short text or deserialization fails, and both cases land in the
                // catch below.
                string before = GetDataList.Before(responseCollections, "summaryData");
                string formattedSales = before.Remove(0, 13);
                string formattedDataReturned = formattedSales.Remove(formattedSales.Length - 3, 3);
                string after = GetDataList.After(responseCollections, "summaryData");
                string formattedSummary = after.Remove(0, 3);
                string summaryDatastr = formattedSummary.Remove(formattedSummary.Length - 2, 2);

                // These fresh instances are replaced at once by the deserialized list and by
                // PopulateData's result.
                DynamicJsonCollection = new List<Dictionary<string, object>>();
                DynamicCollection = new ObservableCollection<DynamicModel>();

                // PopulateData reads this field, so it must be assigned before that call.
                DynamicJsonCollection = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(formattedDataReturned);
                DynamicCollection = PopulateData();

                // Removing index 0 once per original column empties the grid. The count is
                // captured first because the collection shrinks as columns are removed.
                if (dataGridMonth.Columns.Count > 0)
                {
                    int columnCount = dataGridMonth.Columns.Count;
                    for (int i = 0; i < columnCount; i++)
                    {
                        dataGridMonth.Columns.RemoveAt(0);
                    }
                }

                dataGridMonth.ItemsSource = DynamicCollection;

                // Columns come only from the keys of the first row. Keys that appear only in later
                // rows get no column, and an empty array leaves the grid with none.
                foreach (KeyValuePair<string, object> entry in DynamicJsonCollection.Count > 0 ? DynamicJsonCollection[0] : new Dictionary<string, object>())
                {
                    // The "Category" key becomes a text column and every other key a numeric
                    // column with "N" formatting. MappingName indexes the Values dictionary on
                    // each DynamicModel.
                    if (entry.Key.Equals("Category"))
                    {
                        dataGridMonth.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridTextColumn()
                        {
                            HeaderText = entry.Key,
                            MappingName = "Values[" + entry.Key + "]",
                        });
                    }
                    else
                    {
                        string columnHeader = entry.Key;

                        // Only hyphenated keys get a rewritten header; the mapping still uses the
                        // original key.
                        if (columnHeader.Contains("-"))
                        {
                            columnHeader = SetNewColumnHeader(entry.Key);
                        }

                        dataGridMonth.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridNumericColumn()
                        {
                            HeaderText = columnHeader,
                            MappingName = "Values[" + entry.Key + "]",
                            Format = "N"
                        });
                    }
                }

                // The same steps are repeated for the summary grid, reusing the shared fields, so
                // afterwards they hold the summary rows.
                DynamicJsonCollection = new List<Dictionary<string, object>>();
                DynamicCollection = new ObservableCollection<DynamicModel>();

                DynamicJsonCollection = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(summaryDatastr);
                DynamicCollection = PopulateData();

                if (dataGridMonthSummary.Columns.Count > 0)
                {
                    int columnCount = dataGridMonthSummary.Columns.Count;
                    for (int i = 0; i < columnCount; i++)
                    {
                        dataGridMonthSummary.Columns.RemoveAt(0);
                    }
                }

                dataGridMonthSummary.ItemsSource = DynamicCollection;

                foreach (KeyValuePair<string, object> entry in DynamicJsonCollection.Count > 0 ? DynamicJsonCollection[0] : new Dictionary<string, object>())
                {
                    if (entry.Key.Equals("Category"))
                    {
                        dataGridMonthSummary.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridTextColumn()
                        {
                            HeaderText = entry.Key,
                            MappingName = "Values[" + entry.Key + "]",
                        });
                    }
                    else
                    {
                        string columnHeader = entry.Key;

                        if (columnHeader.Contains("-"))
                        {
                            columnHeader = SetNewColumnHeader(entry.Key);
                        }

                        dataGridMonthSummary.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridNumericColumn()
                        {
                            HeaderText = columnHeader,
                            MappingName = "Values[" + entry.Key + "]",
                            Format = "N"
                        });
                    }
                }
            }
            catch(Exception)
            {
                // On any failure the back layer is revealed, the dialog is hidden and an alert is
                // shown. Execution then continues to the lines after the catch.
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");

            }
            // Reached both after success and after the catch has run.
            IsBackLayerRevealed = true;
            UserDialogs.Instance.HideLoading();
        }

        protected void FillDays()
        {
            try
            {
                // Both dates are parsed by Convert.ToDateTime. A date that cannot be parsed throws
                // and is swallowed below, leaving the pickers unfilled.
                int startDay =  Convert.ToDateTime(GeneralUrls.StartDateValue).Day;
                int toDateday = Convert.ToDateTime(GeneralUrls.EndDateValue).Day;

                var dayList = new List<string>();

                // The list always holds days 1 to 31, whatever the month.
                for (int i = 1; i <= 31; i++)
                {
                    dayList.Add(i.ToString());

                }

                fromDay.AutoCompleteSource = dayList;
                fromDay.SelectedValue = startDay;

                toDay.AutoCompleteSource = dayList;

                toDay.SelectedValue = toDateday;

            }
            catch (Exception)
            {
                
            }
        }


        #region SfNavigationDrawer Methods

        // Invoked when the hamburger button is clicked
        void hamburgerButton_Clicked(System.Object sender, System.EventArgs e)
        {
            // Opens or closes the side drawer.
            navigationDrawer.ToggleDrawer();
        }

        private void Filter_Clicked(object sender, EventArgs e)
        {
            // Hides the back layer; getReport sets it back to true when it finishes.
            IsBackLayerRevealed = false;
        }
        private void Logout_Clicked(object sender, EventArgs e)
        {
            // Replaces the whole main page with a new MainPage, which drops this report page.
            Application.Current.MainPage = new MainPage();
        }

        /// <summary>
        /// Wraps each dictionary from DynamicJsonCollection in a DynamicModel, in order, and
        /// returns a new collection. The result is empty if the list is empty.
        /// </summary>
        private ObservableCollection<DynamicModel> PopulateData()
        {
            // This local shadows the DynamicCollection property; the caller assigns the result to
            // the property.
            var DynamicCollection = new ObservableCollection<DynamicModel>();

            foreach (var data in DynamicJsonCollection)
            {
                var record = new DynamicModel()
                {
                    Values = data
                };

                DynamicCollection.Add(record);
            }

            return DynamicCollection;
        }

        private void Summary_Clicked(object sender, EventArgs e)
        {
            // Reloads both grids using the current filter values and day selections.
            getReport();
        }

        protected string SetNewColumnHeader(string columnHeader)
        {
            try
            {
                string newColumnHeader;

                // Headers longer than 8 characters lose their last character. For example,
                // "ABC-DEFGH" (9 characters) becomes "ABC-DEFG", while "AB-CD" (5 characters) is
                // returned unchanged.
                if (columnHeader.Length > 8)
                {
                    newColumnHeader = columnHeader.Remove((columnHeader.Length - 1), 1);
                }
                else
                {
                    newColumnHeader = columnHeader;
                }

                return newColumnHeader;
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        #endregion
    }
}
