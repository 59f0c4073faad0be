/*
 * Shows one customer's credit figures and visit state, checks whether the logged-in salesman is
 * blocked, and starts or resumes a sales, collection or phone visit session. The constructor sets
 * the binding context and starts the salesman check, which writes
 * GeneralUrls.SalesManaBlockStatus; OnAppearing reads that shared value when it enables or
 * disables the visit type buttons. Starting a session asks for confirmation, records location,
 * visit type, start time and a new visit id in the local SQLite tables, then opens DataForm.
 * Continuing a session only makes sure a visit id exists before opening DataForm.
 */
using ralveTro.Modal;
using ralveTro.ViewModal;
using ralveTro.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using Newtonsoft.Json;
using SQLite;
using Syncfusion.SfAutoComplete.XForms;
using ralveTro.ViewModal.ReportFilterViewModals;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerDetails : ContentPage
    {
        /// <summary>
        /// Used only by the outstanding-cash link to decide whether the cash outstanding view has
        /// data to show.
        /// </summary>
        private GetServerDatas _datas = new GetServerDatas();
        private HttpClient client = new HttpClient();
        /// <summary>
        /// Rebuilt on every OnAppearing; every handler below reads the customer from its first
        /// item.
        /// </summary>
        CustomerDetailsViewModal custDetailsViewModal;
        CustomerViewModal viewmodal;
        /// <summary>
        /// Customer id passed in by the caller; OnAppearing uses it to load the details.
        /// </summary>
        int Id;
        /// <summary>
        /// Page binding context, set before InitializeComponent so XAML bindings can resolve
        /// against it.
        /// </summary>
        AgeingViewModal vm;
        public CustomerDetails(int Ids)
        {           
                this.vm = new AgeingViewModal();
                this.vm.HideBackDrop = false;
                this.BindingContext = vm;
                InitializeComponent();
                try
                {
                    greetingLbl.Text = GreetingsViewModal.setLabel();
                    Id = Ids;
                }
                catch (Exception e)
                {

                }
                checkSalesManBlocked();
        }
        private async void checkSalesManBlocked()
        {
          try
            {
                // Cleared first so that a stale status from an earlier page is not reused while
                // this check runs.
                GeneralUrls.SalesManaBlockStatus = "";
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                {
                    conn.CreateTable<CTypeData>();
                    var ctypeData = conn.Query<CTypeData>("select * from CTypeData");
                    UserDialogs.Instance.ShowLoading("Please wait...");
                    // The status URL ends with the CType of the first CTypeData row and the
                    // logged-in salesman id; an empty table throws here and takes the blocked path
                    // in the catch.
                    var SalesManstatusstring = await client.GetStringAsync(GeneralUrls.get_salesman_status + ctypeData[0].CType + "/" + GeneralUrls.LogSalesManId);

                    var salesManStatusResult = JsonConvert.DeserializeObject<GetSalesManStatus>(SalesManstatusstring);
                    // The reply wraps a JSON string inside a JSON property, so it is decoded
                    // twice: first the wrapper, then the list it carries.
                    var salesManStatuses = JsonConvert.DeserializeObject<List<SalesManStatus>>(salesManStatusResult.GetSalesManStatusResult);
                    foreach (var salesManStatus in salesManStatuses)
                    {
                        // Each entry overwrites the shared status, so the last entry in the list
                        // decides what OnAppearing later sees.
                        GeneralUrls.SalesManaBlockStatus = salesManStatus.StatusId;
                        // Status "2" means blocked: sales and phone visits are disabled and only
                        // collection stays selectable.
                        if (salesManStatus.StatusId == "2")
                        {
                            this.lblSlmnBlckMessage.Text = "Your all customers are blocked.Kindly contact finance department";
                            sales.IsEnabled = false;
                            phone.IsEnabled = false;
                        }
                        else
                        {
                            this.lblSlmnBlckMessage.Text = "";
                        }
                    }
                    UserDialogs.Instance.HideLoading();  
                }
            }catch(Exception e)
            {
                // Any failure, whether network, parsing or an empty table, is treated as blocked,
                // so sales and phone visits stay disabled.
                GeneralUrls.SalesManaBlockStatus = "2";
                sales.IsEnabled = false;
                phone.IsEnabled = false;
                UserDialogs.Instance.HideLoading();
            }
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Built fresh each time the page appears, so coming back from DataForm shows whatever
            // session state the view model loads then.
            custDetailsViewModal = new CustomerDetailsViewModal(Id);
            try
            {

                // The link to the cash outstanding report is shown only for messages that start
                // with one of these two texts.
                if (custDetailsViewModal.Items[0].Message.Contains("Some of your cash customers") || custDetailsViewModal.Items[0].Message.Contains("Some of your cash/credit customers"))
                {
                    infolink.IsVisible = true;
                }
                else
                {
                    infolink.IsVisible = false;
                }
                // Any customer message blocks the customer: it shows the warning and disables
                // sales and phone visits whatever the salesman status is.
                if (!custDetailsViewModal.Items[0].Message.Equals(""))
                {
                    blkImg.IsVisible = true;
                    stkMsg.IsVisible = true;
                    sales.IsEnabled = false;
                    phone.IsEnabled = false;
                }
                else
                {
                    blkImg.IsVisible = false;
                    stkMsg.IsVisible = false;
                    // With no customer message, sales and phone follow the salesman check, which
                    // disables them when the status is "2".
                    sales.IsEnabled = GeneralUrls.SalesManaBlockStatus != "2";
                    phone.IsEnabled = GeneralUrls.SalesManaBlockStatus != "2";
                }
                lblMessage.Text = custDetailsViewModal.Items[0].Message;
                lblCustomer.Text = custDetailsViewModal.Items[0].Customer;
                // A null amount is shown as zero; otherwise the string is parsed in the current
                // culture and formatted with group separators and two decimals, for example
                // 12345.6 becomes 12,345.60 in an English culture.
                CreditLimit.Text = double.Parse(custDetailsViewModal.Items[0].CreditLimit == null ? "0.00" : custDetailsViewModal.Items[0].CreditLimit).ToString("N");
                CreditDays.Text = custDetailsViewModal.Items[0].CreditDays;
                OutStanding.Text = double.Parse(custDetailsViewModal.Items[0].TotalOutstanding == null ? "0.00" : custDetailsViewModal.Items[0].TotalOutstanding).ToString("N");
                AvailBalnce.Text = double.Parse(custDetailsViewModal.Items[0].AvblBalance == null ? "0.00" : custDetailsViewModal.Items[0].AvblBalance).ToString("N");
                AvgSales.Text = double.Parse(custDetailsViewModal.Items[0].AverageSales == null ? "0.00" : custDetailsViewModal.Items[0].AverageSales).ToString("N");
                CollectionTrgt.Text = double.Parse(custDetailsViewModal.Items[0].CollectionTarget == null ? "0.00" : custDetailsViewModal.Items[0].CollectionTarget).ToString("N");
                // Stored in shared state for use after this page.
                GeneralUrls.CollectionTarget= custDetailsViewModal.Items[0].CollectionTarget;
                // IsOpenSession 0 shows Start and leaves the choice open; any other value shows
                // Continue and restores the saved visit type using the same 0/1/2 codes that
                // updateSession writes.
                if (Convert.ToInt32(custDetailsViewModal.Items[0].IsOpenSession) == 0)
                {
                    btnStart.IsVisible = true;
                    btnContinue.IsVisible = false;
                    visittype.IsEnabled = true;
                }
                else
                {
                    btnStart.IsVisible = false;
                    btnContinue.IsVisible = true;
                    if (Convert.ToInt32(custDetailsViewModal.Items[0].VisitType) == 0)
                    {
                        sales.IsChecked = true;
                    }
                    else if (Convert.ToInt32(custDetailsViewModal.Items[0].VisitType) == 1)
                    {
                        collection.IsChecked = true;
                    }
                    else if (Convert.ToInt32(custDetailsViewModal.Items[0].VisitType) == 2)
                    {
                        phone.IsChecked = true;
                    }
                    visittype.IsEnabled = false;
                }
                var tapReport = new TapGestureRecognizer();
                tapReport.Tapped += async (s, e) =>
                {
                    // A positive result from CashOutstandingVM opens the report; zero or less
                    // shows the no-data alert.
                    if ( await this._datas.CashOutstandingVM(custDetailsViewModal.Items[0].CustomerId) > 0)
                    {
                        await Navigation.PushAsync(new CashOutstandingView());
                    }
                    else
                    {
                        await DisplayAlert("Alert", "Currently data not available.Try again!", "Ok");
                    }
                };
                // Cleared first because OnAppearing runs each time the page returns, and this
                // stops a new tap handler being stacked on the link each time.
                infolink.GestureRecognizers.Clear();
                infolink.GestureRecognizers.Add(tapReport);
            }
            catch (Exception e)
            {
                // Any failure, such as an empty Items list or an amount that will not parse, is
                // shown to the user as the full exception text.
                await DisplayAlert("Alert", e.ToString(), "Ok");
            }
        }
        void hamburgerButton_Clicked(object sender, System.EventArgs e)
        {
            this.navigationDrawer.ToggleDrawer();
        }
        void Logout_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage = new MainPage();
        }

        void Customer_SelectionChanged(System.Object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// All three visit types lead to the same startSession call; the only check here is that
        /// one of them is selected.
        /// </summary>
        void BtnStart_Clicked(object sender, System.EventArgs e)
        {
            if(this.sales.IsChecked == true)
            {
                startSession();
            }else if(this.collection.IsChecked == true)
            {
                startSession();
            }else if(this.phone.IsChecked == true)
            {
                startSession();
            }
            else
            {
                DisplayAlert("Alert","Please select purpose of visit","Ok");
                
            }
        }
        private void startSession()
        {
            // The confirmation dialog is awaited on the UI thread; choosing No leaves the session
            // unstarted.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var result = await DisplayAlert("Confirm", "Are you sure want to start session for " + custDetailsViewModal.Items[0].Customer, "Yes", "No");
                if (result)
                {
                    updateSession();
                }
            });
        }
        private async void updateSession()
        {
            try
            {
                // Coordinates are stored as "longitude,latitude"; "0.00,0.00" stays in place when
                // no fix can be obtained.
                string postn = "0.00,0.00";
                var locator = Plugin.Geolocator.CrossGeolocator.Current;
                locator.DesiredAccuracy= 50;
                var position = await locator.GetLastKnownLocationAsync();
                
                if (position != null)
                {
                    // Invariant culture keeps a dot as the decimal mark, so the comma between the
                    // two numbers stays unambiguous, for example "10.5,20.25".
                    postn = position.Longitude.ToString(CultureInfo.InvariantCulture) + "," + position.Latitude.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    postn = "0.00,0.00";
                    if (Plugin.Geolocator.CrossGeolocator.IsSupported)
                    {
                        // With geolocation unsupported the session still starts at 0.00,0.00; with
                        // it supported but off, the user is told to enable GPS and nothing is
                        // saved.
                        if (!locator.IsGeolocationAvailable || !locator.IsGeolocationEnabled)
                        {
                            //not available or enabled
                            await DisplayAlert("Location Alert", "To continue booking,please enable GPS", "Ok");

                            return;
                        }
                        try
                        {
                            // Waits up to ten seconds for a fresh fix; a timeout or error is
                            // ignored and the zero position is kept.
                            position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10), null, true);
                            if (position != null)
                            {
                                postn = position.Longitude.ToString(CultureInfo.InvariantCulture) + "," + position.Latitude.ToString(CultureInfo.InvariantCulture);
                            }
                        }
                        catch(Exception e)
                        {
                          
                        }
                    }
                }

                var guid = Guid.NewGuid();
                
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                {
                    // Visit codes are 0 sales, 1 collection and 2 phone, the same mapping
                    // OnAppearing uses to restore the selection.
                    string visitTypeString = "0";
                    if (this.collection.IsChecked == true)
                    {
                        visitTypeString = "1";
                    }
                    if(this.phone.IsChecked == true)
                    {
                        visitTypeString = "2";
                    }
                    conn.CreateTable<SalesVisitHeaderData>();
                    // Marks the header row open; the start time uses a sortable 24-hour format.
                    // Navigation happens only if a row with this Id was updated.
                    var updatedRows = conn.Execute("update SalesVisitHeaderData set IsOpenSession=1,VisitType=?,PositionCoordinates=?,SessionStartOn=?,VisitId=? where Id=?", visitTypeString, postn, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), guid.ToString(), custDetailsViewModal.Items[0].Id.ToString());
                    if (updatedRows > 0)
                    {
                        conn.CreateTable<SalesVisitHeaderOrderDetails>();
                        // The order-details copy of the header is updated with the same values if
                        // it already exists; otherwise it is created from the header row.
                        var dataHeaderOrderDetails = conn.Query<SalesVisitHeaderOrderDetails>("Select * from SalesVisitHeaderOrderDetails where Id=?", custDetailsViewModal.Items[0].Id.ToString());
                        if (dataHeaderOrderDetails.Count > 0)
                        {
                            conn.Execute("update SalesVisitHeaderOrderDetails set IsOpenSession=1,VisitType=?,PositionCoordinates=?,SessionStartOn=?,VisitId=? where Id=?", visitTypeString, postn, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), guid.ToString(), custDetailsViewModal.Items[0].Id.ToString());
                        }
                        else
                        {
                            // SELECT * copies the header row column by column, so both tables need
                            // the same columns in the same order.
                            conn.Execute("Insert into SalesVisitHeaderOrderDetails SELECT * from SalesVisitHeaderData where Id=?", custDetailsViewModal.Items[0].Id.ToString());
                        }
                        await Navigation.PushAsync(new DataForm(Convert.ToInt32(custDetailsViewModal.Items[0].Id)));
                    }
                }
            }catch(Exception e)
            {
                // Every exception here, including geolocation permission errors and database
                // errors, shows this same permissions message.
                await DisplayAlert("Alert", "You are not granted all permissions for the app.Please grant all the permissions which are requested by Bot App by Go to Settings->Apps->Click on i-Bot ->Permissions->Check All.If it is not resolved the issue and you don't have any pending orders(Confirm it by Pending Order menu.),please uninstall and re-install the app.Make sure you are granted all permissions while re-installing", "Ok");
            }
        }

        async void BtnContinue_Clicked(System.Object sender, System.EventArgs e)
        {
            // When the stored VisitId equals this literal, a new Guid is saved first; DataForm
            // opens only if that update changed a row.
            if (custDetailsViewModal.Items[0].VisitId.Equals("00000000-0000-0000-0000-000000000000"))
            {
                var guid = Guid.NewGuid();
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                {
                    conn.CreateTable<SalesVisitHeaderData>();
                    var updatedRows = conn.Execute("update SalesVisitHeaderData set VisitId=? where Id=?", guid.ToString(), custDetailsViewModal.Items[0].Id.ToString());
                    if (updatedRows > 0)
                    {
                        await Navigation.PushAsync(new DataForm(Convert.ToInt32(custDetailsViewModal.Items[0].Id)));
                    }
                }
            }
            else
            {
                // The session already has a visit id, so the data form opens directly with the
                // customer row's Id.
                await Navigation.PushAsync(new DataForm(Convert.ToInt32(custDetailsViewModal.Items[0].Id)));
            }
        }
    }
}
