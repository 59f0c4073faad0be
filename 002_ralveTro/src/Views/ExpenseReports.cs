/*
 * Shows a monthly expense report in a data grid on a backdrop page. The page never loads data on
 * its own: getExpense runs only when the view model raises DisplayInvalidLoginPrompt. getExpense
 * reads the filter values stored in GeneralUrls, requests the report and fills the grid with
 * formatted rows and a final total row. The filter button hides the back layer, and both a
 * successful and a failed load reveal it again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using Acr.UserDialogs;
using ralveTro.Modal;
using ralveTro.Utils;
using ralveTro.ViewModal;
using ralveTro.ViewModal.ReportFilterViewModals;
using Newtonsoft.Json;
using Syncfusion.XForms.Backdrop;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseReports : SfBackdropPage
    {
        AgeingViewModal vm;
        /// <summary>
        /// A single client is reused for every load this page makes.
        /// </summary>
        HttpClient client = new HttpClient();

        public ExpenseReports()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            BindingContext = vm;
            // This handler is the only caller of getExpense, so each raise of the event reloads
            // the grid.
            vm.DisplayInvalidLoginPrompt += () =>
            {
                getExpense();
            };
            InitializeComponent();
            try
            {
                // Any exception from setLabel is ignored so that building the page still succeeds.
                greetingLbl.Text = GreetingsViewModal.setLabel();
            }
            catch (Exception err)
            {
                
            }
        }

        private async void getExpense()
        {
            try
            {
                double amountTot = 0;
                var expenseList = new List<GetExpenseMonthly>();
                UserDialogs.Instance.ShowLoading("Please wait...");

                var expense_id = GeneralUrls.ExpensesValue;
                var company_id = GeneralUrls.CompanyValue;
                var month = GeneralUrls.MonthValue;
                var year = GeneralUrls.YearValue;
                var divId = GeneralUrls.DivisionValue;
                var branchId = GeneralUrls.BranchValue;

                // Segments are joined in a fixed order (expense, company, month, year, division,
                // branch), and that order must match the request path.
                var apiRequest = GeneralUrls.get_expense_report_url + expense_id.ToString() + "/" + company_id.ToString() + "/" + month + "/" + year + "/" + divId.ToString() + "/" + branchId.ToString();

                var json = await client.GetStringAsync(apiRequest);
                var resjson = JsonConvert.DeserializeObject<GetExpenseMonthlyOutPut>(json);
                // GetExpenseMonthlyResult holds JSON as a string, so it is deserialized a second
                // time to get the rows.
                var outputValue = JsonConvert.DeserializeObject<List<GetExpenseMonthly>>(resjson.GetExpenseMonthlyResult);
                foreach (var iem in outputValue)
                {
                    // Amounts are parsed with the invariant culture and shown with "N" in the
                    // current culture; for example "1234.5" becomes "1,234.50" under an en-US
                    // culture.
                    expenseList.Add(new GetExpenseMonthly
                    {
                        ExpenseDate = JsonEpochDateToDateTime.JsonDateToDateTime(iem.ExpenseDate, "yyyy-MM-dd"),
                        VoucherNo = iem.VoucherNo,
                        ExpenseId = iem.ExpenseId,
                        Expense = iem.Expense,
                        ExpenseAmount = double.Parse(iem.ExpenseAmount, CultureInfo.InvariantCulture).ToString("N")

                    });
                    // The amount is parsed again for the running total, and any amount that is not
                    // numeric throws and ends up in the catch block.
                    amountTot += double.Parse(iem.ExpenseAmount, CultureInfo.InvariantCulture);

                }

                // A total row is always appended, and with no rows its amount is left blank.
                if (expenseList.Count > 0)
                {
                    expenseList.Add(new GetExpenseMonthly
                    {
                        ExpenseDate = "",
                        VoucherNo = "",
                        ExpenseId = "",
                        Expense = "Total:",
                        ExpenseAmount = amountTot.ToString("N")

                    });
                }
                else
                {
                    expenseList.Add(new GetExpenseMonthly
                    {
                        ExpenseDate = "",
                        VoucherNo = "",
                        ExpenseId = "",
                        Expense = "Total:",
                        ExpenseAmount = ""

                    });
                }


                dataGrid.ItemsSource = expenseList;
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception err)
            {
                
                // Any failure reveals the back layer and closes the loading dialog before the
                // alert, so the page never stays blocked.
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }

        }

        void hamburgerButton_Clicked(Object sender, EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }



        void Filter_Clicked(Object sender, EventArgs e)
        {
            IsBackLayerRevealed = false;
        }

        void Logout_Clicked(Object sender, EventArgs e)
        {

            // Replacing the root page drops the whole navigation stack.
            Application.Current.MainPage = new MainPage();
        }





    }
}
