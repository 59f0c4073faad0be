/*
 * Builds a monthly branch-wise report page that fills two Syncfusion data grids at runtime from a
 * JSON reply. When the view model raises DisplayInvalidLoginPrompt, FillDays sets up the day
 * pickers and getReport runs. getReport reads filter values from static GeneralUrls fields and
 * from the pickers, and sends them as URL path segments. It cuts the reply text into a detail
 * array and a summary array and deserializes each into a list of dictionaries. Grid columns are
 * then rebuilt from the first row's keys. DynamicJsonCollection and DynamicCollection are shared
 * by both grids and overwritten in turn, so PopulateData must run right after each deserialize.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using ralveTro.Modal;
using ralveTro.Utils;
using ralveTro.ViewModal;
using ralveTro.ViewModal.ReportFilterViewModals;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonthlyBranchWiseMarginAnalysis : Syncfusion.XForms.Backdrop.SfBackdropPage
    {
        AgeingViewModal vm;
        public ObservableCollection<DynamicModel> DynamicCollection { get; set; }
        public List<Dictionary<string, object>> DynamicJsonCollection { get; set; }
        /// <summary>
        /// A single client is kept for the page and reused by every getReport call.
        /// </summary>
        HttpClient client = new HttpClient();

        public MonthlyBranchWiseMarginAnalysis()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            BindingContext = vm;
            // FillDays runs first so the pickers have their source and default days before
            // getReport reads them.
            vm.DisplayInvalidLoginPrompt += () =>
            {
                FillDays();
                getReport();
            };
            InitializeComponent();
            // If the greeting fails, the error is ignored and the label keeps its value from the
            // XAML.
            try
            {
                greetingLbl.Text = GreetingsViewModal.setLabel();
            }
            catch (Exception)
            {
            }
        }

        private async void getReport()
        {
            // The loading overlay is hidden on both the success path and the catch path.
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Please wait...");
            try
            {
               
                int CompanyId = GeneralUrls.CompanyValue;
                int CustomerId = GeneralUrls.CustomerValue;
                int SalesPersonID = GeneralUrls.SalesmanValue;
                string fromDate = GeneralUrls.StartDateValue;
                string toDate = GeneralUrls.EndDateValue;
                int BranchId = GeneralUrls.BranchValue; int WarehouseId = GeneralUrls.WarehouseValue; int ProductId = GeneralUrls.ProductValue;
                int CategoryID = GeneralUrls.CategoriesValue; int SubCategoryID = GeneralUrls.SubCategoriesValue; int DivisionID = GeneralUrls.DivisionValue;
                // Convert.ToInt32 returns 0 for a null selection. A non-numeric selection throws
                // and goes to the catch block.
                int FromDay = Convert.ToInt32(fromDay.SelectedItem); int ToDay = Convert.ToInt32(toDay.SelectedItem);
                int IsInterBranch = GeneralUrls.IsInterBranch; int SalesType = GeneralUrls.SalesTypeValue; int PaymentMode = GeneralUrls.PaymentModeValue;

                // The URL is the base address followed by sixteen values joined with "/". The date
                // strings are inserted as they are, without encoding.
                string content = await client.GetStringAsync(GeneralUrls.get_branch_wise_monthly_report_url +
                        CompanyId.ToString() + "/" + CustomerId.ToString() + "/" + SalesPersonID.ToString() + "/" + fromDate + "/" + toDate + "/" +
                    BranchId.ToString() + "/" + WarehouseId.ToString() + "/" + ProductId.ToString() + "/" + CategoryID.ToString() + "/" + SubCategoryID.ToString() + "/" +
                    DivisionID.ToString() + "/" + FromDay.ToString() + "/" + ToDay.ToString() + "/" + IsInterBranch.ToString() + "/" + SalesType.ToString() + "/" + PaymentMode.ToString());
                var output = JsonConvert.DeserializeObject<GetBranchWiseMonthlyAnalysisOutPut>(content);
                var arrContent = output.GetBranchWiseMonthlyAnalysisResult;

                // The reply is handled as text, not parsed as a whole object. The part before
                // "summaryData" loses its first 13 and last 3 characters, and what remains must be
                // a JSON array. If the part is shorter than 13 characters, Remove throws and the
                // catch block shows the alert.
                string detailsPart = GetDataList.Before(arrContent, "summaryData");
                string cutString = detailsPart.Remove(0, 13);
                string detailsArr = cutString.Remove(cutString.Length - 3, 3);

                // The part after the marker loses its first 3 and last 2 characters to leave the
                // summary array. Any change in the reply's layout breaks these fixed offsets.
                string summaryPart = GetDataList.After(arrContent, "summaryData");
                string Temparr = summaryPart.Remove(0, 3);
                string SummaryArr = Temparr.Remove(Temparr.Length - 2, 2);

                DynamicJsonCollection = new List<Dictionary<string, object>>();
                DynamicCollection = new ObservableCollection<DynamicModel>();

                DynamicJsonCollection = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(detailsArr);
                // PopulateData reads DynamicJsonCollection, so the deserialize on the line above
                // must come first.
                DynamicCollection = PopulateData();

                // The column count is stored in i before the loop, so the loop removes index 0
                // exactly that many times. For example, 5 existing columns means 5 removals.
                if (dataGridMonth.Columns.Count > 0)
                    for (int i = dataGridMonth.Columns.Count, j = 0; j < i; j++)
                        dataGridMonth.Columns.RemoveAt(0);

                dataGridMonth.ItemsSource = DynamicCollection;

                // Columns come only from the first row's keys, in that row's order. An empty array
                // leaves the grid with no columns.
                foreach (var item in DynamicJsonCollection.Count > 0 ? DynamicJsonCollection[0] : new Dictionary<string, object>())
                {
                    // Only the exact key "Branch" gets a text column. Every other key gets a
                    // numeric column shown with "N" formatting.
                    if (item.Key.Equals("Branch"))
                    {
                        dataGridMonth.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridTextColumn() { HeaderText = item.Key, MappingName = "Values[" + item.Key + "]" });
                    }
                    else
                    {
                        string header = item.Key;
                        // Only the header text is shortened. MappingName keeps the original key,
                        // so binding into the dictionary still matches.
                        if (header.Contains("-"))
                        {
                            header = SetNewColumnHeader(item.Key);
                        }

                        dataGridMonth.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridNumericColumn() { HeaderText = header, MappingName = "Values[" + item.Key + "]", Format = "N" });
                    }
                }



                // This second pass repeats the steps above for the summary grid. Afterwards the
                // shared properties hold the summary data.
                DynamicJsonCollection = new List<Dictionary<string, object>>();
                DynamicCollection = new ObservableCollection<DynamicModel>();

                DynamicJsonCollection = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(SummaryArr);
                DynamicCollection = PopulateData();

                if (dataGridMonthSummary.Columns.Count > 0)
                    for (int i = dataGridMonthSummary.Columns.Count, j = 0; j < i; j++)
                        dataGridMonthSummary.Columns.RemoveAt(0);

                dataGridMonthSummary.ItemsSource = DynamicCollection;

                foreach (var item in DynamicJsonCollection.Count > 0 ? DynamicJsonCollection[0] : new Dictionary<string, object>())
                {
                    if (item.Key.Equals("Branch"))
                    {
                        dataGridMonthSummary.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridTextColumn() { HeaderText = item.Key, MappingName = "Values[" + item.Key + "]" });
                    }
                    else
                    {
                        string header = item.Key;
                        if (header.Contains("-"))
                        {
                            header = SetNewColumnHeader(item.Key);
                        }
                        dataGridMonthSummary.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridNumericColumn() { HeaderText = header, MappingName = "Values[" + item.Key + "]", Format = "N" });
                    }
                }

                // Filter_Clicked sets this to false, and both exit paths here set it back to true.
                IsBackLayerRevealed = true;
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
            catch (Exception)
            {
                IsBackLayerRevealed = true;
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                // Any failure, whether from the network, string cutting, JSON parsing or grid
                // setup, ends in this one generic alert.
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
        }

        /// <summary>
        /// Both pickers always list "1" to "31" whatever the month. They preselect the day-of-month
        /// of the start and end dates; for example, a start date on the 5th selects 5. If a date
        /// fails to parse, the pickers are left unchanged and no error is shown.
        /// </summary>
        protected void FillDays()
        {
            try
            {
                int StartDate = Convert.ToDateTime(GeneralUrls.StartDateValue).Day;
                int EndDate = Convert.ToDateTime(GeneralUrls.EndDateValue).Day;
                List<string> dayList = new List<string>();

                for (int i = 1; i <= 31; i++)
                {
                    dayList.Add(i.ToString());
                }
                fromDay.AutoCompleteSource = dayList;
                fromDay.SelectedValue = StartDate;
                toDay.AutoCompleteSource = dayList;
                toDay.SelectedValue = EndDate;
            }
            catch (Exception)
            {
            }
        }

        void hamburgerButton_Clicked(System.Object sender, System.EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }

        private void Filter_Clicked(object sender, EventArgs e)
        {
            // The filter button sets this to false; the next getReport call sets it back to true.
            IsBackLayerRevealed = false;
        }
        private void Logout_Clicked(object sender, EventArgs e)
        {
            // Logout replaces the whole main page with a new MainPage, so this page and its state
            // are dropped.
            Application.Current.MainPage = new MainPage();
        }

        /// <summary>
        /// Each dictionary becomes one row. The row's Values is that dictionary, which the columns
        /// index through "Values[key]".
        /// </summary>
        private ObservableCollection<DynamicModel> PopulateData()
        {
            ObservableCollection<DynamicModel> details = new ObservableCollection<DynamicModel>();
            foreach (var item in DynamicJsonCollection)
            {
                DynamicModel gridDetails = new DynamicModel
                {
                    Values = item
                };

                details.Add(gridDetails);
            }
            return details;
        }

        /// <summary>
        /// Reloads the whole report using the current GeneralUrls filters and picker selections.
        /// </summary>
        private void Summary_Clicked(object sender, EventArgs e)
        {
            getReport();
        }
        /// <summary>
        /// Keys longer than 8 characters lose their last character, and shorter keys are returned
        /// unchanged. For example, a 10-character key becomes 9 characters, while an 8-character
        /// key stays the same.
        /// </summary>
        protected string SetNewColumnHeader(string columnHeader)
        {
            try
            {
                string newColumnHeader;
                if (columnHeader.Length > 8)
                {
                    newColumnHeader = columnHeader.Remove(columnHeader.Length - 1, 1);
                }
                else
                {
                    newColumnHeader = columnHeader;
                }
                return newColumnHeader;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
