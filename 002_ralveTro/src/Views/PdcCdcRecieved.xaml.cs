/*
 * Shows received cheques in a data grid on a backdrop page and adds a totals row at the end. Date
 * pickers fill the start and end text fields. The Show button runs a fetch filtered by those
 * dates, while the view model's DisplayInvalidLoginPrompt event runs a fetch that uses the start
 * and end values stored in GeneralUrls. Both paths write the shared GeneralUrls.IsChequeDateFilter
 * flag before getData reads it. getData awaits the server helper, then reads the rows from the
 * local SQLite database, formats the amounts, builds the total and reveals the back layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SQLite;
using ralveTro.Modal;
using ralveTro.Utils;
using ralveTro.ViewModal.ReportFilterViewModals;
using ralveTro.ViewModal;
using Syncfusion.XForms.Backdrop;
using Syncfusion.XForms.Buttons;
using Toasts.Forms.Plugin.Abstractions;
using Matcha.BackgroundService;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.SfNavigationDrawer.XForms;
using Acr.UserDialogs;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PdcCdcRecieved : SfBackdropPage
    {
        /// <summary>
        /// View model used as the page's BindingContext; its event is the second way the grid gets
        /// reloaded.
        /// </summary>
        AgeingViewModal vm;
        GetServerDatas _datas = new GetServerDatas();
        public PdcCdcRecieved()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;

            BindingContext = vm;
            // Each time the view model raises this event, the grid reloads without the cheque-date
            // filter.
            vm.DisplayInvalidLoginPrompt += () => setData();

            InitializeComponent();
            try
            {
                greetingLbl.Text = GreetingsViewModal.setLabel();
                DateTime dt = DateTime.Now;
                // Both date fields start at today's date in yyyy-MM-dd form, the same text getData
                // sends as dates when the filter is on.
                startDate.Text = string.Format("{0:yyyy-MM-dd}", dt);
                endDate.Text = string.Format("{0:yyyy-MM-dd}", dt);
            }catch(Exception ex)
            {

            }
        }
        private void setData()
        {
            // The flag is a string, and getData only treats the exact value "true" as filtered.
            GeneralUrls.IsChequeDateFilter = "false";
            getData();
        }

        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }

        private void Filter_Clicked(object sender, EventArgs e)
        {
            // getData sets this back to true when it finishes loading.
            IsBackLayerRevealed = false;
        }

        private void Logout_Clicked(object sender, EventArgs e)
        {
            App.Current.MainPage = new MainPage();
        }

        private async void Start_Clicked(object sender, EventArgs e)
        {
            try
            {
                DateTime date = System.DateTime.Now;
                // Cancelling the prompt still rewrites the field with today's date, so the field
                // always holds a date.
                var result = await UserDialogs.Instance.DatePromptAsync("", DateTime.Now);
                if (result.Ok)
                {
                    // Converting through the short date string drops the time part and depends on
                    // the current culture's date format.
                    date = System.Convert.ToDateTime(result.SelectedDate.ToShortDateString());
                    startDate.Text = string.Format("{0:yyyy-MM-dd}", date);
                }
                else
                {
                    startDate.Text = string.Format("{0:yyyy-MM-dd}", date);
                }
            }
            catch (Exception ex)
            {

            }
        }

        private async void End_Clicked(object sender, EventArgs e)
        {
            try
            {
                DateTime date = System.DateTime.Now;
                var result = await UserDialogs.Instance.DatePromptAsync("", DateTime.Now);
                if (result.Ok)
                {
                    date = System.Convert.ToDateTime(result.SelectedDate.ToShortDateString());
                    endDate.Text = string.Format("{0:yyyy-MM-dd}", date);
                }
                else
                {
                    endDate.Text = string.Format("{0:yyyy-MM-dd}", date);
                }
            }
            catch (Exception ex)
            {

            }
        }

        private async void Show_Clicked(object sender, EventArgs e)
        {
            // Turning the flag on makes getData use the start and end dates typed in the text
            // fields.
            GeneralUrls.IsChequeDateFilter = "true";
            getData();
        }

        async void getData()
        {
            string customer = GeneralUrls.CustomerValue.ToString();
            string salesman = GeneralUrls.SalesmanValue.ToString();
            // With the flag off, the dates come from GeneralUrls.StartDateValue and EndDateValue
            // instead of the text fields.
            string stDate = GeneralUrls.IsChequeDateFilter == "true" ? startDate.Text : GeneralUrls.StartDateValue;
            string endDate = GeneralUrls.IsChequeDateFilter == "true" ? this.endDate.Text : GeneralUrls.EndDateValue;
            string company = GeneralUrls.CompanyValue.ToString();
            string branch = GeneralUrls.BranchValue.ToString();
            string division = GeneralUrls.DivisionValue.ToString();
            string isDate = GeneralUrls.IsChequeDateFilter;

            // The fetch is awaited, so the local table is only read after it completes.
            await _datas.GetChequeReceivedSummary(customer, salesman, stDate, endDate, company, branch, division, isDate);
            using (SQLiteConnection conn = new SQLite.SQLiteConnection(App.DatabasePath, true))
            {
                // Creating the table first keeps the query below working when the table does not
                // exist yet.
                conn.CreateTable<GetChequeReceivedSummary>();
                var chequeList = conn.Table<GetChequeReceivedSummary>().ToList();

                var datase = new List<GetChequeReceivedSummary>();
                var total = (double)0.0;
                if (chequeList.Count > 0)
                {
                    foreach (var item in chequeList)
                    {
                        // Each row is copied, with a null ChequeAmount becoming "0" and the "N"
                        // format adding group separators and two decimals, so "1234.5" shows as
                        // "1,234.50" in an English culture. A non-numeric amount throws here.
                        datase.Add(new GetChequeReceivedSummary
                        {
                            BankNameYH = item.BankNameYH,
                            BankStatus = item.BankStatus,
                            Branch = item.Branch,
                            ChequeAmount = double.Parse(item.ChequeAmount ?? "0").ToString("N"),
                            ChequeDate = item.ChequeDate,
                            ChequeNo = item.ChequeNo,
                            CompanyType = item.CompanyType,
                            CreditDays = item.CreditDays,
                            CustomerId = item.CustomerId,
                            CustomerName = item.CustomerName,
                            MaturityDate = item.MaturityDate,
                            Narration = item.Narration,
                            ReceivedDate = item.ReceivedDate,
                            SalesMan = item.SalesMan,
                            VoucherNo = item.VoucherNo,
                            VoucherNoOrg = item.VoucherNoOrg,

                        });
                        // The total adds the raw amounts, not the formatted ones. For example,
                        // "100" and "250.5" give 350.5, which the total row shows as "350.50".
                        total += double.Parse((item.ChequeAmount == null) ? "0" : item.ChequeAmount);
                    }
                    // An extra last row holds only the word "Total" and the summed amount, with
                    // every other column blank.
                    datase.Add(new GetChequeReceivedSummary
                    {
                        BankNameYH = "",
                        BankStatus = "",
                        Branch = "",
                        ChequeAmount = total.ToString("N"),
                        ChequeDate = "",
                        ChequeNo = "",
                        CompanyType = "",
                        CreditDays = "",
                        CustomerId = "",
                        CustomerName = "",
                        MaturityDate = "",
                        Narration = "",
                        ReceivedDate = "",
                        SalesMan = "",
                        VoucherNo = "Total",
                        VoucherNoOrg = ""
                    });
                    dataGrid.ItemsSource = datase;
                    Show.IsEnabled = true;
                }
                else
                {
                    // Clearing the source keeps rows from an earlier search from staying on
                    // screen.
                    dataGrid.ItemsSource = null;
                    await DisplayAlert("PDC Received", "No data found", "Ok");
                    Show.IsEnabled = true;
                }
                // The back layer is revealed in both branches, so the results or the empty grid
                // are shown after every load.
                IsBackLayerRevealed = true;
            }
        }
    }
}
