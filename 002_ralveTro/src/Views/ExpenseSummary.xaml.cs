/*
 * Shows an expense summary report in a Syncfusion data grid on a backdrop page. The constructor
 * binds an AgeingViewModal and subscribes to its DisplayInvalidLoginPrompt event, so each time it
 * is raised getExpense runs. getExpense builds a request URL from the filter values in
 * GeneralUrls, downloads and unwraps the JSON, wraps each row dictionary in a DynamicModel via
 * PopulateData, and rebuilds the grid columns from the first row's keys. Filter_Clicked hides the
 * back layer, and both a finished and a failed load reveal it again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using ralveTro.Modal;
using ralveTro.Utils;
using ralveTro.ViewModal;
using ralveTro.ViewModal.ReportFilterViewModals;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Buttons;
using Newtonsoft.Json;
using Acr.UserDialogs;
using ralveTro.Utils;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseSummary : Syncfusion.XForms.Backdrop.SfBackdropPage
    {
        public ObservableCollection<DynamicModel> DynamicCollection { get; set; }
        public List<Dictionary<string, object>> DynamicJsonCollection { get; set; }
        HttpClient client = new HttpClient();
        AgeingViewModal vm;
        public ExpenseSummary()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            this.BindingContext = vm;
            vm.DisplayInvalidLoginPrompt += () =>
            {
                getExpense();
            };
            InitializeComponent();
            try
            {
                // Any failure while building the greeting is swallowed, so the page still opens.
                greetingLbl.Text = GreetingsViewModal.setLabel();
            }catch(Exception ex)
            {

            }
        }

        private async void getExpense()
        {
            
            try
            {
                UserDialogs.Instance.ShowLoading("Please wait...");

                int ExpenseValue = GeneralUrls.ExpensesValue;
                int CompanyValue = GeneralUrls.CompanyValue;
                string StartDate = GeneralUrls.StartDateValue;
                string EndDate = GeneralUrls.EndDateValue;
                int DivisionValue = GeneralUrls.DivisionValue;
                int BranchValue = GeneralUrls.BranchValue;

                // Segments follow a fixed order after the base URL: expense, company, start date,
                // end date, division, branch. For example, ExpenseValue 3 and CompanyValue 1 give
                // base + "3/1/" followed by the date strings exactly as stored.
                string geturl = GeneralUrls.get_expense_summary_report_url + ExpenseValue.ToString() + "/" + CompanyValue.ToString() + "/" + StartDate+"/"+ EndDate +"/"+ DivisionValue.ToString() + "/" + BranchValue.ToString();

                UserDialogs.Instance.ShowLoading("Please wait...");
                var json = await client.GetStringAsync(geturl);
                // The response is a JSON object whose GetExpenseSummaryResult property is itself a
                // JSON string, so it is deserialized a second time below.
                GetExpenseSummaryResultOutPut GetExpenseSummaryResultOutPutItem = JsonConvert.DeserializeObject<GetExpenseSummaryResultOutPut>(json);
                string SummaryJson = GetExpenseSummaryResultOutPutItem.GetExpenseSummaryResult;


                
                
                DynamicJsonCollection = new List<Dictionary<string, object>>();
                DynamicCollection = new ObservableCollection<DynamicModel>();
                DynamicJsonCollection = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(SummaryJson);
                // PopulateData reads DynamicJsonCollection, so it must run after the assignment
                // above.
                DynamicCollection = PopulateData();


              


                // Removes the column at index 0 once for each existing column, which empties the
                // grid so repeated loads do not stack duplicate columns.
                for (int i = dataGridExpenseSummary.Columns.Count; i > 0; i--)
                    dataGridExpenseSummary.Columns.RemoveAt(0);
                dataGridExpenseSummary.ItemsSource = DynamicCollection;


                

                // Columns come only from the first row's keys. An empty result list throws here
                // and is handled by the catch block.
                foreach (var keyValuePair in DynamicJsonCollection[0])
                {
                    if (keyValuePair.Key.Equals("Expense"))
                    {
                        // The "Values[key]" mapping binds each column to that key in the row's
                        // Values dictionary. Only the "Expense" key becomes a text column, and
                        // every other key becomes a numeric column with "N" formatting.
                        dataGridExpenseSummary.Columns.Add(new GridTextColumn() { HeaderText = keyValuePair.Key, MappingName = "Values[" + keyValuePair.Key + "]" });

                    }
                    else
                    {
                        dataGridExpenseSummary.Columns.Add(new GridNumericColumn() { HeaderText = keyValuePair.Key, MappingName = "Values[" + keyValuePair.Key + "]", Format="N" });
                    }
                    

                }

                this.IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                // Reveals the back layer and hides the loader on failure too, so the spinner does
                // not stay on screen.
                this.IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
        }
        /// <summary>
        /// Each parsed dictionary becomes the Values of one DynamicModel row, in the same order.
        /// </summary>
        private ObservableCollection<DynamicModel> PopulateData()
        {
            ObservableCollection<DynamicModel> DynamicCollection = new ObservableCollection<DynamicModel>();
            foreach (var element in DynamicJsonCollection)
            {
                DynamicModel row = new DynamicModel { Values = element };

                DynamicCollection.Add(row);
            }
            return DynamicCollection;
        }
        void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }

        void Filter_Clicked(object sender, EventArgs e)
        {
            this.IsBackLayerRevealed = false;
        }
        void Logout_Clicked(object sender, EventArgs e)
        {
            // Logging out replaces the application's root page with a new MainPage.
            Application.Current.MainPage = new MainPage();
        }
    }
}
