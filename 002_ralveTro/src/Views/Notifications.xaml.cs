/*
 * Lists pending collection reminders from the local SQLite table GetQuickFollowupCustomers,
 * keeping rows whose UpdatedStatus is 0. The list reloads when the page appears and again after a
 * sync tap awaits GetPaymentReminder for the logged-in salesman. A row button opens
 * PaymentReminderEntry modally with the text of the first child of its Grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ralveTro.Modal;
using ralveTro.Utils;
using ralveTro.ViewModal;
using ralveTro.ViewModal.ReportFilterViewModals;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Notifications : ContentPage
    {
        AgeingViewModal vm;
        private GetServerDatas _datas = new GetServerDatas();
        public Notifications()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            this.BindingContext = vm;
            InitializeComponent();
            // Errors from the greeting or the dated header are swallowed, so the page still
            // builds.
            try
            {
                greetingLbl.Text = GreetingsViewModal.setLabel();
                headerReminder.Text = headerReminder.Text + DateTime.Now.ToString("yyyy-MM-dd");
            }
            catch (Exception)
            {
            }
        }
        protected override async void OnAppearing()
        {
            getNotifications();
        }
        private void getNotifications()
        {
            using (SQLiteConnection con = new SQLiteConnection(App.DatabasePath, true))
            {
                // CreateTable makes sure the table exists, so on a fresh database the query
                // returns no rows instead of failing.
                con.CreateTable<GetQuickFollowupCustomers>();
                var reminders = con.Query<GetQuickFollowupCustomers>("Select Id,Customer,TotalOutstanding,CollectionTarget from GetQuickFollowupCustomers where UpdatedStatus=0");
                var lists = new List<GetQuickFollowupCustomers>();
                foreach (var item in reminders)
                {
                    // Amounts are stored as strings and reformatted with "N"; in a culture using
                    // comma grouping, "1234.5" becomes "1,234.50". A non-numeric value makes
                    // double.Parse throw.
                    lists.Add(new GetQuickFollowupCustomers()
                    {
                        Id = item.Id,
                        Customer = item.Customer,
                        TotalOutstanding = double.Parse(item.TotalOutstanding).ToString("N"),
                        CollectionTarget = double.Parse(item.CollectionTarget).ToString("N")
                    });
                }
                NotiListView.ItemsSource = lists;
            }
        }
        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            this.navigationDrawer.ToggleDrawer();
        }

        private void Logout_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage = new MainPage();
        }

        private async void SyncNoti_Tapped(object sender, EventArgs e)
        {
            await _datas.GetPaymentReminder(GeneralUrls.LogSalesManId);
            getNotifications();
        }
        private void Button_Clicked(object sender, EventArgs e)
        {
            // This assumes the button's parent is a Grid whose first child is a Label; any other
            // layout makes a cast throw.
            var label = (Label)((Grid)((Button)sender).Parent).Children[0];
            Navigation.PushModalAsync(new PaymentReminderEntry(label.Text));
        }
    }
}
