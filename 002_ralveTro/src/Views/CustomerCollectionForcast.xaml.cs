/*
 * Fetches a collection-forecast report and shows it in two Syncfusion data grids, one for the
 * forecast rows and one for the expected rows. The constructor creates the view model and
 * subscribes its DisplayInvalidLoginPrompt event to getData. It then builds the page and fills the
 * basis picker. getData builds a URL from the filter values stored on GeneralUrls, plus the
 * selected basis and the IsBadCase flag. It then splits the returned string around "summaryData"
 * into two JSON arrays and turns each array into DynamicModel rows. Columns are rebuilt from the
 * keys of each array's first row.
 */
using Syncfusion.XForms.Buttons;
using ralveTro.ViewModal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Newtonsoft.Json;
using ralveTro.Utils;
using ralveTro.ViewModal.ReportFilterViewModals;
using ralveTro.Modal;
using Syncfusion.SfAutoComplete.XForms;
using Syncfusion.XForms.Backdrop;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerCollectionForcast : SfBackdropPage
    {
        /// <summary>
        /// Options for the basedon control; setData replaces this list each time it runs.
        /// </summary>
        private List<PaymentTerms> paymentTerm;
        AgeingViewModal vm;

        public CustomerCollectionForcast()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            BindingContext = vm;
            // Raising this view-model event reloads the report, the same as pressing Show.
            vm.DisplayInvalidLoginPrompt += () =>
            {
                getData();
            };
            // Must run before greetingLbl or basedon are touched, since XAML-named elements are
            // null until the page is initialized.
            InitializeComponent();
            try
            {
                greetingLbl.Text = GreetingsViewModal.setLabel();
                setData();
            }
            catch(Exception e)
            {

            }
        }

        private void setData()
        {
            // Each option's Value is sent to the server as the basis segment of the report URL.
            paymentTerm = new List<PaymentTerms>();
            paymentTerm.Add(new PaymentTerms
            {
                Item = "Last Credit Days" ,
                Value = 1
            });
            paymentTerm.Add(new PaymentTerms
            {
                Item = "Average Credit Days",
                Value = 2
            });
            paymentTerm.Add(new PaymentTerms
            {
                Item = "Actual Credit Days",
                Value = 3
            });

            basedon.DataSource = paymentTerm;
            // Defaults to the option whose Value is 2, "Average Credit Days".
            basedon.SelectedValue = 2;
        }

        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            this.navigationDrawer.ToggleDrawer();
        }

        private void Filter_Clicked(Object sender, EventArgs e)
        {
            // Hides the backdrop's back layer.
            IsBackLayerRevealed = false;
        }

        private void Logout_Clicked(object sender, EventArgs e)
        {
            // Replaces the application's root page, so this page and its state are discarded.
            Xamarin.Forms.Application.Current.MainPage = new MainPage();
        }

        private async void Show_Clicked(object sender, EventArgs e)
        {
            getData();
        }

        /// <summary>
        /// One client per page instance, reused by every getData call.
        /// </summary>
        HttpClient client = new HttpClient();

        private async void getData()
        {
            try
            {
                Int32 customerId = GeneralUrls.CustomerValue;
                Int32 salesmanId = GeneralUrls.SalesmanValue;
                Int32 companyId = GeneralUrls.CompanyValue;
                Int32 productId = GeneralUrls.ProductValue;
                Int32 branchId = GeneralUrls.BranchValue;
                Int32 warehouseId = GeneralUrls.WarehouseValue;
                Int32 paymentModeId = GeneralUrls.PaymentModeValue;
                Int32 divisionId = GeneralUrls.DivisionValue;
                String startDate = GeneralUrls.StartDateValue;
                String endDate = GeneralUrls.EndDateValue;
                Int32 salesTypeId = GeneralUrls.SalesTypeValue;
                Int32 isInterBranch = GeneralUrls.IsInterBranch;
                // If nothing is selected, this is null and reading selectedBasis.Value below
                // throws, which lands in the catch.
                var selectedBasis = (PaymentTerms)basedon.SelectedItem;
                UserDialogs.Instance.ShowLoading("Loading Data...");

                // Path segments follow in this order: company, division, branch, salesman,
                // customer, warehouse, payment mode, start date, end date, sales type,
                // inter-branch, basis, bad case. For example, the default basis with the box
                // unchecked ends the URL with "/2/0".
                var data = await client.GetStringAsync(GeneralUrls.get_collection_forcast_report_url + companyId + "/" + divisionId + "/" + branchId + "/" + salesmanId + "/" + customerId + "/" + warehouseId + "/" + paymentModeId + "/" + startDate + "/" + endDate + "/" + salesTypeId + "/" + isInterBranch + "/" + selectedBasis.Value + "/" + IsBadCase);
                // The wrapper's result is a single string that holds both arrays, separated by a
                // "summaryData" marker.
                var root = JsonConvert.DeserializeObject<GetAgeingSummaryResultOutPut>(data).GetAgeingSummaryResult;
                // Takes the text before the marker and drops 13 leading characters. The next line
                // drops 3 trailing ones, leaving the forecast array; a shorter string makes Remove
                // throw into the catch.
                String forecast = GetDataList.Before(root, "summaryData").Remove(0, 13);
                String json = forecast.Remove(forecast.Length - 3, 3);
                // Takes the text after the marker, then drops 3 leading and 2 trailing characters
                // to leave the expected array.
                String expected = GetDataList.After(root, "summaryData").Remove(0, 3);
                String jsonExpected = expected.Remove(expected.Length - 2, 2);
                DynamicJsonCollection = new List<Dictionary<string, object>>();
                DynamicCollection = new ObservableCollection<DynamicModel>();
                // Each row becomes a dictionary keyed by column name, so the grid's columns can
                // follow whatever fields the server returns.
                DynamicJsonCollection = JsonConvert.DeserializeObject<List<Dictionary<string, Object>>>(json);
                DynamicCollection = PopulateData();

                // The count is read once because Columns shrinks with each removal; removing index
                // 0 that many times empties it.
                if (dataGrid.Columns.Count > 0)
                {
                    int count = dataGrid.Columns.Count;
                    for (int i = 0; i < count; i++)
                    {
                        dataGrid.Columns.RemoveAt(0);
                    }
                };
                dataGrid.ItemsSource = DynamicCollection;
                // Columns come only from the first row's keys, so an empty array throws here and
                // the catch runs.
                foreach (KeyValuePair<string, object> entry in DynamicJsonCollection[0])
                {
                    // These six keys are shown as plain text, and every other key becomes a
                    // numeric column formatted with "N".
                    if (entry.Key.Equals("CustomerName") || entry.Key.Equals("SalesMan") || entry.Key.Equals("LastCreditDays") || entry.Key.Equals("AverageCreditDays") || entry.Key.Equals("ActualCreditDays") || entry.Key.Equals("Branch"))
                    {

                        // The "Values[key]" mapping binds through the dictionary indexer on each
                        // DynamicModel's Values.
                        dataGrid.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridTextColumn() { HeaderText = entry.Key, MappingName = "Values[" + entry.Key + "]" });
                    }
                    else
                    {
                        dataGrid.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridNumericColumn() { HeaderText = entry.Key, MappingName = "Values[" + entry.Key + "]", Format = "N" });
                    }
                }
                DynamicJsonCollectionExpected = new List<Dictionary<string, object>>();
                DynamicCollectionExpected = new ObservableCollection<DynamicModel>();
                DynamicJsonCollectionExpected = JsonConvert.DeserializeObject<List<Dictionary<string, Object>>>(jsonExpected);
                DynamicCollectionExpected = PopulateExpectedData();

                if (dataGridExpected.Columns.Count > 0)
                {
                    int count = dataGridExpected.Columns.Count;
                    for (int i = 0; i < count; i++)
                    {
                        dataGridExpected.Columns.RemoveAt(0);
                    }
                };
                dataGridExpected.ItemsSource = DynamicCollectionExpected;
                // Same column rebuild as the forecast grid, driven by the expected data's first
                // row.
                foreach (KeyValuePair<string, object> entry in DynamicJsonCollectionExpected[0])
                {
                    if (entry.Key.Equals("CustomerName") || entry.Key.Equals("SalesMan") || entry.Key.Equals("LastCreditDays") || entry.Key.Equals("AverageCreditDays") || entry.Key.Equals("ActualCreditDays") || entry.Key.Equals("Branch"))
                    {

                        dataGridExpected.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridTextColumn() { HeaderText = entry.Key, MappingName = "Values[" + entry.Key + "]" });
                    }
                    else
                    {
                        dataGridExpected.Columns.Add(new Syncfusion.SfDataGrid.XForms.GridNumericColumn() { HeaderText = entry.Key, MappingName = "Values[" + entry.Key + "]", Format = "N" });
                    }
                }
                Show.IsEnabled = true;
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception e)
            {
                // Any failure still closes the loading dialog and shows the back layer, so the
                // page does not stay behind the spinner.
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
            }



        }

        public List<Dictionary<string, object>> DynamicJsonCollection { get; set; }
        public ObservableCollection<DynamicModel> DynamicCollection { get; set; }

        public List<Dictionary<string, object>> DynamicJsonCollectionExpected { get; set; }
        public ObservableCollection<DynamicModel> DynamicCollectionExpected { get; set; }
        /// <summary>
        /// Holds 0 or 1, set by BadCase_StateChanged; it starts at 0 and is sent as the last URL
        /// segment.
        /// </summary>
        public int IsBadCase;
        /// <summary>
        /// Wraps each row dictionary in a DynamicModel, passing the same dictionary object rather
        /// than a copy.
        /// </summary>
        ObservableCollection<DynamicModel> PopulateData()
        {
            ObservableCollection<DynamicModel> myData = new ObservableCollection<DynamicModel>();
            foreach (var dict in DynamicJsonCollection)
            {
                var model = new DynamicModel { Values = dict };
                myData.Add(model);
            }
            return myData;
        }

        ObservableCollection<DynamicModel> PopulateExpectedData()
        {
            ObservableCollection<DynamicModel> myData = new ObservableCollection<DynamicModel>();
            foreach (var dict in DynamicJsonCollectionExpected)
            {
                var model = new DynamicModel { Values = dict };
                myData.Add(model);
            }
            return myData;
        }

        private void Basedon_Unfocused(object sender, FocusEventArgs e)
        {
            // A cleared selection (index -1) rebuilds the options and restores the default, so a
            // basis is selected again for the next load.
            if(basedon.SelectedIndex < 0)
            {
                setData();
            }
        }

        private void BadCase_StateChanged(object sender, StateChangedEventArgs e)
        {
            // IsChecked is nullable, so an indeterminate state falls to the last branch and is
            // treated as unchecked.
            if (e.IsChecked == true)
            {
                IsBadCase = 1;
            }
            else if (e.IsChecked == false)
            {
                IsBadCase = 0;
            }
            else
            {
                IsBadCase = 0;
            }
        }
    }


}
