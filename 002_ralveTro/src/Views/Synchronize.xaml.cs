/*
 * Code-behind for a page with a navigation drawer and a button that refreshes local data from the
 * server. Tapping a drawer entry matches its title and pushes the matching page. The button runs a
 * fixed sequence of awaited GetServerDatas calls while one SQLite connection stays open.
 * Salesman-specific downloads run only for a nonzero salesman id, and GeneralUrls.LogCType "6"
 * picks the Rp variants. The warehouse passed to later calls is read from the local MasterTable
 * partway through.
 */
using ralveTro.Modal;
using ralveTro.Utils;
using ralveTro.ViewModal;
using ralveTro.ViewModal.ReportFilterViewModals;
using SQLite;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views

{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Synchronize : ContentPage
    {
        private AgeingViewModal vm;
        private string selectedItem;
        public Synchronize()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            // The view model is bound before InitializeComponent, so bindings resolve against it
            // when the XAML loads.
            BindingContext = vm;
            InitializeComponent();
            // greetingLbl is assigned by InitializeComponent, so this line must come after it.
            greetingLbl.Text = GreetingsViewModal.setLabel();
        }
        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }
        private void listView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as CommonMenu;

            // A null selection leaves selectedItem at the previous title, so that title's branch
            // runs again.
            if (item != null)
            {
                selectedItem = item.Title;
            }
            if (selectedItem == "Home")
            {
                Navigation.PushAsync(new SalesHome());
            }
            else if (selectedItem == "My Customer")
            {
                Navigation.PushAsync(new Dashboard(2));
            }
            else if (selectedItem == "My Daily Customer")
            {
                Navigation.PushAsync(new Dashboard(1));
            }
            else if (selectedItem == "Ageing Details")
            {
                Navigation.PushAsync(new AgeingDetails());
            }
            else if (selectedItem == "Synchronize")
            {
                // This pushes a fresh instance of this page on top of the current one.
                Navigation.PushAsync(new Synchronize());
            }
            else if (selectedItem == "Unsynchronized Orders")
            {
                Navigation.PushAsync(new MyOrders());
            }
            else if (selectedItem == "Sales Register")
            {
                Navigation.PushAsync(new SalesRegister());
            }
            else if (selectedItem == "Sales Order Register")
            {
                Navigation.PushAsync(new SalesOrderRegister());
            }
            else if (selectedItem == "Sales Order Status")
            {
                Navigation.PushAsync(new SalesOrderStatus());
            }
            else if (selectedItem == "TDS & MSDS")
            {
                Navigation.PushAsync(new TdsMsds());
            }
            else if (selectedItem == "Notifications")
            {
                Navigation.PushAsync(new Notifications());
            }
            else if (selectedItem == "PDC Received")
            {
                Navigation.PushAsync(new PdcCdcRecieved());
            }
            // The drawer is toggled whether or not a title matched.
            navigationDrawer.ToggleDrawer();
        }
        GetServerDatas _datas = new GetServerDatas();
        private void Logout_Clicked(object sender, EventArgs e)
        {
            // Replacing MainPage drops the whole navigation stack rather than popping pages.
            Application.Current.MainPage = new MainPage();
        }
        async private void Button_Clicked(object sender, EventArgs e)
        {
            // The connection stays open across every awaited call below and is disposed when the
            // handler finishes.
            using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, storeDateTimeAsTicks: true))
            {
                // With a zero salesman id the whole salesman block is skipped, and only the
                // general lookups after it run.
                if (Convert.ToInt32(GeneralUrls.LogSalesManId) != 0)
                {
                    await _datas.MasterTableVM(GeneralUrls.LogSalesManId);
                    // The same LogCType check at the end also adds the Rp feedback master
                    // download.
                    if (GeneralUrls.LogCType == "6")
                    {
                        await _datas.GetRpEmirates();
                        await _datas.GetRpArea();
                    }
                    else
                    {
                        await _datas.GetEmirates();
                        await _datas.GetArea();
                    }

                    // CreateTable makes sure the table exists, so the delete below cannot fail on
                    // a missing table.
                    conn.CreateTable<SalesVisitHeaderData>();
                    // Only rows with SyncStatus 0 are removed, and rows with any other status are
                    // kept; this runs before the customer data downloads.
                    var rows = conn.Execute("Delete from SalesVisitHeaderData where SyncStatus=?", 0);

                    // The customer data is fetched twice, with mode 2 and then mode 1, matching
                    // the Dashboard(2) and Dashboard(1) menu entries.
                    await _datas.MyCustomerData(GeneralUrls.LogSalesManId, GeneralUrls.LogUserId, 2);
                    await _datas.MyCustomerData(GeneralUrls.LogSalesManId, GeneralUrls.LogUserId, 1);
                    await _datas.ActivePlanExistsVM(GeneralUrls.LogSalesManId);

                    await _datas.MyPackageItems(GeneralUrls.LogSalesManId);

                    // "0" is kept as the warehouse when MasterTable has no rows.
                    var wareHouse = "0";
                    conn.CreateTable<MasterTable>();
                    // MasterTable is read only after the earlier downloads, and the warehouse
                    // comes from its first row.
                    var merchandiserInfo = conn.Table<MasterTable>().ToList();
                    if (merchandiserInfo.Count > 0)
                    {
                        wareHouse = merchandiserInfo[0].MyWarehouse;
                    }

                    // The product list and package items both use the same warehouse value.
                    await _datas.NorsazoProductList(wareHouse);

                    await _datas.PackageItem(GeneralUrls.LogSalesManId, wareHouse);
                    await _datas.GetPaymentReminder(GeneralUrls.LogSalesManId);
                    await _datas.MyFeedBack();

                }
                // These calls run even when the salesman id is zero.
                await _datas.GetMyMenus();
                await _datas.GetCustomersForTrading(GeneralUrls.LogBranchId, GeneralUrls.LogSalesManId);
                await _datas.CTypeDataFunction();
                await _datas.GetLoggedInUserRole();
                if (GeneralUrls.LogCType == "6")
                {
                    await _datas.GetRPFeedbackMaster();
                }
            }
        }
    }
}
