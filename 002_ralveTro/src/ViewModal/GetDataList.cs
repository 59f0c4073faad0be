/*
 * Holds string-slicing helpers, a JSON epoch date formatter, two all-string request models, a
 * time-of-day greeting builder and the login view model. The login flow starts in OnSubmit, which
 * asks the server to log the user in. On success it downloads master data once per day and app
 * version, then opens SalesHome. If the server login inserts nothing, it falls back to matching
 * stored credentials in the local SQLite LoginUserData table. The greeting and the login both read
 * and write the local database at App.DatabasePath, and the login also reads and writes shared
 * values such as LogSalesManId and LogCType.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;
using ralveTro.Modal;
using ralveTro.Views;
using static ralveTro.Utils.GeneralUrls;
using ralveTro.Utils;


namespace ralveTro.ViewModal

{
    public static class GetDataList 
    {

        /// <summary>
        /// Returns the text before the first occurrence of a, e.g. "abc-def".Before("-") gives
        /// "abc"; when a is at index 0 the result is also empty, the same as when a is not found.
        /// </summary>
        public static string Before(this string value, string a)
        {
            // Returns empty string if it does not find the string
            int posA = value.IndexOf(a);
            if (posA == -1)
            {
                return "";
            }
            return value.Substring(0, posA);
        }

        /// <summary>
        /// Uses the last occurrence of a, so "a-b-c".After("-") gives "c"; when a ends the string
        /// the result is empty, the same as when a is not found.
        /// </summary>
        public static string After(this string value, string a)
        {
            // Returns empty string if it does not find the string
            int posA = value.LastIndexOf(a);
            if (posA == -1)
            {
                return "";
            }
            int adjustedPosA = posA + a.Length;
            if (adjustedPosA >= value.Length)
            {
                return "";
            }
            return value.Substring(adjustedPosA);
        }

        /// <summary>
        /// Takes the first a and the last b, so any b in between is kept: "[x][y]".Between("[",
        /// "]") gives "x][y".
        /// </summary>
        public static string Between(this string value, string a, string b)
        {
            // Returns empty string if it does not find the substring
            int posA = value.IndexOf(a);
            int posB = value.LastIndexOf(b);
            if (posA == -1)
            {
                return "";
            }
            if (posB == -1)
            {
                return "";
            }
            int adjustedPosA = posA + a.Length;
            // Covers both b sitting right after a and b lying before the end of a, e.g.
            // "ab".Between("a", "b"): posA 0, adjustedPosA 1, posB 1, so it returns "".
            if (adjustedPosA >= posB)
            {
                return "";
            }
            return value.Substring(adjustedPosA, posB - adjustedPosA);
        }

        /// <summary>
        /// Strips the "/Date(...)/" wrapper, reads the rest as milliseconds since 1970-01-01, moves
        /// the result to local time and formats it with resultFormat; e.g. "/Date(86400000)/" is
        /// one day after the epoch in UTC.
        /// </summary>
        public static string JsonEpochDateToDateTime(string jsonEpochDate, string resultFormat)
        {
            string response = string.Empty;

            // Both markers must be present before either is removed; otherwise the string is
            // parsed as it stands.
            if (jsonEpochDate.Contains("/Date(") && jsonEpochDate.Contains(")/"))
            {
                jsonEpochDate = jsonEpochDate.Replace("/Date(", string.Empty).Replace(")/", string.Empty);
            }

            long milliSeconds = 0;
            // A failed parse leaves 0, so non-numeric input, zero and negative (pre-1970) values
            // all return an empty string.
            long.TryParse(jsonEpochDate, out milliSeconds);

            if (milliSeconds > 0)
            {
                DateTime dateTimeStart = new DateTime(1970, 1, 1);

                DateTime converted = dateTimeStart.AddMilliseconds(milliSeconds);

                // The epoch DateTime has Unspecified kind, which ToLocalTime treats as UTC, so the
                // value is shifted from UTC into the device's zone.
                converted = converted.ToLocalTime();

                response = converted.ToString(resultFormat);
            }
            return response;
        }
    }


    /// <summary>
    /// Every property is a string, so numbers, flags and dates for a visit are held in text form.
    /// </summary>
    public class PostData
    {
        public string VisitId { get; set; }

        public string SalesmanId { get; set; }


        public string CustomerId { get; set; }


        public string IsPOSExists { get; set; }


        public string POSDocPath { get; set; }


        public string SessionStartOn { get; set; }


        public string PaymentRemarks { get; set; }


        public string PaymentReminderOn { get; set; }


        public string PositionCoordinates { get; set; }


        public string VisitType { get; set; }


        public string SalesPlanId { get; set; }

        public string RoutePlanId { get; set; }


        public string CreditLimit { get; set; }


        public string CreditDays { get; set; }


        public string OutstandingAmount { get; set; }


        public string AvailableBalance { get; set; }


        public string AverageSales { get; set; }


        public string CollectionTarget { get; set; }


        public string ListType { get; set; }


        public string CompanyType { get; set; }


        public string SessionEndOn { get; set; }


        public string FeedbackId { get; set; }


        public string ExpectedValue { get; set; }


        public string ChequeType { get; set; }

        public string POSRemarks { get; set; }

        public string DeviceType { get; set; }

        public string DeviceOSVersion { get; set; }

        public string AppVersion { get; set; }

        public string SalesFeedback { get; set; }

    }

    /// <summary>
    /// Like PostData, every field is a string, including the detail values in SOFullDetails and
    /// FBDetails.
    /// </summary>
    public class SOItemPostData
    {
        public string CustomerId { get; set; }

        public string SalesManId { get; set; }


        public string WarehouseId { get; set; }


        public string PreparedBy { get; set; }


        public string PaymentTerms { get; set; }


        public string Narration { get; set; }


        public string DeliveryNo { get; set; }


        public string SiteName { get; set; }


        public string LPONo { get; set; }


        public string CType { get; set; }


        public string SOFullDetails { get; set; }


        public string VisitId { get; set; }


        public string AsOnPackageIds { get; set; }


        public string BranchId { get; set; }


        public string DivisionId { get; set; }


        public string SalesSegment { get; set; }


        public string PlaceofSupplyId { get; set; }


        public string PlaceOfJurisdictionId { get; set; }

        public string IsBlocked { get; set; }

        public string FBDetails { get; set; }
    }


    /// <summary>
    /// Builds a greeting from the current hour and the stored user name and caches it in a static
    /// field.
    /// </summary>
    public static class GreetingsViewModal
    {
        /// <summary>
        /// Holds the last label built; if setLabel throws before assigning, the previous value
        /// (null at first) is returned.
        /// </summary>
        public static string GreetingsLabel;

        public static string setLabel()
        {
            try
            {
                DateTime dt = DateTime.Now;
               
                string username = "Guest";
                // CreateTable makes sure the table exists on a fresh database. An empty table
                // makes list[0] throw, the catch swallows that, and GreetingsLabel stays
                // unchanged.
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                {
                    conn.CreateTable<LoginUserData>(CreateFlags.None);
                    var list = conn.Table<LoginUserData>().ToList();
                    username = list[0].UserName.ToUpper();
                }

                // The checks run in order and later matches overwrite earlier ones: at hour 17
                // both ">= 12" and ">= 16" match, so Evening wins. The resulting ranges are 5–11
                // Morning, 12–15 Afternoon, and 16–23 or 0–4 Evening.
                if (dt.Hour < 12 && dt.Hour >= 5)
                {
                    GreetingsLabel = "Good Morning " + username;
                }
                if (dt.Hour >= 12)
                {
                    GreetingsLabel = "Good Afternoon " + username;
                }
                if (dt.Hour >= 16 || dt.Hour < 5)
                {
                    GreetingsLabel = "Good Evening " + username;
                }

            }
            catch (System.Exception)
            {
            }
            return GreetingsLabel;

        }

    }

    /// <summary>
    /// Performs the same conversion as GetDataList.JsonEpochDateToDateTime, with the same
    /// empty-string results for unparsable or non-positive input.
    /// </summary>
    public static class JsonEpochDateToDateTime
    {
        public static string JsonDateToDateTime(string jsonEpochDate, string resultFormat)
        {
            string response = string.Empty;

            if (jsonEpochDate.Contains("/Date(") && jsonEpochDate.Contains(")/"))
            {
                jsonEpochDate = jsonEpochDate.Replace("/Date(", string.Empty).Replace(")/", string.Empty);
            }

            long milliSeconds = 0;
            long.TryParse(jsonEpochDate, out milliSeconds);

            if (milliSeconds > 0)
            {
                DateTime dateTimeStart = new DateTime(1970, 1, 1);

                DateTime converted = dateTimeStart.AddMilliseconds(milliSeconds);

                converted = converted.ToLocalTime();

                response = converted.ToString(resultFormat);
            }
            return response;
        }
    }

    /// <summary>
    /// Exposes bindable UserName and Password and a SubmitCommand that runs OnSubmit.
    /// DisplayInvalidLoginPrompt must be set before a failed offline login, because it is invoked
    /// without a null check.
    /// </summary>
    class LoginViewModel : INotifyPropertyChanged
    {
        public Action DisplayInvalidLoginPrompt;

        private string userName;
        public string UserName
        { 
            get { return userName; }
            set { userName = value;
                // PropertyChanged starts as an empty delegate, so the setters can raise it without
                // a null check.
                PropertyChanged(this, new PropertyChangedEventArgs("UserName"));
            }
        }
        
        private string password;
        public string Password { 
            get { return password; }
            set 
            {
                password = value;
                PropertyChanged(this, new PropertyChangedEventArgs("Password"));
            }
        }
        public ICommand SubmitCommand { get; protected set; }

        /*INotifyPropertyChanged implementation*/
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
       

        /// <summary>
        /// A single GetServerDatas instance serves the login and every download call.
        /// </summary>
        private GetServerDatas _datas = new GetServerDatas();
        
        public LoginViewModel()
        {
            SubmitCommand = new Command(OnSubmit);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; every failure is handled in the catch
        /// below.
        /// </summary>
        public async void OnSubmit()
        {
            try
            {
               
                // A positive count means the server login succeeded; zero or less falls through to
                // the offline credential check.
                int itemsInserted = await _datas.LoginUserData(userName, password);
                if (itemsInserted > 0)
                {
                    using (SQLiteConnection dbconn = new SQLiteConnection(App.DatabasePath, true))
                    {
                        Version myVersion = new Version(DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber());
                        dbconn.CreateTable<AgeingCustomer>(CreateFlags.None);
                        // An AgeingCustomer row stamped with today's date and the current app
                        // version acts as a marker that all downloads are skipped. After an app
                        // update on the same day, no row matches, so the data is reloaded.
                        List<AgeingCustomer> agecust = dbconn.Query<AgeingCustomer>("Select 1 from AgeingCustomer where LastUpdated=? and AppVersion=?", System.DateTime.Now.ToString("yyyy-MM-dd"), myVersion.ToString());

                        if (agecust.Count <= 0)
                        {

                            // A salesman id of 0 skips the salesman-specific downloads, but menus,
                            // trading customers, CType data and the user role are still fetched
                            // below.
                            if (Convert.ToInt32(LogSalesManId) != 0)
                            {
                                await _datas.MasterTableVM(LogSalesManId);
                                // CType "6" selects the Rp variants of the emirate and area lists
                                // and, further down, the RP feedback master.
                                if (LogCType == "6")
                                {
                                    await _datas.GetRpEmirates();
                                    await _datas.GetRpArea();
                                }
                                else
                                {
                                    await _datas.GetEmirates();
                                    await _datas.GetArea();
                                }
                                dbconn.CreateTable<SalesVisitHeaderData>(CreateFlags.None);
                                // Removes only headers with SyncStatus 0 before customer data is
                                // refreshed; rows with any other status are kept.
                                dbconn.Execute("Delete from SalesVisitHeaderData where SyncStatus=?", 0);

                                // Downloads customer data for list type 2 first and then for list
                                // type 1.
                                await _datas.MyCustomerData(LogSalesManId, LogUserId, 2);
                                await _datas.MyCustomerData(LogSalesManId, LogUserId, 1);

                                await _datas.ActivePlanExistsVM(LogSalesManId);
                                await _datas.MyPackageItems(LogSalesManId);
                                
                                // Defaults to "0" when MasterTable is empty; otherwise the first
                                // row's MyWarehouse is used. This read must stay after
                                // MasterTableVM, because the product and package calls below
                                // depend on it.
                                string Warehouse = "0";
                                dbconn.CreateTable<MasterTable>(CreateFlags.None);
                                List<MasterTable> rows = dbconn.Table<MasterTable>().ToList();
                                if (rows.Count > 0)
                                {
                                    Warehouse = rows[0].MyWarehouse;
                                }
                                
                                await _datas.NorsazoProductList(Warehouse);
                                await _datas.PackageItem(LogSalesManId, Warehouse);
                                await _datas.GetPaymentReminder(LogSalesManId);

                                await _datas.MyFeedBack();

                            }

                            await _datas.GetMyMenus();

                            await _datas.GetCustomersForTrading(LogBranchId, LogSalesManId);
                            await _datas.CTypeDataFunction();
                            await _datas.GetLoggedInUserRole();

                            if (LogCType == "6") {
                                await _datas.GetRPFeedbackMaster();
                            }
                        }
                    }

                    // Opens the home page whether or not the downloads ran.
                    Application.Current.MainPage = new NavigationPage(new SalesHome());
                }
                else
                {
                    using (var conn = new SQLiteConnection(App.DatabasePath, true))
                    {
                        conn.CreateTable<LoginUserData>(CreateFlags.None);
                        // The offline check compares the user name and PasswordHash(userName,
                        // password) with stored rows, selecting only the four id columns. If
                        // several rows match, the loop leaves the last row's values.
                        List<LoginUserData> rows = conn.Query<LoginUserData>("select LogUserId,LogSalesManID,LogBranchId,PreparedById from LoginUserData where UserName=? and Password=?", userName, GetServerDatas.PasswordHash(userName, password));
                        if (rows.Count > 0)
                        {
                            foreach (var item in rows)
                            {
                                LogUserId = item.LogUserId;
                                LogSalesManId = item.LogSalesManID;
                                LogBranchId = item.LogBranchId;
                                PreparedById = item.PreparedById;
                            }

                            Application.Current.MainPage = new NavigationPage(new SalesHome());
                        }
                        else
                        {
                            // Neither the server nor the local store accepted the credentials.
                            DisplayInvalidLoginPrompt();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from the server calls, the database or navigation shows this
                // generic alert; data already downloaded in this run stays in the database.
                await Application.Current.MainPage.DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
                
            
        }
    }
}
