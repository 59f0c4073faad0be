/*
 * Fetches a sales summary report from a web service, using filter values held in GeneralUrls, and
 * shows it in a Syncfusion data grid whose columns are built from the keys of the first returned
 * row. Both the Show button and the view model's DisplayInvalidLoginPrompt event run getData. It
 * builds a slash-separated URL, deserializes the rows, wraps each row in a DynamicModel and
 * rebuilds the grid columns. The back layer is revealed after every load, whether it succeeds or
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using Acr.UserDialogs;
using ralveTro.Modal;
using ralveTro.Utils;
using ralveTro.ViewModal;
using ralveTro.ViewModal.ReportFilterViewModals;
using Newtonsoft.Json;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerWiseSalesSummary : Syncfusion.XForms.Backdrop.SfBackdropPage
    {
        AgeingViewModal vm;
        public List<Dictionary<string, Object>> DynamicJsonCollection { get; set; }
        public ObservableCollection<DynamicModel> DynamicCollection { get; set; }
        /// <summary>
        /// One client per page instance, reused for every load.
        /// </summary>
        HttpClient client = new HttpClient();
        public CustomerWiseSalesSummary()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            BindingContext = vm;
            // Subscribed before InitializeComponent, so the view model can trigger a reload
            // through getData.
            vm.DisplayInvalidLoginPrompt += () =>
            {
                getData();
            };
            InitializeComponent();
            // A failing greeting lookup is swallowed so the page still opens.
            try 
            {
                greetingLbl.Text = GreetingsViewModal.setLabel();
            }
            catch (Exception)
            { }
        }

        void hamburgerButton_Clicked(System.Object sender, System.EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }

        private void Filter_Clicked(object sender, EventArgs e)
        {
            IsBackLayerRevealed = false;
        }

        void Logout_Clicked(System.Object sender, System.EventArgs e)
        {
            // Replaces the root page, which discards this page and its navigation drawer.
            Application.Current.MainPage = new MainPage();
        }

        async void Show_Clicked(object sender, EventArgs e)
        {
            getData();
        }
        /// <summary>
        /// async void, so callers cannot await it and any exception must be caught inside.
        /// </summary>
        async void getData()
        {
            try
            {
                int CustomerValue = GeneralUrls.CustomerValue,
                    SalesmanValue = GeneralUrls.SalesmanValue,
                    CompanyValue = GeneralUrls.CompanyValue,
                    BranchValue = GeneralUrls.BranchValue,
                    PaymentModeValue = GeneralUrls.PaymentModeValue,
                    DivisionValue = GeneralUrls.DivisionValue;
                string StartDateValue = GeneralUrls.StartDateValue,
                    EndDateValue = GeneralUrls.EndDateValue;
                int IsInterBranch = GeneralUrls.IsInterBranch,
                    CategoriesValue = GeneralUrls.CategoriesValue,
                    SubCategoriesValue = GeneralUrls.SubCategoriesValue,
                    ProductValue = GeneralUrls.ProductValue;
                UserDialogs.Instance.ShowLoading("Loading Data...");

                // Segment order is salesman, customer, start date, end date, branch, company,
                // division, categories, subcategories, product, inter-branch; for example,
                // salesman 3 and customer 0 give base + "3/0/" followed by the dates.
                var content = await client.GetStringAsync(GeneralUrls.get_sales_summary_report_url + SalesmanValue.ToString() + "/" + CustomerValue.ToString()+"/" + StartDateValue + "/" + EndDateValue + "/" + BranchValue.ToString() + "/" + CompanyValue.ToString() + "/" + DivisionValue.ToString() + "/" + CategoriesValue + "/" + SubCategoriesValue + "/" + ProductValue + "/" + IsInterBranch);
                // The wrapper's GetSalesDetailsResult is a string that holds the row array as
                // JSON, so it is deserialized a second time below.
                var SalesJson = JsonConvert.DeserializeObject<GetSalesDetailsResultOutPut>(content).GetSalesDetailsResult;
                DynamicJsonCollection = new List<Dictionary<string, object>>();
                DynamicCollection = new ObservableCollection<DynamicModel>();
                // Each row becomes a dictionary keyed by column name.
                DynamicJsonCollection = JsonConvert.DeserializeObject<List<Dictionary<string, Object>>>(SalesJson);
                DynamicCollection = PopulateData();
                //remove column if any
                if (dataGrid.Columns.Count > 0)
                {
                    // Removes index 0 once per column; for example, with 3 columns it removes
                    // three times, leaving the grid empty.
                    for (int i = dataGrid.Columns.Count; i > 0; i--)
                    {
                        dataGrid.Columns.RemoveAt(0);
                    }
                }
                dataGrid.ItemsSource = DynamicCollection;
                // Columns follow the key order of the first row; an empty result throws here and
                // falls into the catch.
                foreach (var element in DynamicJsonCollection[0])
                {
                    // Only these three keys become text columns; every other key gets a numeric
                    // column with format "N". "Values[key]" binds through the DynamicModel's
                    // dictionary indexer.
                    if (element.Key.Equals("CustomerName") || element.Key.Equals("SalesMan") || element.Key.Equals("Branch"))
                        dataGrid.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridTextColumn()
                        {
                            HeaderText = element.Key,
                            MappingName = "Values[" + element.Key + "]"
                        });
                    else
                        dataGrid.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridNumericColumn()
                        {
                            HeaderText = element.Key,
                            MappingName = "Values[" + element.Key + "]",
                            Format = "N"
                        });
                }
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception e)
            {
                // On any failure, the spinner is hidden and the back layer revealed with no
                // message, and the grid keeps whatever state it had reached.
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
            }

        }
        /// <summary>
        /// Wraps each row dictionary in a DynamicModel, keeping row order.
        /// </summary>
        ObservableCollection<DynamicModel> PopulateData()
        {
            ObservableCollection<DynamicModel> collection = new ObservableCollection<DynamicModel>();

            foreach (var element in DynamicJsonCollection)
            {
                var data = new DynamicModel()
                {
                    Values = element
                };
                collection.Add(data);
            }

            return collection;
        }
    }
}
