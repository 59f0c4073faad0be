/*
 * Code-behind for a backdrop page that fetches a monthly item-wise margin report and shows it in
 * two grids whose columns are built at run time from the returned data. Filter values held in
 * static GeneralUrls fields are joined into one request path, and the response's result string is
 * split into a detailed part and a summary part. Each part is parsed into rows of key/value
 * dictionaries. The shared DynamicJsonCollection property is filled first and then wrapped by
 * PopulateData, once per grid. A view-model event and the Summary button both start the load.
 */
using System;
using System.Collections.Generic;
using Syncfusion.XForms.Backdrop;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ralveTro.Utils;
using Acr.UserDialogs;
using System.Net.Http;
using ralveTro.ViewModal.ReportFilterViewModals;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using ralveTro.Modal;
using ralveTro.ViewModal;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonthlyItemWiseMarginAnalysis : SfBackdropPage
    {
        AgeingViewModal vm;
        public MonthlyItemWiseMarginAnalysis()
        {
            // HideBackDrop is set to false before the page is bound, so bindings see that value
            // from the start.
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            this.BindingContext = vm;
            // The handler is attached before InitializeComponent, so any raise of this view-model
            // event reloads the report through getReport.
            this.vm.DisplayInvalidLoginPrompt += () =>
            {
                getReport();
            };

            InitializeComponent();

            // Any exception from the greeting text is swallowed, so the page still opens with the
            // label unchanged.
            try
            {
                greetingLbl.Text = GreetingsViewModal.setLabel();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Loads both grids in one pass. The loading dialog is hidden, and IsBackLayerRevealed is
        /// set to true, on both the success path and the catch path. Any failure shows one generic
        /// alert.
        /// </summary>
        private async void getReport()
        {
            UserDialogs.Instance.ShowLoading("Please wait...");
            try
            {
                int comp = GeneralUrls.CompanyValue;
                int cust = GeneralUrls.CustomerValue;
                int sal = GeneralUrls.SalesmanValue;
                string startDate = GeneralUrls.StartDateValue;
                string endDate = GeneralUrls.EndDateValue;
                // FillDays runs before the request, so the day pickers match the dates even if the
                // request later fails.
                FillDays();
                int brnc = GeneralUrls.BranchValue;
                int wh = GeneralUrls.WarehouseValue;
                int prd = GeneralUrls.ProductValue;
                int cat = GeneralUrls.CategoriesValue;
                int subcat = GeneralUrls.SubCategoriesValue;
                int div = GeneralUrls.DivisionValue;
                // pricelist and doctype are fixed values. Only the other segments follow the
                // current filter state.
                int pricelist = 1;
                int doctype = 17;
                int intpBranch = GeneralUrls.IsInterBranch;
                int salesType = GeneralUrls.SalesTypeValue;
                int paymentMode = GeneralUrls.PaymentModeValue;

                // Segment order matters: the path has sixteen values, starting with company and
                // ending with payment mode, each after a slash, and the dates go in as raw
                // strings.
                var response = await client.GetStringAsync(GeneralUrls.get_item_wise_monthly_report_url + comp.ToString()
                            + "/" + cust.ToString()
                            + "/" + sal.ToString()
                            + "/" + startDate
                            + "/" + endDate
                            + "/" + brnc.ToString()
                            + "/" + wh.ToString()
                            + "/" + prd.ToString()
                            + "/" + cat.ToString()
                            + "/" + subcat.ToString()
                            + "/" + div.ToString()
                            + "/" + pricelist.ToString()
                            + "/" + doctype.ToString()
                            + "/" + intpBranch.ToString()
                            + "/" + salesType.ToString()
                            + "/" + paymentMode.ToString());
                var result = JsonConvert.DeserializeObject<GetItemWiseMonthlyAnalysisOutPut>(response);

                var res = result.GetItemWiseMonthlyAnalysisResult;
                // The text that GetDataList.Before returns for the "summaryData" marker loses its
                // first 13 and last 3 characters. What remains must be a JSON array of objects, or
                // the later DeserializeObject call throws into the catch.
                var detailedData = GetDataList.Before(res, "summaryData").Remove(0,13);
                var detailedJson = detailedData.Remove(detailedData.Length - 3, 3);

                // Likewise, the text after the marker loses 3 leading and 2 trailing characters to
                // leave the summary array.
                var summaryData = GetDataList.After(res, "summaryData").Remove(0,3);
                var summaryJson = summaryData.Remove(summaryData.Length - 2, 2);

                DynamicJsonCollection = new List<Dictionary<string, object>>();
                DynamicCollection = new ObservableCollection<DynamicModel>();

                // PopulateData reads this property, so it must be assigned before the call on the
                // next line.
                DynamicJsonCollection = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(detailedJson);
                DynamicCollection = PopulateData();

                // Old columns are cleared before new ones are added, so running the load again
                // does not duplicate columns.
                if (this.dataGridMonth.Columns.Count > 0)
                {
                    int count = this.dataGridMonth.Columns.Count;
                    for (int i = 0; i < count; i++)
                        this.dataGridMonth.Columns.RemoveAt(0);
                }
                this.dataGridMonth.ItemsSource = DynamicCollection;

                // Only the keys of the first row define the columns, in that row's key order. An
                // empty array yields no columns.
                foreach (var dicElement in DynamicJsonCollection.Count > 0 ? DynamicJsonCollection[0] : new Dictionary<string, object>())
                {
                    // The "Product" key gets a text column. Every other key gets a numeric column
                    // with "N" formatting. MappingName "Values[key]" binds each cell to that key
                    // in the row's Values dictionary.
                    if (dicElement.Key.Equals("Product"))
                    {
                        dataGridMonth.Columns.Add(new GridTextColumn()
                        {
                            HeaderText = dicElement.Key,
                            MappingName = "Values[" + dicElement.Key + "]"
                        });
                    }
                    else
                    {
                        string colHeader = dicElement.Key;
                        // Only keys containing "-" get a shortened header. The mapping still uses
                        // the full key, so the binding is unaffected.
                        if (colHeader.Contains("-"))
                        {
                            colHeader = SetNewColumnHeader(dicElement.Key);
                        }
                        dataGridMonth.Columns.Add(new GridNumericColumn()
                        {
                            HeaderText = colHeader,
                            MappingName = "Values[" + dicElement.Key + "]",
                            Format = "N",
                        });
                    }
                }

                // The same two properties are reused for the summary grid. After this point they
                // hold summary data, not detailed data.
                DynamicJsonCollection = new List<Dictionary<string, object>>();
                DynamicCollection = new ObservableCollection<DynamicModel>();

                DynamicJsonCollection = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(summaryJson);
                DynamicCollection = PopulateData();

                if (this.dataGridMonthSummary.Columns.Count > 0)
                {
                    int count = this.dataGridMonthSummary.Columns.Count;
                    for (int i = 0; i < count; i++)
                        this.dataGridMonthSummary.Columns.RemoveAt(0);
                }
                this.dataGridMonthSummary.ItemsSource = DynamicCollection;

                foreach (var dicElement in DynamicJsonCollection.Count > 0 ? DynamicJsonCollection[0] : new Dictionary<string, object>())
                {
                    if (dicElement.Key.Equals("Product"))
                    {
                        dataGridMonthSummary.Columns.Add(new GridTextColumn()
                        {
                            HeaderText = dicElement.Key,
                            MappingName = "Values[" + dicElement.Key + "]"
                        });
                    }
                    else
                    {
                        string colHeader = dicElement.Key;
                        if (colHeader.Contains("-"))
                        {
                            colHeader = SetNewColumnHeader(dicElement.Key);
                        }
                        dataGridMonthSummary.Columns.Add(new GridNumericColumn()
                        {
                            HeaderText = colHeader,
                            MappingName = "Values[" + dicElement.Key + "]",
                            Format = "N",
                        });
                    }
                }

                this.IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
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
        /// <summary>
        /// Setting IsBackLayerRevealed to false reverses the state set after each load.
        /// </summary>
        private void Filter_Clicked(object sender, EventArgs e)
        {
            this.IsBackLayerRevealed = false;
        }
        /// <summary>
        /// Replacing MainPage discards this page and its view model.
        /// </summary>
        private void Logout_Clicked(object sender, EventArgs e)
        {
            App.Current.MainPage = new MainPage();
        }
        /// <summary>
        /// The grid takes its items from whatever collection this property holds when ItemsSource
        /// is assigned. Later reassignment does not rebind the grid.
        /// </summary>
        public ObservableCollection<DynamicModel> DynamicCollection { get; set; }

        //List of Dictionary objects for collecting auto generated columns and its values
        public List<Dictionary<string, object>> DynamicJsonCollection { get; set; }

        HttpClient client = new HttpClient();
        /// <summary>
        /// Wraps each parsed dictionary, without copying it, as the Values of a new DynamicModel,
        /// keeping the JSON row order.
        /// </summary>
        private ObservableCollection<DynamicModel> PopulateData()
        {
            var items = new ObservableCollection<DynamicModel>();
            foreach (var value in DynamicJsonCollection)
            {
                var item = new DynamicModel
                {
                    Values = value
                };
                items.Add(item);
            }

            return items;
        }
        private void Summary_Clicked(object sender, EventArgs e)
        {
            getReport();
        }
        /// <summary>
        /// Both dates are parsed before any picker is set. If either parse fails, the exception is
        /// swallowed and neither picker changes.
        /// </summary>
        protected void FillDays()
        {
            try
            {
                int fromDayValue = Convert.ToDateTime(GeneralUrls.StartDateValue).Day;
                int toDayValue = Convert.ToDateTime(GeneralUrls.EndDateValue).Day;

                List<string> dayCollection = new List<string>();
                // The list is always 1 to 31, whatever the month. For a start date on the 5th and
                // an end date on the 20th, the pickers select 5 and 20.
                for (int i = 1; i <= 31; i++)
                {
                    dayCollection.Add(i.ToString());
                }

                fromDay.AutoCompleteSource = dayCollection;
                fromDay.SelectedValue = fromDayValue;

                toDay.AutoCompleteSource = dayCollection;
                toDay.SelectedValue = toDayValue;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Drops the last character of headers longer than 8 characters. For example, the
        /// 9-character "abcd-efgh" becomes "abcd-efg", while an 8-character header is returned as
        /// is.
        /// </summary>
        protected string SetNewColumnHeader(string columnHeader)
        {
            try
            {
                string header;
                if (columnHeader.Length > 8)
                {
                    header = columnHeader.Remove(columnHeader.Length - 1, 1);
                }
                else
                {
                    header = columnHeader;
                }
                return header;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
    }
}
