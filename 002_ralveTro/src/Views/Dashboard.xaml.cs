/*
 * Shows a dashboard page that lists customer visit rows for one customer type and lets the user
 * search, sort, filter by area and open a customer's details. The list comes from a
 * CustomerViewModal whose Items collection feeds both the list view and the search box, and every
 * handler that changes the list assigns a collection to Items and then rebinds the list view. Area
 * filtering and the visit checks read the local SQLite database at App.DatabasePath directly.
 * GeneralUrls.LogCType picks between the two area tables and between the two add-customer pages,
 * and GeneralUrls.CustomerId is set just before CustomerDetails is pushed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ralveTro.ViewModal;
using Syncfusion.SfNavigationDrawer.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.DataGrid;
using Xamarin.Forms.Xaml;
using ralveTro.Utils;
using ralveTro.ViewModal.ReportFilterViewModals;
using SQLite;
using ralveTro.Modal;
using System.Collections.ObjectModel;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Dashboard : ContentPage
    {
        /// <summary>
        /// The current customer list source. Several handlers replace it with a fresh instance to
        /// reload the list from scratch.
        /// </summary>
        CustomerViewModal viewmodal;
        /// <summary>
        /// The customer type given to the constructor. It is passed to every CustomerViewModal
        /// rebuild and to the area query, so all lists on this page stay limited to that type.
        /// </summary>
        int custType;
        AgeingViewModal vm;
        GetServerVersion serverVersion = new GetServerVersion();
        /// <summary>
        /// custTypes chooses which customer type the page lists for its whole lifetime.
        /// </summary>
        public Dashboard(int custTypes)
        {
            // The binding context is set before InitializeComponent, so the XAML bindings resolve
            // against this AgeingViewModal as soon as the page is built.
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            this.BindingContext = vm;
            InitializeComponent();
            try
            {
                
       
                greetingLbl.Text = ralveTro.ViewModal.GreetingsViewModal.setLabel();
                custType = custTypes;
            }
            catch (Exception ex)
            {
               
            }
           
        }
        /// <summary>
        /// The list is rebuilt every time the page appears, so returning from CustomerDetails or an
        /// add-customer page reloads the customer rows. Any sort, search or area filter applied
        /// earlier is lost.
        /// </summary>
        protected  override async void OnAppearing()
        {
            base.OnAppearing();
            if (GeneralUrls.LogCType=="6")
            {
                addCust.IsVisible = true;
            
            }
            else
            {
                addCust.IsVisible = true;
            }
            // The same Items collection is given to both the list view and the search box, so at
            // this point they show the same rows.
            viewmodal = new CustomerViewModal(custType);
            ItemsListView.ItemsSource = viewmodal.Items;
            autoComplete.DataSource = viewmodal.Items;
        }
        
        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            this.navigationDrawer.ToggleDrawer();
        }
        /// <summary>
        /// Replacing MainPage drops the whole current navigation stack rather than popping back to
        /// an earlier page.
        /// </summary>
        void Logout_Clicked(System.Object sender, System.EventArgs e)
        {
            (Application.Current).MainPage = new MainPage();

        }
        /// <summary>
        /// With a customer picked, the list is narrowed to a single-row collection for that
        /// customer. When the selection is cleared (index below zero), the full list is reloaded
        /// instead.
        /// </summary>
        void Customer_SelectionChanged(System.Object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            try
            {
                var selectedIndex = autoComplete.SelectedIndex;
                
                if (selectedIndex >= 0)
                { 
                    var selectedItem = (SalesVisitHeaderData)autoComplete.SelectedItem;
                    ObservableCollection<SalesVisitHeaderData> salesVisitHeaderDatas = new ObservableCollection<SalesVisitHeaderData>();
                    // An IsOpenSession value of "0" gets one row color, and any other value gets a
                    // second color. The amounts are reformatted with two decimals, for example
                    // "1234.5" becomes "1234.50", and a null amount becomes "0.00".
                    if (selectedItem.IsOpenSession.Equals("0"))
                    {
                        salesVisitHeaderDatas.Add(new SalesVisitHeaderData { Customer = selectedItem.Customer, CustomerId = selectedItem.CustomerId, Id = selectedItem.Id, TotalOutstanding = Convert.ToDouble(selectedItem.TotalOutstanding ?? "0.00", CultureInfo.InvariantCulture).ToString("0.00"), CollectionTarget = Convert.ToDouble(selectedItem.CollectionTarget ?? "0.00", CultureInfo.InvariantCulture).ToString("0.00"), CreditDays = selectedItem.CreditDays, IsPlannedToday = "#3c3c3b", IsOpenSession = selectedItem.IsOpenSession });
                    }
                    else
                    {
                        salesVisitHeaderDatas.Add(new SalesVisitHeaderData { Customer = selectedItem.Customer, CustomerId = selectedItem.CustomerId, Id = selectedItem.Id, TotalOutstanding = Convert.ToDouble(selectedItem.TotalOutstanding ?? "0.00", CultureInfo.InvariantCulture).ToString("0.00"), CollectionTarget = Convert.ToDouble(selectedItem.CollectionTarget ?? "0.00", CultureInfo.InvariantCulture).ToString("0.00"), CreditDays = selectedItem.CreditDays, IsPlannedToday = "#c00d0d", IsOpenSession = selectedItem.IsOpenSession });
                    
                    }
                    viewmodal.Items = salesVisitHeaderDatas;
                    ItemsListView.ItemsSource = viewmodal.Items;
               

                }
                else
                {
                    viewmodal = new CustomerViewModal(custType);
                    ItemsListView.ItemsSource = viewmodal.Items;
                }
               
            }
            catch (Exception ex)
            {

            }
     

        }

       

        
        /// <summary>
        /// Opens the details of the customer on the tapped row only after checking open visits and
        /// sales plans. The ids are read from the row layout: the button's parent Grid holds a
        /// StackLayout whose first label carries the row Id and whose third label carries the
        /// CustomerId.
        /// </summary>
        void Handle_Clicked(object sender, EventArgs e)
        {

            try
            {
                var grd = (Grid)((Button)sender).Parent;

                StackLayout stkLoc = (StackLayout)grd.Children[0];

                Label lblId = (Label)stkLoc.Children[0];
                Label lblCustomerId = (Label)stkLoc.Children[2];

                List<SalesVisitHeaderData> checkOpenSessions;
                // Rows whose IsOpenSession is 1 are visits that are still open. The table is
                // created first so the query works on a fresh database.
                using (SQLiteConnection db = new SQLiteConnection(App.DatabasePath, true))
                {


                    checkOpenSessions = new List<SalesVisitHeaderData>();
                    db.CreateTable<SalesVisitHeaderData>();
                    checkOpenSessions = db.Query<SalesVisitHeaderData>("Select * from SalesVisitHeaderData where IsOpenSession=1", new object[] { });
                }
                    // While any visit is open, only the row of the first open visit found can be
                    // opened. Every other row shows an alert naming that open visit's customer.
                    if (checkOpenSessions.Count > 0)
                    {
                        if (checkOpenSessions[0].Id == Convert.ToInt32(lblId.Text))
                        {
                            GeneralUrls.CustomerId = checkOpenSessions[0].CustomerId;
                            Navigation.PushAsync(new CustomerDetails(Convert.ToInt32(lblId.Text)));
                        }
                        else
                        {
                            DisplayAlert("Alert", "There is an open visit for " + checkOpenSessions[0].Customer + ".Please close the open visit before moving to the next customer", "Ok");
                        }
                    }
                    else
                    {


                        using (SQLiteConnection dbCon = new SQLiteConnection(App.DatabasePath, true))
                        {
                            dbCon.CreateTable<SalesVisitHeaderData>();
                            // Only customers stored with CustType 1 are checked against the active
                            // sales plan. Customers of other types open directly, without a plan
                            // check.
                            var dailyCustomers = dbCon.Query<SalesVisitHeaderData>("Select * from SalesVisitHeaderData where CustType=1 and CustomerId=?", lblCustomerId.Text);
                            if (dailyCustomers.Count > 0)
                            {
                                dbCon.CreateTable<ActivePlanExists>();
                                List<ActivePlanExists> dbPlanStatus = dbCon.Table<ActivePlanExists>().ToList();
                                // An empty ActivePlanExists table lets the customer open without a
                                // plan. A first row whose IsExists is not "true" blocks it with an
                                // alert.
                                if (dbPlanStatus.Count > 0)
                                {
                                    if (dbPlanStatus[0].IsExists.Equals("true"))
                                    {
                                        dbCon.CreateTable<SalesVisitHeaderData>();
                                        // The active plan's PlanId is written onto this visit row.
                                        // Navigation happens only when the update changed at least
                                        // one row, so if the Id matches nothing, the page silently
                                        // stays put.
                                        var result = dbCon.Execute("update SalesVisitHeaderData set SalesPlanId=? where Id=?", dbPlanStatus[0].PlanId, lblId.Text);
                                        if (result > 0)
                                        {
                                            GeneralUrls.CustomerId = lblCustomerId.Text;
                                            Navigation.PushAsync(new CustomerDetails(Convert.ToInt32(lblId.Text)));
                                        }
                                    }
                                    else
                                    {
                                        DisplayAlert("Alert", "There is no active sales plan set for this current period.Please set a sales plan inorder to proceed", "Ok");
                                    }
                                }
                                else
                                {

                                    GeneralUrls.CustomerId = lblCustomerId.Text;
                                    Navigation.PushAsync(new CustomerDetails(Convert.ToInt32(lblId.Text)));
                                }
                            }
                            else
                            {
                                GeneralUrls.CustomerId = lblCustomerId.Text;
                                Navigation.PushAsync(new CustomerDetails(Convert.ToInt32(lblId.Text)));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {

                }

            }
            /// <summary>
            /// LogCType "6" opens the AddRpCustomer page, and any other value opens AddCustomer.
            /// Both are pushed modally.
            /// </summary>
            void AddCustomer_Tapped(System.Object sender, System.EventArgs e)
            {
                if (GeneralUrls.LogCType == "6")
                {
                    Navigation.PushModalAsync(new AddRpCustomer());
                }
                else
                {
                    Navigation.PushModalAsync(new AddCustomer());
                }
            }
            /// <summary>
            /// Applies the option picked from the action sheet to the current list. Picking Cancel,
            /// or closing the sheet, returns a value that matches no case, so nothing changes.
            /// </summary>
            private async void btnFilter_Clicked(object sender, EventArgs e)
            {
                var result = await DisplayActionSheet("Customer Filter", "Cancel", null, "Sort By Credit Days", "Filter By Area", "Clear All");
                switch (result)
                {
                    case "Sort By Credit Days":


                        // Credit days are converted to integers before ordering, so "30", "7" and
                        // "15" sort as 7, 15, 30 instead of the text order "15", "30", "7". A null
                        // CreditDays converts to 0 and sorts first.
                        var sortedList = new ObservableCollection<SalesVisitHeaderData>(viewmodal.Items.OrderBy(salesItems => Convert.ToInt32(salesItems.CreditDays)));
                        // sortedList already holds its own copy of the rows, so clearing the old
                        // collection here does not empty the sorted result.
                        viewmodal.Items.Clear();
                        viewmodal.Items = sortedList;
                        ItemsListView.ItemsSource = viewmodal.Items;
                        autoComplete.DataSource = viewmodal.Items;

                        break;
                    case "Filter By Area":
                        using (SQLiteConnection dbCon = new SQLiteConnection(App.DatabasePath, true))
                        {
                            // Fills the area search box and shows its panel. The actual filtering
                            // happens in Area_SelectionChanged once an area is picked.
                            dbCon.CreateTable<AreaTable>();
                            List<AreaTable> results = dbCon.Table<AreaTable>().ToList();
                            if (GeneralUrls.LogCType == "6")
                                results = dbCon.Table<RpAreaTable>().ToList().Select(rpArea => new AreaTable { MasterId = rpArea.MasterId, Name = rpArea.Name }).ToList();
                            areaAutoComplete.DataSource = results;
                            stkAreaSearch.IsVisible = true;
                        }
                        break;
                    case "Clear All":
                        // Rebuilding the view model reloads the unsorted, unfiltered list for this
                        // customer type and rebinds both the list view and the search box.
                        viewmodal = new CustomerViewModal(custType);
                        ItemsListView.ItemsSource = viewmodal.Items;
                        autoComplete.DataSource = viewmodal.Items;
                        break;
                }
            }
            /// <summary>
            /// Only hides the area panel. A list that was already filtered by area stays filtered.
            /// </summary>
            private void Cancel_Clicked(object sender, EventArgs e)
            {
                stkAreaSearch.IsVisible = false;
            }

            /// <summary>
            /// Reloads the list with customers whose Area contains the picked area name. Clearing
            /// the pick reloads the full list instead.
            /// </summary>
            private void Area_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
            {
                try
                {
                    if (areaAutoComplete.SelectedIndex >= 0)
                    {
                        using (SQLiteConnection db = new SQLiteConnection(App.DatabasePath, true))
                        {
                            var selectedItem = (AreaTable)areaAutoComplete.SelectedItem;
                            db.CreateTable<SalesVisitHeaderData>();
                            // The name is wrapped in % wildcards, so picking "North" also matches
                            // an area stored as "North East". Only rows with SyncStatus 0 and the
                            // page's customer type are returned.
                            var list = db.Query<SalesVisitHeaderData>("Select * from SalesVisitHeaderData where Area like ? and SyncStatus=0 and CustType=?", "%" + selectedItem.Name + "%", custType);
                            // The current collection is cleared and refilled in place, so anything
                            // else bound to the same collection sees the filtered rows as well.
                            viewmodal.Items.Clear();
                            foreach (SalesVisitHeaderData salesItems in list)
                            {
                                // Rows get one of three colors. A row with an open session gets
                                // one color. A row without an open session whose IsVisitClosed is
                                // "true" or "1" gets a second color. Any other row gets a third
                                // color.
                                if (salesItems.IsOpenSession.Equals("0"))
                                {
  
                                    if (salesItems.IsVisitClosed.Equals("true") || salesItems.IsVisitClosed.Equals("1"))
                                    {
                                        // These rows format amounts with "0,0.0", which adds group
                                        // separators and keeps one decimal, for example 1234.56
                                        // becomes "1,234.6". The single-customer view in
                                        // Customer_SelectionChanged uses "0.00" instead.
                                        viewmodal.Items.Add(new SalesVisitHeaderData { Customer = salesItems.Customer, CustomerId = salesItems.CustomerId, Id = salesItems.Id, TotalOutstanding = Convert.ToDouble(salesItems.TotalOutstanding ?? "0.00", CultureInfo.InvariantCulture).ToString("0,0.0"), CollectionTarget = Convert.ToDouble(salesItems.CollectionTarget ?? "0.00", CultureInfo.InvariantCulture).ToString("0,0.0"), CreditDays = salesItems.CreditDays, IsPlannedToday = "#D5842C", IsOpenSession = salesItems.IsOpenSession });
                                    }
                                    else
                                    {
                                        viewmodal.Items.Add(new SalesVisitHeaderData { Customer = salesItems.Customer, CustomerId = salesItems.CustomerId, Id = salesItems.Id, TotalOutstanding = Convert.ToDouble(salesItems.TotalOutstanding ?? "0.00", CultureInfo.InvariantCulture).ToString("0,0.0"), CollectionTarget = Convert.ToDouble(salesItems.CollectionTarget ?? "0.00", CultureInfo.InvariantCulture).ToString("0,0.0"), CreditDays = salesItems.CreditDays, IsPlannedToday = "#3c3c3b", IsOpenSession = salesItems.IsOpenSession });
                                    }
                                }
                                else
                                {
                                    viewmodal.Items.Add(new SalesVisitHeaderData { Customer = salesItems.Customer, CustomerId = salesItems.CustomerId, Id = salesItems.Id, TotalOutstanding = Convert.ToDouble(salesItems.TotalOutstanding ?? "0.00", CultureInfo.InvariantCulture).ToString("0,0.0"), CollectionTarget = Convert.ToDouble(salesItems.CollectionTarget ?? "0.00", CultureInfo.InvariantCulture).ToString("0,0.0"), CreditDays = salesItems.CreditDays, IsPlannedToday = "#c00d0d", IsOpenSession = salesItems.IsOpenSession });
                                }
                            }
                            // The list view is rebound even though the collection object is the
                            // same one it already had.
                            ItemsListView.ItemsSource = viewmodal.Items;
                        }
                    }
                    else
                    {
                        viewmodal = new CustomerViewModal(custType);
                        ItemsListView.ItemsSource = viewmodal.Items;
                    }
                }
                catch
                {

                }
            }
        }
    }
