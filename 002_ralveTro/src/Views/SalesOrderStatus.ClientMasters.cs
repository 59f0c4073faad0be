/*
 * Shows the sales order status report in a data grid and handles the page's drawer, filter,
 * summary, status and logout actions. CheckClientMasters runs each time the page appears and on
 * each status change. It fetches the report on a worker thread, caches the raw JSON in settings,
 * and binds the grid according to GlobalSettings.successFulCode, sending every UI change through
 * Device.BeginInvokeOnMainThread. Logout_Clicked writes a logout record, updates the machine
 * status and the local LOGS table, then clears the session in GlobalSettings and the saved
 * settings before opening LogInPage.
 */
using Acr.UserDialogs;
using ralveTro.Common;
using ralveTro.ModelClass;
using ralveTro.Utils;
using Plugin.Geolocator;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderStatus : Syncfusion.XForms.Backdrop.SfBackdropPage
    {

        public SalesOrderStatus()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on first show and again whenever the page returns to the top, such as after
        /// ReportSummary, so the report is fetched each time.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            CheckClientMasters();
        }

        /// <summary>
        /// Being async void, callers cannot await it or see its errors, so failures are caught
        /// inside. Overlapping calls each run their own fetch and each bind the grid when done.
        /// </summary>
        public async void CheckClientMasters()
        {
            try
            {
                await Task.Run(() =>
                {
                    List<SOReportModel> soReportList = new List<SOReportModel>();

                    bool printAll = GlobalSettings.PrintAll;
                    bool printHis = GlobalSettings.PrintHis;

                    // Sort and filters are cleared before the new rows arrive, so no earlier sort
                    // or filter applies to them.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        dataGrid.SortColumnDescriptions.Clear();
                        dataGrid.ClearFilters();
                        UserDialogs.Instance.ShowLoading("Loading...");
                    });

                    string userEmpID = string.Empty, AccessActionID = string.Empty;

                    userEmpID = GlobalSettings.EmpID;
                    AccessActionID = GlobalSettings.AccessActionID;
                    try
                    {
                        // One request for the whole report: both dates are now, one filter is
                        // "ALL", the remaining text filters are empty, and the user and access IDs
                        // come from GlobalSettings.
                        string json = new BaseDataService().GetRestData("SalesOrderStatus", "true", printAll, printHis, DateTime.Now, DateTime.Now, "ALL", "", "", "", "", "", "", userEmpID, AccessActionID);

                        soReportList = JSONParser.SalesOrderStatus(json);
                        // The raw JSON is saved under "ReportData" unless the code is 404, so the
                        // last fetched report stays in settings.
                        if (GlobalSettings.successFulCode != (int)HttpStatusCode.NotFound)
                            CrossSettings.Current.AddOrUpdateValue("ReportData", json);
                    }
                    catch (HttpRequestException)
                    {
                        // After a failed HTTP request the code becomes CallCode only while the
                        // list has a selection; otherwise it keeps its earlier value, and that
                        // value picks the branch below.
                        if (listView.SelectedItem != null)
                            GlobalSettings.successFulCode = GlobalOperations.CallCode;
                    }
                    catch (Exception)
                    {
                        // Any other error shows an alert but does not stop the method: the
                        // branches below still run with the list and code in place.
                        Device.BeginInvokeOnMainThread(() => DisplayAlert("Alert", "Something went wrong.Please try again", "Ok"));
                    }

                    // Three outcomes by code: 404 empties the grid, 0 binds the parsed rows, and
                    // anything else shows "Technical Issue" and disables Summary.
                    if (GlobalSettings.successFulCode == (int)HttpStatusCode.NotFound)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            dataGrid.ItemsSource = new List<SOReportModel>();
                        });
                        // A 404 that still parsed rows clears the cached ReportData; with no rows
                        // the cache is left alone.
                        if (soReportList.Count > 0)
                            CrossSettings.Current.AddOrUpdateValue("ReportData", "");
                    }
                    else if (GlobalSettings.successFulCode == 0)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            dataGrid.ItemsSource = soReportList;
                            if (!Summary.IsEnabled)
                                Summary.IsEnabled = true;
                        });
                    }
                    else
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            lblLoading.Text = "Technical Issue";
                            dataGrid.ItemsSource = new List<SOReportModel>();
                            dataGrid.RefreshRows();
                            Summary.IsEnabled = false;
                        });

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        UserDialogs.Instance.HideLoading();
                    });
                });
            }
            catch (Exception)
            {
                // Only errors thrown outside the inner try reach here; hiding the dialog keeps it
                // from staying on screen.
                Device.BeginInvokeOnMainThread(() =>
                {
                   UserDialogs.Instance.HideLoading();
                });

            }
        }

        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            // Only opens the drawer; a click while it is open does nothing, since ToggleDrawer
            // would close it.
            if (!navigationDrawer.IsOpen)
                navigationDrawer.ToggleDrawer();
        }

        private void Filter_Clicked(object sender, EventArgs e)
        {
            // FilterType becomes "SOReport" only when the back layer is about to be shown; hiding
            // it leaves FilterType unchanged.
            if (IsBackLayerRevealed == false)
                FilterType = "SOReport";
            IsBackLayerRevealed = !IsBackLayerRevealed;
        }
        private async void Summary_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ReportSummary());
        }

        #region Dashboard

        void Undelivered_StateChanged(object sender, StateChangedEventArgs e)
        {
            // Only a checked button changes SOStatus, but the reload runs on every state change,
            // checked or unchecked, so switching between the two buttons can start two loads.
            if (e.IsChecked == true)
            {
                SOStatus = "UNDELIVERED";
            }

                CheckClientMasters();
        }


        void Delivered_StateChanged(object sender, StateChangedEventArgs e)
        {
            if (e.IsChecked == true)
            {
                SOStatus = "DELIVERED";
            }

                CheckClientMasters();
        }

        async void Logout_Clicked(System.Object sender, System.EventArgs e)
        {
            var CheckRes = await DisplayAlert("Log Out!", "Are you sure you want to Log Out?", "Yes", "No");
            if (CheckRes)
            {
                // Logout
                Task task = Task.Run(async () =>
                {
                    // The location lookup runs on its own task, which nothing awaits; the log call
                    // below reads Latitude and Longitude whether or not this task has stored them
                    // yet.
                    if (CrossConnectivity.IsSupported)
                    {
                        var location = await GetLocation();
                        GlobalSettings.Latitude = location.Item1;
                        GlobalSettings.Longitude = location.Item2;
                    }
                });

                bool refresh = await new BaseDataService().RestData("Log", "true", Convert.ToInt32(GlobalSettings.EmpID), Convert.ToInt32(GlobalSettings.UserID),
                    GlobalSettings.Staff_sManID, "LOGOUT", Convert.ToInt32(HttpStatusCode.OK), GlobalSettings.LogType, GlobalSettings.RegisterAppID,
                    GlobalSettings.Latitude, GlobalSettings.Longitude, GlobalSettings.Location, GlobalSettings.LogDateTime,
                    Convert.ToInt32(LogOutStatus.Manual), GlobalSettings.RefID, GlobalSettings.RefString, Convert.ToInt32(GlobalSettings.LogID));

                string macAddress = CrossDeviceInfo.Current.Id;

                await new BaseDataService().UpdateMachineStatus(Convert.ToInt32(GlobalSettings.DeviceID), Convert.ToInt32(GlobalSettings.Staff_sManID), macAddress, DateTime.Now, DateTime.Now, (int)LogOutStatus.Manual, GlobalSettings.RegisterAppID);
                // Saved credentials are wiped only when the user did not choose to be remembered.
                if (!GlobalSettings.RememberLogIn)
                {
                    CrossSettings.Current.AddOrUpdateValue<string>("UserEmailID", string.Empty);
                    CrossSettings.Current.AddOrUpdateValue<string>("Password", string.Empty);
                }
                CrossSettings.Current.AddOrUpdateValue<int>("GreenIndicatorValue", 0);
                CrossSettings.Current.AddOrUpdateValue<int>("LogIn", 0);
                // When TscConnected is true, the device selection, connection state, RememberLogIn
                // and BluetoothStatus are written to settings before the session is cleared.
                if (GlobalSettings.TscConnected)
                {
                    CrossSettings.Current.AddOrUpdateValue<string>("SelectedTscDevice", GlobalSettings.SelectedTscDevice);
                    CrossSettings.Current.AddOrUpdateValue<string>("TscConnection", "Connected");
                    CrossSettings.Current.AddOrUpdateValue<bool>("RememberLogIn", GlobalSettings.RememberLogIn);
                    CrossSettings.Current.AddOrUpdateValue<string>("BluetoothStatus", "On");
                }
                await Task.Run(() => new BaseDataService().UpdateDBTable(Convert.ToInt32(HttpStatusCode.OK), (int)Master.LOGS, GlobalSettings.DBInvoiceLocalID));
                GlobalSettings.MenuPage = false;
                navigationDrawer.IsOpen = false;
                GlobalSettings.EmpID = string.Empty; GlobalSettings.UserID = string.Empty; GlobalSettings.Staff_sManID = string.Empty; GlobalSettings.LoginName = string.Empty; GlobalSettings.EmployeeName = string.Empty; GlobalSettings.EmailID = string.Empty; GlobalSettings.PhoneNo = string.Empty; GlobalSettings.Address = string.Empty; GlobalSettings.SelectedMenuItem = "Sales Order Status";

                GlobalSettings.ReportFilterList1 = "";
                GlobalSettings.ReportFilterList2 = "";
                GlobalSettings.ReportFilterList3 = "";

                GlobalSettings.FromDate = DateTime.Now;
                GlobalSettings.ToDate = DateTime.Now;
                GlobalSettings.LoginOut = false;
                GlobalSettings.MenuPage = false;
                GlobalSettings.LoginDataResult = false;
                GlobalSettings.DownloadData = true;
                // The saved connection string and identity are blanked, so settings hold no
                // logged-in user after this.
                CrossSettings.Current.AddOrUpdateValue<string>("Constring", "");
                CrossSettings.Current.AddOrUpdateValue<string>("EmpID", string.Empty);
                CrossSettings.Current.AddOrUpdateValue<string>("UserID", string.Empty);
                CrossSettings.Current.AddOrUpdateValue<string>("LoginName", string.Empty);
                CrossSettings.Current.AddOrUpdateValue<string>("EmployeeName", string.Empty);
                CrossSettings.Current.AddOrUpdateValue<string>("EmailID", string.Empty);
                CrossSettings.Current.AddOrUpdateValue<string>("SetServerDate", DateTime.Now.ToString("MMM-dd-yyyy hh:mm:ss.fff tt"));
                await Navigation.PushAsync(new LogInPage());
            }
        }
        #endregion
    }
}
