/*
 * Pulls lists and reports from the sales web service into the phone's SQLite database, and sends
 * pending sales visits and orders back. Most methods show a loading dialog, GET a URL built from
 * GeneralUrls bases and IDs, unwrap a JSON string field into a typed list, clear the matching
 * table, insert the rows through one reused model object, then hide the dialog. LoginUserData
 * writes the user's IDs into static GeneralUrls fields, and later downloads put those fields into
 * their URLs, so login has to run first. Three report methods split one response into several
 * arrays by marker text. UploadData sends rows whose SyncStatus is 1.
 */
using Acr.UserDialogs;
using ralveTro.Modal;
using ralveTro.Utils;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Globalization;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ralveTro.ViewModal
{
    /// <summary>
    /// Keeps no fetched data in memory; every result goes to the SQLite file at App.DatabasePath.
    /// Each database step opens and disposes its own SQLiteConnection, so each Insert is already in
    /// the file when it returns, not only when the method ends. Methods that are called one after
    /// another on the same instance share the HttpClient below.
    /// </summary>
    public class GetServerDatas
    {
        /// <summary>
        /// Shared by every request this instance makes. No Timeout, base address or headers are set
        /// here, so HttpClient's defaults apply, including the 100-second timeout. GetStringAsync
        /// throws on a non-success status code, and the catch blocks below absorb that exception.
        /// </summary>
        HttpClient client = new HttpClient();
        /// <summary>
        /// Only UploadData writes this. It holds the outcome of the last sales order whose POST
        /// came back with a success status: true if that body contained "true", false otherwise. It
        /// starts false and stays as it was when no order reaches that point.
        /// </summary>
        public bool Result { get; set; }
        public GetServerDatas()
        {
        }

        /// <summary>
        /// Logs in online and records the session for later use. The result is the value of the
        /// last Insert: 1 once a user row is stored. It is 0 when the server's first row does not
        /// report "True", when the list is empty (indexing rootList[0] throws and the catch handles
        /// it), or when the request or parsing fails. Besides the table row, a successful login
        /// fills the static GeneralUrls IDs and puts the password in SecureStorage.
        /// </summary>
        public async Task<int> LoginUserData(string username, string password)
        {
            // One instance is reused for every row the server returns, so its fields are
            // overwritten on each pass before it is inserted again.
            LoginUserData userdetails = new LoginUserData();
            int itemsInserted = 0;
            try
            {
                UserDialogs.Instance.ShowLoading("Login...");
                // Both parts are escaped with Uri.EscapeDataString, so a slash or space cannot
                // split or break the path. For example, "a/b c" becomes "a%2Fb%20c". The password
                // travels as a path segment after the user name, separated by "/".
                var responselong = await client.GetStringAsync(GeneralUrls.url + Uri.EscapeDataString(username) + "/" + Uri.EscapeDataString(password));
                // The response is a JSON object whose LoginResult field is itself a JSON string
                // holding an array. It therefore takes two deserializations: first into
                // UserDetails, then into the list of LoginUserData rows. Every download below uses
                // this same double unwrapping.
                var rootObj = JsonConvert.DeserializeObject<UserDetails>(responselong);
                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<LoginUserData>>(rootObj.LoginResult);
                // Only the first row decides success. The comparison is an ordinal, case-sensitive
                // match, so "true" or "TRUE" would be treated as failure, and the stored login
                // table is left untouched.
                if (rootList[0].Success.Equals("True"))
                {
                    // The old login rows are cleared only after a successful answer, so a failed
                    // online login keeps the previous user's stored row and hash in place.
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<LoginUserData>();
                        conn.DeleteAll<LoginUserData>();
                    }
                    // The server usually returns one row. With several rows, each is inserted, and
                    // the GeneralUrls statics and the return value end up reflecting the last one.
                    foreach (LoginUserData items in rootList)
                    {
                        userdetails.Success = items.Success;
                        userdetails.LogUserId = items.LogUserId;
                        userdetails.LogBranchId = items.LogBranchId;
                        userdetails.LogSalesManID = items.LogSalesManID;
                        userdetails.LogCType = items.LogCType;
                        // The name is taken from what the user typed, not from the server, so it
                        // matches what PasswordHash used as salt.
                        userdetails.UserName = username;
                        // Only the derived hash goes into the table. An offline check has to call
                        // PasswordHash with the same user name and compare the Base64 strings.
                        userdetails.Password = PasswordHash(username, password);
                        userdetails.PreparedById = items.PreparedById;
                        userdetails.IsMD = items.IsMD;
                        using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                        {
                            conn.CreateTable<LoginUserData>();
                            itemsInserted = conn.Insert(userdetails);
                            // These statics are process-wide. GetEmirates, GetLoggedInUserRole,
                            // the package, product and report downloads, and MyCustomerData all
                            // read them when building URLs or rows, so they act on whichever user
                            // logged in last.
                            GeneralUrls.LogUserId = items.LogUserId;
                            GeneralUrls.LogSalesManId = items.LogSalesManID;
                            GeneralUrls.LogBranchId = items.LogBranchId;
                            GeneralUrls.LogCType = items.LogCType;
                            GeneralUrls.PreparedById = items.PreparedById;
                            GeneralUrls.IsMDCheck = items.IsMD;
                            // The plain password goes to the platform secure store under the key
                            // "Password", and is written again for each row in the loop.
                            await SecureStorage.SetAsync("Password", password);
                        }
                    }
                }
                // Reached only on the success path. The catch below hides the dialog too, so
                // neither outcome leaves the spinner visible.
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            // The exception is dropped, so the caller can tell success from failure only by 0
            // versus a positive count.
            return itemsInserted;
        }

        // The password as the phone's database keeps it: PBKDF2 salted with the user name (after a fixed prefix, as
        // the salt takes at least 8 bytes), so the offline login can check it and the plain password is not stored.
        public static string PasswordHash(string username, string password)
        {
            // A null password hashes as if it were empty. A null user name gives the salt
            // "ralveTro:" alone, because C# string concatenation treats null as empty. The output
            // is 32 derived bytes with 10,000 iterations. Base64 turns 32 bytes into 44
            // characters, since 32 bytes make 11 three-byte groups, 11 × 4 = 44, with one padding
            // "=". Changing the prefix, the iteration count or the length makes every stored hash
            // stop matching.
            using (var pbkdf2 = new Rfc2898DeriveBytes(password ?? "", Encoding.UTF8.GetBytes("ralveTro:" + username), 10000))
            {
                return Convert.ToBase64String(pbkdf2.GetBytes(32));
            }
        }


        /// <summary>
        /// Replaces the EmiratesTable contents with the server's list for the current company type.
        /// It returns 1 when at least one row was inserted, and 0 for an empty list or any failure.
        /// </summary>
        public async Task<int> GetEmirates()
        {
            EmiratesTable emirates = new EmiratesTable();
            int itemsInserted = 0;
            try
            {
                UserDialogs.Instance.ShowLoading("Syncing Data...");
                // LogCType is appended straight onto region_url with no separator, so the base URL
                // itself has to end where the ID belongs.
                var responselong = await client.GetStringAsync(GeneralUrls.region_url + GeneralUrls.LogCType);
                var rootObj = JsonConvert.DeserializeObject<Region>(responselong);
                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<EmiratesTable>>(rootObj.GetEmiratesResult);
                // The table is cleared only after the download and both deserializations have
                // succeeded. A network or JSON error therefore leaves the previous emirates in
                // place rather than an empty table.
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<EmiratesTable>();
                    conn.DeleteAll<EmiratesTable>();
                    // If the inner JSON is "null", rootList is null and this foreach throws after
                    // DeleteAll has run. The table is then left empty and the catch returns 0.
                    foreach (EmiratesTable items in rootList)
                    {
                        // Only MasterId and Name are copied. Any other columns EmiratesTable has
                        // keep whatever the reused instance already holds.
                        emirates.MasterId = items.MasterId;
                        emirates.Name = items.Name;
                        itemsInserted = conn.Insert(emirates);
                    }
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            return itemsInserted;
        }

        /// <summary>
        /// Refreshes the UserRoles table for the user stored by the last login, copying only Roleid
        /// from each server row. The return value follows the same 1-or-0 pattern as GetEmirates.
        /// </summary>
        public async Task<int> GetLoggedInUserRole()
        {
            UserRoles roles = new UserRoles();
            int itemsInserted = 0;
            try
            {
                UserDialogs.Instance.ShowLoading("Syncing Data...");
                // Depends on GeneralUrls.LogUserId. Before any login has set it, the ID part of
                // the URL is whatever that static holds.
                var responselong = await client.GetStringAsync(GeneralUrls.get_userroles + GeneralUrls.LogUserId);
                var rootObj = JsonConvert.DeserializeObject<GetUserRoles>(responselong);
                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<UserRoles>>(rootObj.GetUserRolesResult);
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<UserRoles>();
                    conn.DeleteAll<UserRoles>();
                    foreach (UserRoles items in rootList)
                    {
                        roles.Roleid = items.Roleid;
                        itemsInserted = conn.Insert(roles);
                    }
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            return itemsInserted;
        }


        /// <summary>
        /// Replaces SubCategoryTable with the sub-categories for the logged-in salesman and company
        /// type.
        /// </summary>
        public async Task<int> GetSalesManWiseSubCategory()
        {
            SubCategoryTable subcategory = new SubCategoryTable();
            int itemsInserted = 0;
            try
            {
                UserDialogs.Instance.ShowLoading("Syncing Data...");
                // Unlike the region and area URLs, this one adds its own separators, giving
                // get_subcategory + "/" + salesman ID + "/" + company type.
                var responselong = await client.GetStringAsync(GeneralUrls.get_subcategory + "/" + GeneralUrls.LogSalesManId + "/" + GeneralUrls.LogCType);
                var rootObj = JsonConvert.DeserializeObject<SubCategoryClass>(responselong);
                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<SubCategoryTable>>(rootObj.GetSalesManWiseSubCategoryResult);
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<SubCategoryTable>();
                    conn.DeleteAll<SubCategoryTable>();
                    foreach (SubCategoryTable items in rootList)
                    {
                        subcategory.MasterId = items.MasterId;
                        subcategory.Name = items.Name;
                        itemsInserted = conn.Insert(subcategory);
                    }
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            return itemsInserted;
        }

        /// <summary>
        /// Same clear-and-refill as GetEmirates, applied to AreaTable, with area_url followed
        /// directly by the company type.
        /// </summary>
        public async Task<int> GetArea()
        {
            AreaTable area = new AreaTable();
            int itemsInserted = 0;
            try
            {
                UserDialogs.Instance.ShowLoading("Syncing Data...");
                var responselong = await client.GetStringAsync(GeneralUrls.area_url + GeneralUrls.LogCType);
                var rootObj = JsonConvert.DeserializeObject<Area>(responselong);
                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<AreaTable>>(rootObj.GetAreasResult);
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<AreaTable>();
                    conn.DeleteAll<AreaTable>();
                    foreach (AreaTable items in rootList)
                    {
                        area.MasterId = items.MasterId;
                        area.Name = items.Name;
                        itemsInserted = conn.Insert(area);
                    }
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            return itemsInserted;
        }


        /// <summary>
        /// Same pattern again for RpAreaTable, with a separate rparea_url endpoint and its own
        /// GetRpAreasResult wrapper field.
        /// </summary>
        public async Task<int> GetRpArea()
        {
            RpAreaTable area = new RpAreaTable();
            int itemsInserted = 0;
            try
            {
                UserDialogs.Instance.ShowLoading("Syncing Data...");
                var responselong = await client.GetStringAsync(GeneralUrls.rparea_url + GeneralUrls.LogCType);
                var rootObj = JsonConvert.DeserializeObject<RpArea>(responselong);
                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<RpAreaTable>>(rootObj.GetRpAreasResult);
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<RpAreaTable>();
                    conn.DeleteAll<RpAreaTable>();
                    foreach (RpAreaTable items in rootList)
                    {
                        area.MasterId = items.MasterId;
                        area.Name = items.Name;
                        itemsInserted = conn.Insert(area);
                    }
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            return itemsInserted;
        }

        /// <summary>
        /// Same pattern for RpEmiratesTable, fed from rpregion_url and the GetRpEmiratesResult
        /// wrapper.
        /// </summary>
        public async Task<int> GetRpEmirates()
        {
            RpEmiratesTable emirates = new RpEmiratesTable();
            int itemsInserted = 0;
            try
            {
                UserDialogs.Instance.ShowLoading("Syncing Data...");
                var responselong = await client.GetStringAsync(GeneralUrls.rpregion_url + GeneralUrls.LogCType);
                var rootObj = JsonConvert.DeserializeObject<RpRegion>(responselong);
                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<RpEmiratesTable>>(rootObj.GetRpEmiratesResult);
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<RpEmiratesTable>();
                    conn.DeleteAll<RpEmiratesTable>();
                    foreach (RpEmiratesTable items in rootList)
                    {
                        emirates.MasterId = items.MasterId;
                        emirates.Name = items.Name;
                        itemsInserted = conn.Insert(emirates);
                    }
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            return itemsInserted;
        }

        /// <summary>
        /// Replaces CTypeData with the company types the server lists for the logged-in salesman.
        /// Only the CType value of each row is kept.
        /// </summary>
        public async Task<int> CTypeDataFunction()
        {
            CTypeData ctype = new CTypeData();
            int itemsInserted = 0;
            try
            {
                UserDialogs.Instance.ShowLoading("Syncing Data...");
                // This request is keyed by salesman only. LogCType plays no part here, unlike the
                // other reference downloads.
                var responselong = await client.GetStringAsync(GeneralUrls.get_ctype_url + "/" + GeneralUrls.LogSalesManId);
                var rootObj = JsonConvert.DeserializeObject<CTypeDataResultOutPut>(responselong);
                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<CTypeData>>(rootObj.CTypeDataResult);
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<CTypeData>();
                    conn.DeleteAll<CTypeData>();
                    foreach (CTypeData items in rootList)
                    {
                        ctype.CType = items.CType;
                        itemsInserted = conn.Insert(ctype);
                    }
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            return itemsInserted;
        }

        /// <summary>
        /// Adds the salesman's customer list for one list type as new SalesVisitHeaderData rows.
        /// Existing rows are neither deleted nor updated, so local visit data already recorded for
        /// a customer survives a re-sync. Server fields are copied and the local-only fields are
        /// set to fixed starting values. The result is 1 once any new row was inserted, and 0 when
        /// every customer already had a row or the sync failed.
        /// </summary>
        public async Task<int> MyCustomerData(string logSalesManId, string logUserId, int type)
        {
            SalesVisitHeaderData salesVisitHeaderData = new SalesVisitHeaderData();
            int itemsInserted = 0;
            try
            {
                // Holds the day of the month, 1 to 31, taken when the sync starts. For example, on
                // the 17th every new row gets WeekNo 17.
                int weekNo = DateTime.Now.Day;
                // Reads the app version through the platform service. new Version throws on text
                // that is not a dotted number, which the catch turns into a return of 0 before any
                // request is sent.
                var version = new Version(DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber());
                UserDialogs.Instance.ShowLoading("Syncing Data...");
                // The list type is part of the URL and is also stored in ListType and CustType
                // below, so the same customer can hold one row per type.
                var responselong = await client.GetStringAsync(GeneralUrls.cust_list_url + logSalesManId + "/" + type.ToString() + "/" + GeneralUrls.LogCType);
                var rootObj = JsonConvert.DeserializeObject<CustomerList>(responselong);
                // The list comes from the GetMyCustomersListResult string inside the outer object,
                // using the same two-step unwrapping as the other downloads.
                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<SalesVisitHeaderData>>(rootObj.GetMyCustomersListResult);
                foreach (SalesVisitHeaderData items in rootList)
                {
                    salesVisitHeaderData.VisitId = items.VisitId;
                    salesVisitHeaderData.SalesmanId = logSalesManId;
                    // Throws FormatException when the stored company type is not an integer. That
                    // ends the whole sync through the catch, keeping the rows inserted so far.
                    salesVisitHeaderData.CompanyType = Convert.ToInt32(GeneralUrls.LogCType);
                    salesVisitHeaderData.CustomerId = items.CustomerId;
                    salesVisitHeaderData.IsPOSExists = "0";
                    salesVisitHeaderData.POSDocPath = "";
                    salesVisitHeaderData.PaymentRemarks = "";
                    salesVisitHeaderData.PaymentFeedback = "0";
                    // These three use the current culture's default date and time text, while
                    // ActivityDate below uses a fixed "yyyy-MM-dd HH:mm:ss" pattern. Code that
                    // parses them back has to expect both forms.
                    salesVisitHeaderData.PaymentReminderOn = DateTime.Now.ToString();
                    salesVisitHeaderData.SessionStartOn = DateTime.Now.ToString();
                    salesVisitHeaderData.SessionEndOn = DateTime.Now.ToString();
                    salesVisitHeaderData.ActivityDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    // The session, payment and follow-up fields start empty or zero. Later screens
                    // fill them in before the row is flagged for upload.
                    salesVisitHeaderData.PositionCoordinates = "0.00,0.00";
                    salesVisitHeaderData.RoutePlanId = items.RoutePlanId;
                    salesVisitHeaderData.VisitType = "0";
                    salesVisitHeaderData.SalesPlanId = "00000000-0000-0000-0000-000000000000";
                    salesVisitHeaderData.ExpectedAmount = "0";
                    salesVisitHeaderData.ChequeType = "1";
                    salesVisitHeaderData.POSRemarks = "";
                    salesVisitHeaderData.CreditLimit = items.CreditLimit;
                    salesVisitHeaderData.CreditDays = items.CreditDays;
                    salesVisitHeaderData.TotalOutstanding = items.TotalOutstanding;
                    salesVisitHeaderData.AvblBalance = items.AvblBalance;
                    salesVisitHeaderData.AverageSales = items.AverageSales;
                    salesVisitHeaderData.CollectionTarget = items.CollectionTarget;
                    salesVisitHeaderData.CollectedAmount = "0";
                    salesVisitHeaderData.ReceiptNos = "0";
                    salesVisitHeaderData.IsVisitClosed = items.IsVisitClosed;
                    salesVisitHeaderData.ListType = type.ToString();
                    salesVisitHeaderData.GMNotes = "";
                    salesVisitHeaderData.FollowUpBy = logUserId;
                    salesVisitHeaderData.FollowUpType = "0";
                    salesVisitHeaderData.IsVisitRequired = "0";
                    salesVisitHeaderData.IsFollowUpClosed = "0";
                    salesVisitHeaderData.ParentVisitId = "0";
                    salesVisitHeaderData.AssigneeId = "0";
                    salesVisitHeaderData.IsSystemGenerated = "0";
                    // Stores the day-of-month value computed before the loop, so all rows from one
                    // sync share it.
                    salesVisitHeaderData.WeekNo = weekNo;
                    salesVisitHeaderData.IsBlocked = "false";
                    // 0 keeps the row out of UploadData, which only sends rows with SyncStatus 1.
                    // A freshly downloaded customer is never posted back until something marks it.
                    salesVisitHeaderData.SyncStatus = 0;
                    salesVisitHeaderData.Customer = items.Customer;
                    salesVisitHeaderData.IsVisited = items.IsVisited;
                    salesVisitHeaderData.SalesMan = items.SalesMan;
                    salesVisitHeaderData.Area = items.Area;
                    salesVisitHeaderData.SalesTarget = items.SalesTarget;
                    salesVisitHeaderData.PendingSO = items.PendingSO;
                    salesVisitHeaderData.IsOpenSession = items.IsOpenSession;
                    salesVisitHeaderData.IsPlannedToday = items.IsPlannedToday;
                    salesVisitHeaderData.CustType = type;
                    salesVisitHeaderData.Message = items.Message;
                    salesVisitHeaderData.LastUpdated = DateTime.Now.ToString("yyyy-MM-dd");
                    // The device idiom, OS version and app version travel with the visit when it
                    // is uploaded later. UploadData copies these three into the post.
                    salesVisitHeaderData.DeviceType = DeviceInfo.Idiom.ToString();
                    salesVisitHeaderData.DeviceOSVersion = DeviceInfo.Version.ToString();
                    salesVisitHeaderData.AppVersion = version.ToString();
                    salesVisitHeaderData.BlockSales = items.BlockSales;
                    salesVisitHeaderData.SalesFeedback = "";
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<SalesVisitHeaderData>();
                        // The duplicate check is keyed on CustomerId and CustType, with parameters
                        // bound through "?". A customer already stored under this list type is
                        // skipped, so server changes to its balances or flags do not reach that
                        // row.
                        if (conn.Query<SalesVisitHeaderData>("Select 1 from SalesVisitHeaderData where CustomerId=? and CustType=?", items.CustomerId, type).Count <= 0)
                        {
                            // itemsInserted is assigned only on insert. It becomes 1 at the first
                            // new row and stays 1 even if later customers are skipped.
                            itemsInserted = conn.Insert(salesVisitHeaderData);
                        }
                    }
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            return itemsInserted;
        }

        /// <summary>
        /// Makes no server call: it empties AgeingCustomer and stores a single placeholder row. The
        /// return value is 1 when that insert succeeds.
        /// </summary>
        public async Task<int> GetCustomersForTrading(string BranchId, string SalesmanId)
        {
            AgeingCustomer ageingCustomer = new AgeingCustomer();
            int itemsInserted = 0;
            // Sits outside the try, unlike the version read in MyCustomerData. A bad version
            // string or missing IAppVersionAndBuild service throws to the caller before the
            // loading dialog appears.
            var version = new Version(DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber());
            try
            {
                UserDialogs.Instance.ShowLoading("Syncing Data...");
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<AgeingCustomer>();
                    conn.DeleteAll<AgeingCustomer>();
                }
                // The lone row has MasterId 0 and the name "No Name", stamped with today's
                // "yyyy-MM-dd" date and the app version.
                ageingCustomer.MasterId = 0;
                ageingCustomer.Name = "No Name";
                ageingCustomer.LastUpdated = DateTime.Now.ToString("yyyy-MM-dd");
                ageingCustomer.AppVersion = version.ToString();
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<AgeingCustomer>();
                    itemsInserted = conn.Insert(ageingCustomer);
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            return itemsInserted;
        }

        /// <summary>
        /// Replaces PackagesList with the salesman's packages for the current company type. It
        /// returns true in every case, including a failed download, so callers cannot detect errors
        /// from the result.
        /// </summary>
        public async Task<bool> MyPackageItems(string logSalesManId)
        {
            PackagesList pkgList = new PackagesList();
            try
            {
                UserDialogs.Instance.ShowLoading("Syncing Data...");
                var responselong = await client.GetStringAsync(GeneralUrls.my_packages_url + logSalesManId + "/" + GeneralUrls.LogCType);
                var rootObj = JsonConvert.DeserializeObject<GetMyPackages>(responselong);
                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<PackagesList>>(rootObj.GetMyPackagesResult);
                // The table is cleared in its own connection before the loop. An exception while
                // inserting leaves it partly filled with the rows written so far.
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<PackagesList>();
                    conn.DeleteAll<PackagesList>();
                }
                foreach (PackagesList items in rootList)
                {
                    pkgList.PackageId = items.PackageId;
                    pkgList.PackageName = items.PackageName;
                    pkgList.PackageType = items.PackageType;
                    // BoolVal is reset to false for every package, whatever the server sends. It
                    // is a local flag, not server data.
                    pkgList.BoolVal = false;
                    pkgList.MinQty = items.MinQty;
                    pkgList.MinQty2 = items.MinQty2;
                    pkgList.DiscountPercentage = items.DiscountPercentage;
                    pkgList.SubCategoryId = items.SubCategoryId;
                    pkgList.SubCategoryId2 = items.SubCategoryId2;
                    pkgList.Unit = items.Unit;
                    pkgList.Unit2 = items.Unit2;
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<PackagesList>();
                        conn.Insert(pkgList);
                    }
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            return true;
        }

        /// <summary>
        /// Replaces GetQuickFollowupCustomers with the salesman's follow-up list, normalising the
        /// money fields. It returns true in all cases.
        /// </summary>
        public async Task<bool> GetPaymentReminder(string logSalesManId)
        {
            GetQuickFollowupCustomers followupCustomer = new GetQuickFollowupCustomers();
            try
            {
                UserDialogs.Instance.ShowLoading("Syncing Data...");
                var responselong = await client.GetStringAsync(GeneralUrls.get_followup_customer_url + logSalesManId + "/" + GeneralUrls.LogCType);
                var rootObj = JsonConvert.DeserializeObject<GetQuickFollowupCustomersListOutPut>(responselong);
                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<GetQuickFollowupCustomers>>(rootObj.GetQuickFollowupCustomersListResult);
                // Clearing happens before the emptiness check, so an empty server list still wipes
                // the old follow-ups.
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<GetQuickFollowupCustomers>();
                    conn.DeleteAll<GetQuickFollowupCustomers>();
                }
                if (rootList.Count > 0)
                {
                    foreach (GetQuickFollowupCustomers items in rootList)
                    {
                        followupCustomer.CustomerId = items.CustomerId;
                        followupCustomer.Customer = items.Customer;
                        followupCustomer.Branch = items.Branch;
                        followupCustomer.CType = items.CType;
                        followupCustomer.CreditDays = items.CreditDays;
                        // The server value is parsed with invariant rules, so "1234.5" is read as
                        // 1234.5. It is then written with the pattern "0.00", giving "1234.50".
                        // That output uses the current culture's decimal separator. A null or
                        // non-numeric amount throws and stops the loop.
                        followupCustomer.CreditLimit = double.Parse(items.CreditLimit, CultureInfo.InvariantCulture).ToString("0.00");
                        followupCustomer.TotalOutstanding = double.Parse(items.TotalOutstanding, CultureInfo.InvariantCulture).ToString("0.00");
                        followupCustomer.AvblBalance = double.Parse(items.AvblBalance, CultureInfo.InvariantCulture).ToString("0.00");
                        followupCustomer.CollectionTarget = double.Parse(items.CollectionTarget, CultureInfo.InvariantCulture).ToString("0.00");
                        followupCustomer.IsVisited = items.IsVisited;
                        followupCustomer.SalesManID = items.SalesManID;
                        followupCustomer.SalesMan = items.SalesMan;
                        followupCustomer.AssigneeId = items.AssigneeId;
                        followupCustomer.Assignee = items.Assignee;
                        followupCustomer.VisitId = items.VisitId;
                        followupCustomer.IsVisitClosed = items.IsVisitClosed;
                        followupCustomer.Company = items.Company;
                        followupCustomer.ActivityDate = items.ActivityDate;
                        followupCustomer.ParentVisitId = items.ParentVisitId;
                        followupCustomer.IsOpenSession = items.IsOpenSession;
                        followupCustomer.Status = items.Status;
                        followupCustomer.FollowUpBy = items.FollowUpBy;
                        followupCustomer.FollowUpByName = items.FollowUpByName;
                        followupCustomer.Remarks = items.Remarks;
                        followupCustomer.FeedbackId = items.FeedbackId;
                        followupCustomer.FeedbackName = items.FeedbackName;
                        followupCustomer.ReminderOn = items.ReminderOn;
                        followupCustomer.ChequeType = items.ChequeType;
                        followupCustomer.ChequeTypeName = items.ChequeTypeName;
                        // ExpectedAmount gets the same parse-and-format step as the four balance
                        // fields above.
                        followupCustomer.ExpectedAmount = double.Parse(items.ExpectedAmount, CultureInfo.InvariantCulture).ToString("0.00");
                        followupCustomer.BadCaseStatus = items.BadCaseStatus;
                        followupCustomer.RecordType = items.RecordType;
                        // Rows always start with UpdatedStatus 0, the local marker that no edit
                        // has been made to this follow-up yet.
                        followupCustomer.UpdatedStatus = 0;
                        using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                        {
                            conn.CreateTable<GetQuickFollowupCustomers>();
                            conn.Insert(followupCustomer);
                        }
                    }
                }

                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            return true;
        }

        /// <summary>
        /// Replaces ActivePlanExists with the server's IsExists and PlanId rows for the salesman.
        /// It returns true in all cases.
        /// </summary>
        public async Task<bool> ActivePlanExistsVM(string logSalesManId)
        {
            ActivePlanExists planExists = new ActivePlanExists();
            try
            {
                UserDialogs.Instance.ShowLoading("Syncing Data...");
                // The salesman ID is the only path part. No company type is sent.
                var responselong = await client.GetStringAsync(GeneralUrls.get_plan_exists_url + logSalesManId);
                var rootObj = JsonConvert.DeserializeObject<IsActivePlanExistsDetails>(responselong);
                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<ActivePlanExists>>(rootObj.IsActivePlanExistsResult);
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<ActivePlanExists>();
                    conn.DeleteAll<ActivePlanExists>();
                    foreach (ActivePlanExists items in rootList)
                    {
                        planExists.IsExists = items.IsExists;
                        planExists.PlanId = items.PlanId;
                        conn.Insert(planExists);
                    }
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            return true;
        }

        /// <summary>
        /// Refreshes MasterTable with the salesman's warehouse and place-of-supply values. It shows
        /// no loading dialog, so it can run without disturbing a spinner another sync has up. Any
        /// failure is ignored and true is returned.
        /// </summary>
        public async Task<bool> MasterTableVM(string logSalesManId)
        {
            MasterTable master = new MasterTable();
            try
            {
                var responselong = await client.GetStringAsync(GeneralUrls.get_masters_url + logSalesManId + "/" + GeneralUrls.LogCType);
                var rootObj = JsonConvert.DeserializeObject<MasterTableDetails>(responselong);
                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<MasterTable>>(rootObj.GetMastersResult);
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    // The clear sits after a successful download and parse, inside the same
                    // connection as the inserts, so a failed request keeps the previous values.
                    conn.CreateTable<MasterTable>();
                    conn.DeleteAll<MasterTable>();
                    foreach (MasterTable items in rootList)
                    {
                        master.MyWarehouse = items.MyWarehouse;
                        master.PlaceOfSupply = items.PlaceOfSupply;
                        conn.Insert(master);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return true;
        }

        /// <summary>
        /// Replaces the FeedBack table with the general feedback list. The URL carries no IDs, so
        /// the list does not depend on who is logged in.
        /// </summary>
        public async Task<bool> MyFeedBack()
        {
            FeedBack fdkList = new FeedBack();
            try
            {
                UserDialogs.Instance.ShowLoading("Syncing Data...");
                var responselong = await client.GetStringAsync(GeneralUrls.feedback_url);
                var rootObj = JsonConvert.DeserializeObject<GetFeedbacks>(responselong);
                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<FeedBack>>(rootObj.GetFeedbackMasterResult);
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<FeedBack>();
                    conn.DeleteAll<FeedBack>();
                }
                foreach (FeedBack items in rootList)
                {
                    fdkList.FeedbackId = items.FeedbackId;
                    fdkList.Feedback = items.Feedback;
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<FeedBack>();
                        conn.Insert(fdkList);
                    }
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            return true;
        }

        /// <summary>
        /// Replaces MenuItems with the menus allowed for the logged-in user, storing each MenuName
        /// with its URL.
        /// </summary>
        public async Task<bool> GetMyMenus()
        {
            MenuItems menuItem = new MenuItems();
            try
            {
                UserDialogs.Instance.ShowLoading("Syncing Data...");
                // A "/" is added between get_my_menu_url and the user ID taken from the last
                // login.
                var responselong = await client.GetStringAsync(GeneralUrls.get_my_menu_url + "/" + GeneralUrls.LogUserId);
                var rootObj = JsonConvert.DeserializeObject<GetMyMenusResultOutPut>(responselong);
                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<MenuItems>>(rootObj.GetMyMenusResult);
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<MenuItems>();
                    conn.DeleteAll<MenuItems>();
                }
                foreach (MenuItems items in rootList)
                {
                    menuItem.MenuName = items.MenuName;
                    menuItem.URL = items.URL;
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<MenuItems>();
                        conn.Insert(menuItem);
                    }
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            return true;
        }

        /// <summary>
        /// Replaces CashOutstanding with the open invoices of one customer for the current company
        /// type. It returns 1 when at least one invoice was stored and 0 otherwise.
        /// </summary>
        public async Task<int> CashOutstandingVM(string CustomerID)
        {
            CashOutstanding outstanding = new CashOutstanding();
            int itemsInserted = 0;
            try
            {
                // This and the other per-customer or report downloads use the "Please wait..."
                // text rather than "Syncing Data...".
                UserDialogs.Instance.ShowLoading("Please wait...");
                var responselong = await client.GetStringAsync(GeneralUrls.get_cash_outstanding_url + CustomerID + "/" + GeneralUrls.LogCType);
                var rootObj = JsonConvert.DeserializeObject<CashOutstandingDetails>(responselong);
                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<CashOutstanding>>(rootObj.CashOutstandingResult);
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<CashOutstanding>();
                    // Only one customer's invoices are kept at a time. Calling this for another
                    // customer drops the previous customer's rows.
                    conn.DeleteAll<CashOutstanding>();
                    foreach (CashOutstanding items in rootList)
                    {
                        outstanding.MasterId = items.MasterId;
                        outstanding.CustomerName = items.CustomerName;
                        outstanding.VoucherNo = items.VoucherNo;
                        // The raw InvoiceDate is passed through
                        // GetDataList.JsonEpochDateToDateTime with the pattern "yyyy-MM-dd", and
                        // the stored text is what that helper returns.
                        outstanding.InvoiceDate = GetDataList.JsonEpochDateToDateTime(items.InvoiceDate, "yyyy-MM-dd");
                        outstanding.Balance = items.Balance;
                        outstanding.ElapsedDays = items.ElapsedDays;
                        outstanding.CreditDays = items.CreditDays;
                        outstanding.LPONo = items.LPONo;
                        conn.CreateTable<CashOutstanding>();
                        itemsInserted = conn.Insert(outstanding);
                    }
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            return itemsInserted;
        }

        /// <summary>
        /// Replaces RPFeedbackMasterTable with the feedback list from get_rpfeedback_url, keeping
        /// FeedbackId, Feedback and Status. It returns 1 or 0 like the other counted downloads.
        /// </summary>
        public async Task<int> GetRPFeedbackMaster()
        {
            RPFeedbackMasterTable fdkList = new RPFeedbackMasterTable();
            int itemsInserted = 0;
            try
            {
                UserDialogs.Instance.ShowLoading("Please wait...");
                var responselong = await client.GetStringAsync(GeneralUrls.get_rpfeedback_url);
                var rootObj = JsonConvert.DeserializeObject<RPFeedbackMaster>(responselong);
                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<RPFeedbackMasterTable>>(rootObj.GetRPFeedbackMasterResult);
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<RPFeedbackMasterTable>();
                    conn.DeleteAll<RPFeedbackMasterTable>();
                    foreach (RPFeedbackMasterTable items in rootList)
                    {
                        fdkList.FeedbackId = items.FeedbackId;
                        fdkList.Feedback = items.Feedback;
                        fdkList.Status = items.Status;
                        conn.CreateTable<RPFeedbackMasterTable>();
                        itemsInserted = conn.Insert(fdkList);
                    }
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            return itemsInserted;
        }

        /// <summary>
        /// Replaces NorsazoProductList with the items sellable from one warehouse for the current
        /// company type and salesman. Ordering fields are reset to their starting state. It returns
        /// true in all cases.
        /// </summary>
        public async Task<bool> NorsazoProductList(string warehouseId)
        {
            NorsazoProductList product = new NorsazoProductList();
            try
            {
                UserDialogs.Instance.ShowLoading("Syncing Data...");
                var responselong = await client.GetStringAsync(GeneralUrls.norsazo_product_url + warehouseId + "/" + GeneralUrls.LogCType + "/" + GeneralUrls.LogSalesManId);
                var rootObj = JsonConvert.DeserializeObject<GetNorsazoProducts>(responselong);
                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<NorsazoProductList>>(rootObj.GetSellingItemsResult);
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<NorsazoProductList>();
                    conn.DeleteAll<NorsazoProductList>();
                }
                foreach (NorsazoProductList items in rootList)
                {
                    product.MasterId = items.MasterId;
                    product.Name = items.Name;
                    product.BaseUnit = items.BaseUnit;
                    product.UnitId = items.UnitId;
                    product.Rate = items.Rate;
                    // Keeps the server's rate next to Rate, so Rate can be changed locally while
                    // the original figure stays on the row.
                    product.OriginalRate = items.Rate;
                    product.AvailableStock = items.AvailableStock;
                    // The image path is built from the item ID alone. For MasterId 42 it is
                    // service_domain followed by "Images/42.jpg", so service_domain must end with
                    // a slash.
                    product.Image = $"{GeneralUrls.service_domain}" + "Images/" + items.MasterId + ".jpg";
                    product.Quantity = "0";
                    product.Colors = "#ffffff";
                    product.PackageType = "0";
                    product.MinQty = "0";
                    // The stock figure doubles as the upper quantity limit, while the minimum
                    // starts at "0".
                    product.MaxQty = items.AvailableStock;
                    product.PackageItemId = "00000000-0000-0000-0000-000000000000";
                    product.SubCategoryId = items.SubCategoryId;
                    product.SubCategoryOrder = 0;
                    product.IsFiltered = false;
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<NorsazoProductList>();
                        conn.Insert(product);
                    }
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            return true;
        }

        /// <summary>
        /// Replaces PackageItem with the contents of the salesman's packages at one warehouse,
        /// copying the server rows field by field. It returns true in all cases.
        /// </summary>
        public async Task<bool> PackageItem(string logSalesManId, string warehouseId)
        {
            PackageItem pkgItem = new PackageItem();
            try
            {
                UserDialogs.Instance.ShowLoading("Syncing Data...");
                // A "/" goes after package_item_url, then salesman, warehouse and company type,
                // each separated by "/".
                var responselong = await client.GetStringAsync(GeneralUrls.package_item_url + "/" + logSalesManId + "/" + warehouseId + "/" + GeneralUrls.LogCType);
                var rootObj = JsonConvert.DeserializeObject<GetPackageItem>(responselong);
                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<PackageItem>>(rootObj.GetPackageItemsResult);
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<PackageItem>();
                    conn.DeleteAll<PackageItem>();
                }
                foreach (PackageItem items in rootList)
                {
                    pkgItem.PackageId = items.PackageId;
                    pkgItem.PackageItemId = items.PackageItemId;
                    pkgItem.ProductId = items.ProductId;
                    pkgItem.ProductName = items.ProductName;
                    pkgItem.BaseUnit = items.BaseUnit;
                    pkgItem.Quantity = items.Quantity;
                    pkgItem.Rate = items.Rate;
                    pkgItem.IsFOC = items.IsFOC;
                    pkgItem.ISActive = items.ISActive;
                    pkgItem.IsPackage = items.IsPackage;
                    pkgItem.AvailableStock = items.AvailableStock;
                    pkgItem.MinQty = items.MinQty;
                    pkgItem.MaxQty = items.MaxQty;
                    pkgItem.SpecialRate = items.SpecialRate;
                    pkgItem.PackageType = items.PackageType;
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<PackageItem>();
                        conn.Insert(pkgItem);
                    }
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            return true;
        }

        /// <summary>
        /// Downloads a combined ageing report and stores six sections in six tables, but only when
        /// ageingType is "1"; any other type returns 0 after the split. The result counts rows: the
        /// main section contributes the value of its last insert, and each later section adds its
        /// own inserts. With 5 main, 3 monthly, 2 slab, 4 collection, 6 product and 1 due row, that
        /// gives 1 + 3 + 2 + 4 + 6 + 1 = 17.
        /// </summary>
        public async Task<int> AgeingDetailsData(string CustomerId, string ageingType, string LogSalesManId, string ComapnyType,
            string ProductId, string BranchId, string WarehouseId, string PaymentModeId, string DivisionId, string ReportStartDate, string ReportEndDate)
        {
            // Shown before the try, and hidden once after the catch, so the dialog closes on both
            // paths.
            UserDialogs.Instance.ShowLoading("Please wait...");
            AgeingDetailsTable ageingItem = new AgeingDetailsTable();
            MonthlyAgeingTable monthlyItem = new MonthlyAgeingTable();
            SlabAgeingTable slabItem = new SlabAgeingTable();
            MonthlyCollectionAgeingTable collectionItem = new MonthlyCollectionAgeingTable();
            ProductAgeingTable productItem = new ProductAgeingTable();
            DueDataAgeingTable dueItem = new DueDataAgeingTable();
            int itemsInserted = 0;
            try
            {
                // All eleven filters are placed into the path in a fixed order, separated by "/".
                // None is escaped, so each value has to be path-safe text, such as IDs and dates
                // without slashes.
                var responselong = await client.GetStringAsync(GeneralUrls.get_ageing_url + CustomerId + "/" + ageingType + "/" + LogSalesManId + "/" + ComapnyType
                    + "/" + ProductId + "/" + BranchId + "/" + WarehouseId + "/" + PaymentModeId + "/" + DivisionId + "/" + ReportStartDate + "/" + ReportEndDate);
                var rootObj = JsonConvert.DeserializeObject<GetAgeingDetailsFull>(responselong);
                // GetAgeingDetailsFullResult is one string holding all sections, split below by
                // the marker names "monthAgeing", "slabData", "monthColl", "productWise" and
                // "dueData" in that order.
                string fullResult = rootObj.GetAgeingDetailsFullResult;
                // The main section is the text before "monthAgeing", with 13 characters trimmed
                // from its start. The next line trims 3 from its end, leaving the JSON array that
                // is deserialized later.
                string mainAgeingPart = GetDataList.Before(fullResult, "monthAgeing").Remove(0, 13);
                string mainAgeing = mainAgeingPart.Remove(mainAgeingPart.Length - 3, 3);//For main
                // Each middle section lies between its own marker and the next one. Three
                // characters come off the front and three off the back, so a piece of length 50
                // keeps the 44 characters at positions 3 to 46. A piece shorter than the trim
                // throws, and the method returns 0.
                string monthAgeingPart = GetDataList.Between(fullResult, "monthAgeing", "slabData").Remove(0, 3);
                string monthAgeing = monthAgeingPart.Remove(monthAgeingPart.Length - 3, 3);//For month ageing
                string slabDataPart = GetDataList.Between(fullResult, "slabData", "monthColl").Remove(0, 3);
                string slabData = slabDataPart.Remove(slabDataPart.Length - 3, 3);//For slab ageing
                string monthCollPart = GetDataList.Between(fullResult, "monthColl", "productWise").Remove(0, 3);
                string monthColl = monthCollPart.Remove(monthCollPart.Length - 3, 3);//For monthly collection ageing
                // The last section has no following marker, so it is cut with After and only two
                // characters are trimmed from its end instead of three.
                string dueDataPart = GetDataList.After(fullResult, "dueData").Remove(0, 3);
                string dueData = dueDataPart.Remove(dueDataPart.Length - 2, 2);//For due data ageing
                // The product section is cut after the due section in code, but in the response it
                // sits between "productWise" and "dueData".
                string productWisePart = GetDataList.Between(fullResult, "productWise", "dueData").Remove(0, 3);
                string productWise = productWisePart.Remove(productWisePart.Length - 3, 3);//For Product wise
                if (ageingType.Equals("1"))
                {
                    System.Collections.Generic.List<AgeingDetailsTable> rootListMainAgeing = JsonConvert.DeserializeObject<System.Collections.Generic.List<AgeingDetailsTable>>(mainAgeing);
                    //For Main Details
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<AgeingDetailsTable>();
                        // Each section's table is cleared just before its own rows are inserted.
                        // An exception part-way leaves earlier sections refreshed and later ones
                        // still holding old data.
                        conn.DeleteAll<AgeingDetailsTable>();
                    }
                    foreach (AgeingDetailsTable items in rootListMainAgeing)
                    {
                        ageingItem.CustomerId = items.CustomerId;
                        ageingItem.CustomerName = items.CustomerName;
                        ageingItem.SalesMan = items.SalesMan;
                        ageingItem.Branch = items.Branch;
                        ageingItem.WareHouse = items.WareHouse;
                        ageingItem.CreditDays = items.CreditDays;
                        ageingItem.ElapsedDays = items.ElapsedDays;
                        ageingItem.DueDays = items.DueDays;
                        ageingItem.CollectionMonth = items.CollectionMonth;
                        ageingItem.Status = items.Status;
                        ageingItem.CollCuttOffDate = items.CollCuttOffDate;
                        ageingItem.InvoiceDate = items.InvoiceDate;
                        ageingItem.VoucherNo = items.VoucherNo;
                        ageingItem.LPONo = items.LPONo;
                        // Each bucket is read with invariant rules, with a missing value counted
                        // as "0.00", and written with "N". That gives two decimals with group
                        // separators in the current culture, so "1234.5" becomes "1,234.50" under
                        // an English culture.
                        ageingItem.ZeroToThirty = Convert.ToDouble(items.ZeroToThirty ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                        ageingItem.ThirtyOneToSixty = Convert.ToDouble(items.ThirtyOneToSixty ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                        ageingItem.SixtyOneToNinty = Convert.ToDouble(items.SixtyOneToNinty ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                        ageingItem.NintyOneToOneTwenty = Convert.ToDouble(items.NintyOneToOneTwenty ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                        ageingItem.OneTwentyOneToOneFifty = Convert.ToDouble(items.OneTwentyOneToOneFifty ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                        ageingItem.OneFiftyOneToOneEighty = Convert.ToDouble(items.OneFiftyOneToOneEighty ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                        ageingItem.OneEightyOneToThreeSixtyFive = Convert.ToDouble(items.OneEightyOneToThreeSixtyFive ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                        ageingItem.GreaterThanThreeSixty = Convert.ToDouble(items.GreaterThanThreeSixty ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                        ageingItem.NetAmount = Convert.ToDouble(items.NetAmount ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                        ageingItem.CompanyType = items.CompanyType;
                        ageingItem.CumulativeSum = items.CumulativeSum;
                        ageingItem.OnAccount = items.OnAccount;
                        ageingItem.UnAdjusted = items.UnAdjusted;
                        ageingItem.PDCInHand = items.PDCInHand;
                        ageingItem.DueAmount = items.DueAmount;
                        ageingItem.OverDueAmount = items.OverDueAmount;
                        ageingItem.CollectionTarget = items.CollectionTarget;
                        using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                        {
                            conn.CreateTable<AgeingDetailsTable>();
                            // Assignment, not addition. After this loop the count is 1 if any main
                            // row was stored, and the later sections add to that.
                            itemsInserted = conn.Insert(ageingItem);
                        }
                    }
                    //For Month Ageing Details
                    System.Collections.Generic.List<MonthlyAgeingTable> rootListMonthAgeing = JsonConvert.DeserializeObject<System.Collections.Generic.List<MonthlyAgeingTable>>(monthAgeing);
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<MonthlyAgeingTable>();
                        conn.DeleteAll<MonthlyAgeingTable>();
                    }
                    foreach (MonthlyAgeingTable items in rootListMonthAgeing)
                    {
                        monthlyItem.RptPeriod = items.RptPeriod;
                        // Monthly rows keep RptPeriod, Column1 and Column2 as received. Only
                        // NetBalance is reformatted.
                        monthlyItem.NetBalance = Convert.ToDouble(items.NetBalance ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                        monthlyItem.Column1 = items.Column1;
                        monthlyItem.Column2 = items.Column2;
                        using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                        {
                            conn.CreateTable<MonthlyAgeingTable>();
                            // From here on each Insert result is added, so these sections count
                            // row by row.
                            itemsInserted = itemsInserted + conn.Insert(monthlyItem);
                        }
                    }
                    //For Slab Ageing Details
                    System.Collections.Generic.List<SlabAgeingTable> rootListSlabData = JsonConvert.DeserializeObject<System.Collections.Generic.List<SlabAgeingTable>>(slabData);
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<SlabAgeingTable>();
                        conn.DeleteAll<SlabAgeingTable>();
                    }
                    foreach (SlabAgeingTable items in rootListSlabData)
                    {
                        // Slab rows hold a period label and a net balance formatted like the
                        // monthly ones.
                        slabItem.RptPeriod = items.RptPeriod;
                        slabItem.NetBalance = Convert.ToDouble(items.NetBalance ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                        using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                        {
                            conn.CreateTable<SlabAgeingTable>();
                            itemsInserted = itemsInserted + conn.Insert(slabItem);
                        }
                    }
                    //For Monthly Collection Details
                    System.Collections.Generic.List<MonthlyCollectionAgeingTable> rootListCollData = JsonConvert.DeserializeObject<System.Collections.Generic.List<MonthlyCollectionAgeingTable>>(monthColl);
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<MonthlyCollectionAgeingTable>();
                        conn.DeleteAll<MonthlyCollectionAgeingTable>();
                    }
                    foreach (MonthlyCollectionAgeingTable items in rootListCollData)
                    {
                        // Collection rows keep DueMonth as sent and format DueAmount with "N".
                        collectionItem.DueMonth = items.DueMonth;
                        collectionItem.DueAmount = Convert.ToDouble(items.DueAmount ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                        using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                        {
                            conn.CreateTable<MonthlyCollectionAgeingTable>();
                            itemsInserted = itemsInserted + conn.Insert(collectionItem);
                        }
                    }
                    //For Product Details
                    System.Collections.Generic.List<ProductAgeingTable> rootListProductData = JsonConvert.DeserializeObject<System.Collections.Generic.List<ProductAgeingTable>>(productWise);
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<ProductAgeingTable>();
                        conn.DeleteAll<ProductAgeingTable>();
                    }
                    foreach (ProductAgeingTable items in rootListProductData)
                    {
                        // Product rows pair a category with its balance, formatted the same way.
                        productItem.ProductCategory = items.ProductCategory;
                        productItem.Balance = Convert.ToDouble(items.Balance ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                        using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                        {
                            conn.CreateTable<ProductAgeingTable>();
                            itemsInserted = itemsInserted + conn.Insert(productItem);
                        }
                    }
                    //For Due Data Ageing
                    System.Collections.Generic.List<DueDataAgeingTable> rootListDueData = JsonConvert.DeserializeObject<System.Collections.Generic.List<DueDataAgeingTable>>(dueData);
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<DueDataAgeingTable>();
                        conn.DeleteAll<DueDataAgeingTable>();
                    }
                    foreach (DueDataAgeingTable items in rootListDueData)
                    {
                        // Due-data amounts are copied unformatted, unlike the other sections, so
                        // they keep whatever text the server sent.
                        using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                        {
                            dueItem.CustomerName = items.CustomerName;
                            dueItem.CreditDays = items.CreditDays;
                            dueItem.PaymentTerms = items.PaymentTerms;
                            dueItem.SalesMan = items.SalesMan;
                            dueItem.DueAmount = items.DueAmount;
                            dueItem.OverDueAmount = items.OverDueAmount;
                            dueItem.CollectionTarget = items.CollectionTarget;
                            dueItem.CDCAmt = items.CDCAmt;
                            dueItem.PDCAmt = items.PDCAmt;
                            dueItem.PaymentMethod = items.PaymentMethod;
                            conn.CreateTable<DueDataAgeingTable>();
                            itemsInserted = itemsInserted + conn.Insert(dueItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            UserDialogs.Instance.HideLoading();
            // A failure before the first insert yields 0. A failure later returns the partial
            // count.
            return itemsInserted;
        }

        /// <summary>
        /// Downloads a sales-order status report with four sections and stores each in its own
        /// table, appending a "Total: " row to each. The return value is 1 from the main section's
        /// final insert plus one for every row, total rows included, in the three summary tables.
        /// </summary>
        public async Task<int> GetSalesOrderStatusData(string CustomerID, string SalesManID, string BranchID, string WareHouseID, string CompanyType,
            string ProductID, string ReportStartDate, string ReportEndDate, string IsIncludeInterBranch, string CategoryId, string SubCategoryId,
            string LinkingType, string CustomerBlockStatus, string DivisionId)
        {
            UserDialogs.Instance.ShowLoading("Please wait...");
            int itemsInserted = 0;
            SalesOrderStatusTable salesorderstatus = new SalesOrderStatusTable();
            CustomerStatusTable customerstatus = new CustomerStatusTable();
            SalesmanWiseCustomerStatusTable salesmanwise = new SalesmanWiseCustomerStatusTable();
            SalesOrderStatusSummaryTable salesorderstatussummery = new SalesOrderStatusSummaryTable();
            // Running sums of the main rows' raw numbers. They are added before formatting, so the
            // totals do not carry the rounding of the "N" text.
            double qty = 0, gross = 0, net = 0, invqty = 0, invgross = 0, invnet = 0, balqty = 0, balamt = 0, balgross = 0;
            try
            {
                // Fourteen filters go into the path in a fixed order, separated by "/" and not
                // escaped.
                var responselong = await client.GetStringAsync(GeneralUrls.get_sales_order_status_url + CustomerID + "/" + SalesManID + "/" + BranchID + "/" +
                    WareHouseID + "/" + CompanyType + "/" + ProductID + "/" + ReportStartDate + "/" + ReportEndDate + "/" + IsIncludeInterBranch + "/" + CategoryId
                    + "/" + SubCategoryId + "/" + LinkingType + "/" + CustomerBlockStatus + "/" + DivisionId);
                var rootObj = JsonConvert.DeserializeObject<GetSalesOrderStatusFullOutPut>(responselong);
                string fullResult = rootObj.GetSalesOrderStatusFullResult;
                // The main rows are the text before "summaryData", trimmed 13 characters at the
                // front and 3 at the back, as in the ageing report.
                string mainPart = GetDataList.Before(fullResult, "summaryData").Remove(0, 13);
                string main = mainPart.Remove(mainPart.Length - 3, 3);//For main
                // The status summary sits between "statusSummaryData" and "salesManSummaryData",
                // with 3 characters trimmed from each end.
                string statusSummaryPart = GetDataList.Between(fullResult, "statusSummaryData", "salesManSummaryData").Remove(0, 3);
                string statussummary = statusSummaryPart.Remove(statusSummaryPart.Length - 3, 3);
                // The order summary lies between "summaryData" and "statusSummaryData", so in the
                // response it comes before the status summary that the code cuts first.
                string summaryPart = GetDataList.Between(fullResult, "summaryData", "statusSummaryData").Remove(0, 3);
                string summary = summaryPart.Remove(summaryPart.Length - 3, 3);
                // The salesman summary is last, cut with After and trimmed 2 characters from its
                // end.
                string salesmanSummaryPart = GetDataList.After(fullResult, "salesManSummaryData").Remove(0, 3);
                string salesmansummary = salesmanSummaryPart.Remove(salesmanSummaryPart.Length - 2, 2);
                System.Collections.Generic.List<SalesOrderStatusTable> mainList = JsonConvert.DeserializeObject<System.Collections.Generic.List<SalesOrderStatusTable>>(main);
                //For Main Details
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<SalesOrderStatusTable>();
                    conn.DeleteAll<SalesOrderStatusTable>();
                }
                foreach (SalesOrderStatusTable items in mainList)
                {
                    salesorderstatus.SOVoucherNo = items.SOVoucherNo;
                    // A missing date falls back to today. The text is parsed with the current
                    // culture and rewritten as a three-letter month, two-digit day and four-digit
                    // year joined by "-".
                    salesorderstatus.SalesOrderDate = Convert.ToDateTime(items.SalesOrderDate ?? DateTime.Now.ToString("yyyy-MM-dd")).ToString("MMM-dd-yyyy");
                    salesorderstatus.SalesMan = items.SalesMan;
                    salesorderstatus.Warehouse = items.Warehouse;
                    salesorderstatus.Branch = items.Branch;
                    salesorderstatus.CustomerName = items.CustomerName;
                    salesorderstatus.ProductName = items.ProductName;
                    salesorderstatus.SOUnit = items.SOUnit;
                    salesorderstatus.SOTransQty = items.SOTransQty;
                    // SORate, SOGross, INVGross, BalanceAmt, SONetAmount, INVNetAmount and
                    // BalanceGross are reformatted with "N". Quantities, INVRate and BalanceNet
                    // are stored as received. A null in any reformatted field throws.
                    salesorderstatus.SORate = double.Parse(items.SORate, CultureInfo.InvariantCulture).ToString("N");
                    salesorderstatus.SOGross = double.Parse(items.SOGross, CultureInfo.InvariantCulture).ToString("N");
                    salesorderstatus.INVVoucherNo = items.INVVoucherNo;
                    salesorderstatus.INVDate = items.INVDate;
                    salesorderstatus.INVUnit = items.INVUnit;
                    salesorderstatus.INVQty = items.INVQty;
                    salesorderstatus.INVRate = items.INVRate;
                    salesorderstatus.INVGross = double.Parse(items.INVGross, CultureInfo.InvariantCulture).ToString("N");
                    salesorderstatus.BalanceQty = items.BalanceQty;
                    salesorderstatus.BalanceUnit = items.BalanceUnit;
                    salesorderstatus.BalanceAmt = double.Parse(items.BalanceAmt, CultureInfo.InvariantCulture).ToString("N");
                    salesorderstatus.IsPartial = items.IsPartial;
                    salesorderstatus.Linked = items.Linked;
                    salesorderstatus.Status = items.Status;
                    salesorderstatus.GetStatus = items.GetStatus;
                    salesorderstatus.IsInterBranch = items.IsInterBranch;
                    salesorderstatus.LastUpdatedOn = items.LastUpdatedOn;
                    salesorderstatus.SONetAmount = double.Parse(items.SONetAmount, CultureInfo.InvariantCulture).ToString("N");
                    salesorderstatus.INVNetAmount = double.Parse(items.INVNetAmount, CultureInfo.InvariantCulture).ToString("N");
                    salesorderstatus.LPONo = items.LPONo;
                    salesorderstatus.BalanceGross = double.Parse(items.BalanceGross, CultureInfo.InvariantCulture).ToString("N");
                    salesorderstatus.BalanceNet = items.BalanceNet;
                    salesorderstatus.BlockedStatus = items.BlockedStatus;
                    salesorderstatus.BlockedReason = items.BlockedReason;
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<SalesOrderStatusTable>();
                        itemsInserted = conn.Insert(salesorderstatus);
                    }
                    // Quantities and amounts are added from the original strings. For gross values
                    // "100.5" and "200", gross becomes 300.5 and later shows as "300.50".
                    qty = qty + double.Parse(items.SOTransQty, CultureInfo.InvariantCulture);
                    gross = gross + double.Parse(items.SOGross, CultureInfo.InvariantCulture);
                    net = net + double.Parse(items.SONetAmount, CultureInfo.InvariantCulture);
                    invqty = invqty + double.Parse(items.INVQty, CultureInfo.InvariantCulture);
                    invgross = invgross + double.Parse(items.INVGross, CultureInfo.InvariantCulture);
                    invnet = invnet + double.Parse(items.INVNetAmount, CultureInfo.InvariantCulture);
                    balqty = balqty + double.Parse(items.BalanceQty, CultureInfo.InvariantCulture);
                    balamt = balamt + double.Parse(items.BalanceAmt, CultureInfo.InvariantCulture);
                    balgross = balgross + double.Parse(items.BalanceGross, CultureInfo.InvariantCulture);
                }
                // The same object is reused for the totals row. Every text field is blanked, so
                // nothing from the last real order leaks into it.
                salesorderstatus.SOVoucherNo = "";
                salesorderstatus.SalesOrderDate = "";
                salesorderstatus.SalesMan = "";
                salesorderstatus.Warehouse = "";
                salesorderstatus.Branch = "";
                salesorderstatus.CustomerName = "";
                // The label goes in ProductName, the column that reads as the row's title, while
                // the sums fill the quantity and amount columns.
                salesorderstatus.ProductName = "Total: ";
                salesorderstatus.SOUnit = "";
                salesorderstatus.SOTransQty = qty.ToString("N");
                salesorderstatus.SORate = "";
                salesorderstatus.SOGross = gross.ToString("N");
                salesorderstatus.INVVoucherNo = "";
                salesorderstatus.INVDate = "";
                salesorderstatus.INVUnit = "";
                salesorderstatus.INVQty = invqty.ToString("N");
                salesorderstatus.INVRate = "";
                salesorderstatus.INVGross = invgross.ToString("N");
                salesorderstatus.BalanceQty = balqty.ToString("N");
                salesorderstatus.BalanceUnit = "";
                salesorderstatus.BalanceAmt = balamt.ToString("N");
                salesorderstatus.IsPartial = "";
                salesorderstatus.Linked = "";
                salesorderstatus.Status = "";
                salesorderstatus.GetStatus = "";
                salesorderstatus.IsInterBranch = "";
                salesorderstatus.LastUpdatedOn = "";
                salesorderstatus.SONetAmount = net.ToString("N");
                salesorderstatus.INVNetAmount = invnet.ToString("N");
                salesorderstatus.LPONo = "";
                salesorderstatus.BalanceGross = balgross.ToString("N");
                salesorderstatus.BalanceNet = "";
                salesorderstatus.BlockedStatus = "";
                salesorderstatus.BlockedReason = "";
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<SalesOrderStatusTable>();
                    // Assignment again: the count restarts at 1 here, and the summary sections
                    // below add to it.
                    itemsInserted = conn.Insert(salesorderstatus);
                }
                //For Status Summary
                double totalcount = 0, totalsovalue = 0;
                // Status summary rows carry a blocked status, a count and an SO value. Their total
                // row adds both counts and values.
                System.Collections.Generic.List<CustomerStatusTable> statussummaryList = JsonConvert.DeserializeObject<System.Collections.Generic.List<CustomerStatusTable>>(statussummary);
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<CustomerStatusTable>();
                    conn.DeleteAll<CustomerStatusTable>();
                }
                foreach (CustomerStatusTable items in statussummaryList)
                {
                    customerstatus.BlockedStatus = items.BlockedStatus;
                    customerstatus.Count = items.Count;
                    customerstatus.SOValue = double.Parse(items.SOValue, CultureInfo.InvariantCulture).ToString("N");
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<CustomerStatusTable>();
                        itemsInserted = itemsInserted + conn.Insert(customerstatus);
                    }
                    // Counts are parsed and summed as doubles, so counts of 3 and 4 make a total
                    // written as "7.00" by "N".
                    totalcount = totalcount + double.Parse(items.Count, CultureInfo.InvariantCulture);
                    totalsovalue = totalsovalue + double.Parse(items.SOValue, CultureInfo.InvariantCulture);
                }
                // As in the main section, the reused object becomes the totals row by changing
                // only the label and the summed fields.
                customerstatus.BlockedStatus = "Total: ";
                customerstatus.Count = totalcount.ToString("N");
                customerstatus.SOValue = totalsovalue.ToString("N");
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<CustomerStatusTable>();
                    itemsInserted = itemsInserted + conn.Insert(customerstatus);
                }
                //For Salesman Summary
                double blocked = 0, open = 0, total = 0, blockedsovalue = 0, opensovalue = 0, totalpendingsovalue = 0;
                // Each salesman row is formatted and stored, and its blocked, open and total
                // counts and SO values feed six running sums for the totals row.
                System.Collections.Generic.List<SalesmanWiseCustomerStatusTable> salesmansummaryList = JsonConvert.DeserializeObject<System.Collections.Generic.List<SalesmanWiseCustomerStatusTable>>(salesmansummary);
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<SalesmanWiseCustomerStatusTable>();
                    conn.DeleteAll<SalesmanWiseCustomerStatusTable>();
                }
                foreach (SalesmanWiseCustomerStatusTable items in salesmansummaryList)
                {
                    salesmanwise.SalesMan = items.SalesMan;
                    salesmanwise.Blocked = items.Blocked;
                    salesmanwise.Open = items.Open;
                    salesmanwise.Total = items.Total;
                    salesmanwise.BlockedSO = double.Parse(items.BlockedSO, CultureInfo.InvariantCulture).ToString("N");
                    salesmanwise.OpenSO = double.Parse(items.OpenSO, CultureInfo.InvariantCulture).ToString("N");
                    salesmanwise.TotalPendingSO = double.Parse(items.TotalPendingSO, CultureInfo.InvariantCulture).ToString("N");
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<SalesmanWiseCustomerStatusTable>();
                        itemsInserted = itemsInserted + conn.Insert(salesmanwise);
                    }
                    blocked = blocked + double.Parse(items.Blocked, CultureInfo.InvariantCulture);
                    open = open + double.Parse(items.Open, CultureInfo.InvariantCulture);
                    total = total + double.Parse(items.Total, CultureInfo.InvariantCulture);
                    blockedsovalue = blockedsovalue + double.Parse(items.BlockedSO, CultureInfo.InvariantCulture);
                    opensovalue = opensovalue + double.Parse(items.OpenSO, CultureInfo.InvariantCulture);
                    totalpendingsovalue = totalpendingsovalue + double.Parse(items.TotalPendingSO, CultureInfo.InvariantCulture);
                }
                // The totals row labels SalesMan "Total: " and writes the six sums with "N",
                // counts included.
                salesmanwise.SalesMan = "Total: ";
                salesmanwise.Blocked = blocked.ToString("N");
                salesmanwise.Open = open.ToString("N");
                salesmanwise.Total = total.ToString("N");
                salesmanwise.BlockedSO = blockedsovalue.ToString("N");
                salesmanwise.OpenSO = opensovalue.ToString("N");
                salesmanwise.TotalPendingSO = totalpendingsovalue.ToString("N");
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<SalesmanWiseCustomerStatusTable>();
                    itemsInserted = itemsInserted + conn.Insert(salesmanwise);
                }
                //For Summary Details
                double ordamt = 0, invamt = 0, cloamt = 0, balamount = 0;
                // Per-customer ordered, invoiced, closed and balance amounts, with a totals row
                // that leaves CustomerId and SalesMan empty.
                System.Collections.Generic.List<SalesOrderStatusSummaryTable> summaryList = JsonConvert.DeserializeObject<System.Collections.Generic.List<SalesOrderStatusSummaryTable>>(summary);
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<SalesOrderStatusSummaryTable>();
                    conn.DeleteAll<SalesOrderStatusSummaryTable>();
                }
                foreach (SalesOrderStatusSummaryTable items in summaryList)
                {
                    salesorderstatussummery.CustomerId = items.CustomerId;
                    salesorderstatussummery.CustomerName = items.CustomerName;
                    salesorderstatussummery.SalesMan = items.SalesMan;
                    salesorderstatussummery.OrderedAmount = double.Parse(items.OrderedAmount, CultureInfo.InvariantCulture).ToString("N");
                    salesorderstatussummery.InvoicedAmount = double.Parse(items.InvoicedAmount, CultureInfo.InvariantCulture).ToString("N");
                    salesorderstatussummery.ClosedAmount = double.Parse(items.ClosedAmount, CultureInfo.InvariantCulture).ToString("N");
                    salesorderstatussummery.BalanceAmount = double.Parse(items.BalanceAmount, CultureInfo.InvariantCulture).ToString("N");
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<SalesOrderStatusSummaryTable>();
                        itemsInserted = itemsInserted + conn.Insert(salesorderstatussummery);
                    }
                    ordamt = ordamt + double.Parse(items.OrderedAmount, CultureInfo.InvariantCulture);
                    invamt = invamt + double.Parse(items.InvoicedAmount, CultureInfo.InvariantCulture);
                    cloamt = cloamt + double.Parse(items.ClosedAmount, CultureInfo.InvariantCulture);
                    balamount = balamount + double.Parse(items.BalanceAmount, CultureInfo.InvariantCulture);
                }
                salesorderstatussummery.CustomerId = "";
                salesorderstatussummery.CustomerName = "Total: ";
                salesorderstatussummery.SalesMan = "";
                salesorderstatussummery.OrderedAmount = ordamt.ToString("N");
                salesorderstatussummery.InvoicedAmount = invamt.ToString("N");
                salesorderstatussummery.ClosedAmount = cloamt.ToString("N");
                salesorderstatussummery.BalanceAmount = balamount.ToString("N");
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<SalesOrderStatusSummaryTable>();
                    itemsInserted = itemsInserted + conn.Insert(salesorderstatussummery);
                }

            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            UserDialogs.Instance.HideLoading();
            // After an exception the dialog's hide call runs in the catch and again here. The
            // count reflects whatever was inserted before the failure.
            return itemsInserted;
        }

        /// <summary>
        /// Sends every visit header flagged SyncStatus 1 and then its unsent sales orders. A header
        /// whose own post is rejected keeps its flag and is retried on the next call. It returns
        /// true in every case; Result gives the outcome of the last order. One SQLite connection
        /// stays open across all the awaited posts.
        /// </summary>
        public async Task<bool> UploadData()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    System.Collections.Generic.List<SalesVisitHeaderData> headerList = new System.Collections.Generic.List<SalesVisitHeaderData>();
                    conn.CreateTable<SalesVisitHeaderData>();
                    // SyncStatus 1 is the upload queue. Rows downloaded by MyCustomerData start at
                    // 0 and enter the queue only when other code sets them to 1.
                    headerList = conn.Query<SalesVisitHeaderData>("Select * from SalesVisitHeaderData where SyncStatus=1");
                    if (headerList.Count > 0)
                    {
                        // The dialog is shown only when something is queued, and hidden after the
                        // loop or in the catch.
                        UserDialogs.Instance.ShowLoading("Saving order");
                        foreach (SalesVisitHeaderData items in headerList)
                        {
                            PostData postData = new PostData();
                            postData.VisitId = items.VisitId;
                            postData.SalesmanId = items.SalesmanId;
                            postData.CustomerId = items.CustomerId;
                            postData.IsPOSExists = items.IsPOSExists;
                            postData.POSDocPath = items.POSDocPath;
                            postData.SessionStartOn = items.SessionStartOn;
                            postData.PaymentRemarks = items.PaymentRemarks;
                            postData.PaymentReminderOn = items.PaymentReminderOn;
                            postData.PositionCoordinates = items.PositionCoordinates;
                            postData.VisitType = items.VisitType;
                            postData.SalesPlanId = items.SalesPlanId;
                            postData.RoutePlanId = items.RoutePlanId;
                            postData.CreditLimit = items.CreditLimit;
                            postData.CreditDays = items.CreditDays;
                            // The local TotalOutstanding and AvblBalance columns are sent under
                            // the server's OutstandingAmount and AvailableBalance names.
                            postData.OutstandingAmount = items.TotalOutstanding;
                            postData.AvailableBalance = items.AvblBalance;
                            postData.AverageSales = items.AverageSales;
                            postData.CollectionTarget = items.CollectionTarget;
                            postData.ListType = items.ListType;
                            postData.CompanyType = items.CompanyType.ToString();
                            postData.SessionEndOn = items.SessionEndOn;
                            // Keeps all but the final two characters of the stored feedback. A
                            // five-character value keeps its first three, and a value shorter than
                            // two characters throws, ending the whole upload in the catch.
                            postData.FeedbackId = items.PaymentFeedback.Remove(items.PaymentFeedback.Length - 2);
                            postData.ExpectedValue = items.ExpectedAmount;
                            postData.ChequeType = items.ChequeType;
                            postData.POSRemarks = items.POSRemarks;
                            postData.DeviceType = items.DeviceType;
                            postData.DeviceOSVersion = items.DeviceOSVersion;
                            postData.AppVersion = items.AppVersion;
                            postData.SalesFeedback = items.SalesFeedback;
                            var data = JsonConvert.SerializeObject(postData);
                            // The header is posted as UTF-8 JSON. Only the status code is checked
                            // here, so a non-success response leaves the row queued without
                            // reading its body.
                            var responselong = await client.PostAsync(GeneralUrls.create_sales_visit_header_url, new StringContent(data, Encoding.UTF8, "application/json"));
                            if (responselong.IsSuccessStatusCode)
                            {
                                // The body is read synchronously through .Result and then
                                // unwrapped twice, like the downloads.
                                var rootObj = JsonConvert.DeserializeObject<CreateSalesVisitHeader>(responselong.Content.ReadAsStringAsync().Result.ToString());
                                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<CreateSalesHeaderDetails>>(rootObj.CreateSalesVisitHeaderResult);
                                CreateSalesHeaderDetails itemDetails = new CreateSalesHeaderDetails();
                                // Starts as "false" so an empty result list counts as failure.
                                // With several rows, the last one decides.
                                itemDetails.isSuccess = "false";
                                foreach (CreateSalesHeaderDetails headerDetails in rootList)
                                {
                                    itemDetails.isSuccess = headerDetails.isSuccess;
                                    itemDetails.VisitId = headerDetails.VisitId;
                                }
                                // A substring test, so any isSuccess text containing "true"
                                // passes, and "True" with a capital letter does not.
                                if (itemDetails.isSuccess.Contains("true"))
                                {
                                    string isBlocked = "false";
                                    // A non-empty Message on the visit marks every order sent with
                                    // it as blocked. Message is not checked for null.
                                    if (!items.Message.Equals(""))
                                    {
                                        isBlocked = "true";
                                    }
                                    System.Collections.Generic.List<SODetails> soDetailsLists = new System.Collections.Generic.List<SODetails>();
                                    conn.CreateTable<SODetails>();
                                    // Selects this visit's orders that are still unsent, status 0.
                                    // The link is the header's local Id, stored in SOId.
                                    soDetailsLists = conn.Query<SODetails>("select * from SODetails where SOId=? and status=0", items.Id);
                                    foreach (SODetails soitems in soDetailsLists)
                                    {
                                        SOItemPostData soItemPostData = new SOItemPostData();
                                        soItemPostData.CustomerId = soitems.CustomerId;
                                        soItemPostData.SalesManId = soitems.SalesManId;
                                        soItemPostData.WarehouseId = soitems.WarehouseId;
                                        soItemPostData.PreparedBy = soitems.PreparedBy;
                                        soItemPostData.PaymentTerms = soitems.PaymentTerms;
                                        soItemPostData.Narration = soitems.Narration;
                                        soItemPostData.DeliveryNo = soitems.DeliveryNo;
                                        soItemPostData.SiteName = soitems.SiteName;
                                        soItemPostData.LPONo = soitems.LPONo;
                                        soItemPostData.CType = soitems.CType;
                                        soItemPostData.SOFullDetails = soitems.SOFullDetails;
                                        soItemPostData.VisitId = soitems.VisitId;
                                        soItemPostData.AsOnPackageIds = soitems.AsOnPackageIds;
                                        soItemPostData.BranchId = soitems.BranchId;
                                        soItemPostData.DivisionId = soitems.DivisionId;
                                        soItemPostData.SalesSegment = soitems.SalesSegment;
                                        soItemPostData.PlaceofSupplyId = soitems.PlaceofSupplyId;
                                        soItemPostData.PlaceOfJurisdictionId = soitems.PlaceOfJurisdictionId;
                                        // The blocked flag is sent as the text "true" or "false",
                                        // the same value for each order of the visit.
                                        soItemPostData.IsBlocked = isBlocked;
                                        soItemPostData.FBDetails = soitems.FBDetails;
                                        var dataitem = JsonConvert.SerializeObject(soItemPostData);
                                        // Orders are posted one at a time, each as its own JSON
                                        // body, and an order is marked sent only after a
                                        // successful reply.
                                        var responselongitem = await client.PostAsync(GeneralUrls.create_salesorder_url, new StringContent(dataitem, Encoding.UTF8, "application/json"));
                                        if (responselongitem.IsSuccessStatusCode)
                                        {
                                            // Any success response whose body contains "true"
                                            // counts as accepted. The order is then flagged status
                                            // 1 so it is not posted again.
                                            if (responselongitem.Content.ReadAsStringAsync().Result.ToString().Contains("true"))
                                            {
                                                Result = true;
                                                conn.Execute("update SODetails set status=1 where Id=?", soitems.Id);
                                            }
                                            else
                                            {
                                                // A rejected order keeps status 0, which also keeps
                                                // its header queued through the check below.
                                                Result = false;
                                            }
                                        }
                                    }
                                    // synced once its orders are all sent; else the next upload sends it again with those left
                                    if (conn.Query<SODetails>("select * from SODetails where SOId=? and status=0", items.Id).Count == 0)
                                    {
                                        conn.Execute("Update SalesVisitHeaderData set SyncStatus=0 where Id=?", items.Id);
                                    }
                                }
                            }
                        }
                        UserDialogs.Instance.HideLoading();
                    }
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            // True even when nothing was sent or an exception stopped the loop, so callers should
            // read the tables or Result for the outcome.
            return true;
        }

        /// <summary>
        /// Replaces GetChequeReceivedSummary with the cheques received for the given filters. Three
        /// dates are converted and the cheque amount is formatted. It returns true in all cases.
        /// </summary>
        public async Task<bool> GetChequeReceivedSummary(string CustomerID, string SalesmanId, string ReportStartDate, string ReportEndDate,
            string CompanyType, string BranchID, string DivisionID, string IsChequeDateFilter)
        {
            GetChequeReceivedSummary pdcList = new GetChequeReceivedSummary();
            try
            {
                UserDialogs.Instance.ShowLoading("Loading Data...");
                // Eight filters are joined with "/" in a fixed order, the last being the
                // cheque-date flag, and none is escaped.
                var responselong = await client.GetStringAsync(GeneralUrls.get_pdc_cdc_recieved_url + CustomerID + "/" + SalesmanId + "/"
                    + ReportStartDate + "/" + ReportEndDate + "/" + CompanyType + "/" + BranchID + "/" + DivisionID + "/" + IsChequeDateFilter);
                var rootObj = JsonConvert.DeserializeObject<GetChequeReceivedSummaryResultOutPut>(responselong);
                var rootList = JsonConvert.DeserializeObject<System.Collections.Generic.List<GetChequeReceivedSummary>>(rootObj.GetChequeReceivedSummaryResult);
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<GetChequeReceivedSummary>();
                    conn.DeleteAll<GetChequeReceivedSummary>();
                }
                foreach (GetChequeReceivedSummary items in rootList)
                {
                    pdcList.CustomerId = items.CustomerId;
                    pdcList.CustomerName = items.CustomerName;
                    pdcList.SalesMan = items.SalesMan;
                    // ReceivedDate, MaturityDate and ChequeDate all go through the same
                    // GetDataList conversion with the "yyyy-MM-dd" pattern.
                    pdcList.ReceivedDate = GetDataList.JsonEpochDateToDateTime(items.ReceivedDate, "yyyy-MM-dd");
                    pdcList.VoucherNo = items.VoucherNo;
                    // Parsed with invariant rules and written with "N" in the current culture. A
                    // null amount throws and stops the loop with earlier rows kept.
                    pdcList.ChequeAmount = double.Parse(items.ChequeAmount, CultureInfo.InvariantCulture).ToString("N");
                    pdcList.ChequeNo = items.ChequeNo;
                    pdcList.MaturityDate = GetDataList.JsonEpochDateToDateTime(items.MaturityDate, "yyyy-MM-dd");
                    pdcList.BankNameYH = items.BankNameYH;
                    pdcList.BankStatus = items.BankStatus;
                    pdcList.VoucherNoOrg = items.VoucherNoOrg;
                    pdcList.CreditDays = items.CreditDays;
                    pdcList.CompanyType = items.CompanyType;
                    pdcList.Branch = items.Branch;
                    pdcList.ChequeDate = GetDataList.JsonEpochDateToDateTime(items.ChequeDate, "yyyy-MM-dd");
                    pdcList.Narration = items.Narration;
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<GetChequeReceivedSummary>();
                        conn.Insert(pdcList);
                    }
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            return true;
        }

        /// <summary>
        /// Downloads the dispatch entry report for the filters held in GeneralUrls and stores its
        /// detail and summary sections. The count works like the other split reports: 1 from the
        /// last detail insert plus one per summary row.
        /// </summary>
        public async Task<int> DispatchEntryDetails()
        {
            UserDialogs.Instance.ShowLoading("Please wait...");
            DispatchEntry mainDispatchData = new DispatchEntry();
            DispatchEntrySummaryTable summaryDispatchDatas = new DispatchEntrySummaryTable();
            int itemsInserted = 0;
            try
            {
                // Every filter comes from GeneralUrls statics rather than parameters, so whatever
                // set them last decides what is fetched.
                int companyValue = GeneralUrls.CompanyValue;
                int supplierValue = GeneralUrls.SupplierValue;
                int warehouseValue = GeneralUrls.WarehouseValue;
                int branchId = GeneralUrls.BranchValue;
                int categoriesValue = GeneralUrls.CategoriesValue;
                int subCategoriesValue = GeneralUrls.SubCategoriesValue;
                int productValue = GeneralUrls.ProductValue;
                string StartDateValue = GeneralUrls.StartDateValue;
                string EndDateValue = GeneralUrls.EndDateValue;

                // The integer filters are written with ToString and the dates as stored. The
                // product filter comes last, after the end date.
                var responselong = await client.GetStringAsync(GeneralUrls.get_dispatch_entry_report_url + companyValue.ToString()
                + "/" + supplierValue.ToString() + "/" + warehouseValue.ToString() + "/" + branchId.ToString() + "/"
                + categoriesValue.ToString() + "/" + subCategoriesValue.ToString() + "/" + StartDateValue + "/" + EndDateValue + "/" + productValue.ToString());
                var rootObj = JsonConvert.DeserializeObject<GetDispatchEntryDetailsOutPut>(responselong);
                string fullResult = rootObj.GetDispatchEntryDetailsResult;
                // Details are the text before "summaryData" trimmed 13 and 3 characters. The
                // summary is everything after that marker, trimmed 3 at the front and 2 at the
                // end.
                string mainPart = GetDataList.Before(fullResult, "summaryData").Remove(0, 13);
                string mainData = mainPart.Remove(mainPart.Length - 3, 3);//For main
                string summaryPart = GetDataList.After(fullResult, "summaryData").Remove(0, 3);
                string summaryData = summaryPart.Remove(summaryPart.Length - 2, 2);
                System.Collections.Generic.List<DispatchEntry> rootListMain = JsonConvert.DeserializeObject<System.Collections.Generic.List<DispatchEntry>>(mainData);
                //For Main Details
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<DispatchEntry>();
                    conn.DeleteAll<DispatchEntry>();
                }
                foreach (DispatchEntry items in rootListMain)
                {
                    mainDispatchData.DispatchDate = items.DispatchDate;
                    mainDispatchData.Supplier = items.Supplier;
                    mainDispatchData.Product = items.Product;
                    mainDispatchData.Branch = items.Branch;
                    mainDispatchData.Warehouse = items.Warehouse;
                    mainDispatchData.TruckNo = items.TruckNo;
                    mainDispatchData.DriverName = items.DriverName;
                    mainDispatchData.DeliveryType = items.DeliveryType;
                    mainDispatchData.Unit = items.Unit;
                    // Quantity uses "N0", which rounds to a whole number with group separators, so
                    // "1234.6" becomes "1,235". The money columns keep two decimals with "N".
                    mainDispatchData.Quantity = Convert.ToDouble(items.Quantity ?? "0", CultureInfo.InvariantCulture).ToString("N0");
                    mainDispatchData.Rate = Convert.ToDouble(items.Rate ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                    mainDispatchData.Gross = Convert.ToDouble(items.Gross ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                    mainDispatchData.VATAmount = Convert.ToDouble(items.VATAmount ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                    mainDispatchData.NetAmount = Convert.ToDouble(items.NetAmount ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                    mainDispatchData.Narration = items.Narration;
                    mainDispatchData.PreparedBy = items.PreparedBy;
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<DispatchEntry>();
                        // Assigned, not added, so the detail section contributes at most 1 to the
                        // returned count.
                        itemsInserted = conn.Insert(mainDispatchData);
                    }
                }
                //For Summary Details
                System.Collections.Generic.List<DispatchEntrySummaryTable> summaryList = JsonConvert.DeserializeObject<System.Collections.Generic.List<DispatchEntrySummaryTable>>(summaryData);
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<DispatchEntrySummaryTable>();
                    conn.DeleteAll<DispatchEntrySummaryTable>();
                }
                foreach (DispatchEntrySummaryTable items in summaryList)
                {
                    summaryDispatchDatas.Supplier = items.Supplier;
                    summaryDispatchDatas.Product = items.Product;
                    summaryDispatchDatas.TotalQuantity = Convert.ToDouble(items.TotalQuantity ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                    // QtyTon is rounded to whole numbers with "N0", while TotalQuantity and
                    // TotalGross keep two decimals.
                    summaryDispatchDatas.QtyTon = Convert.ToDouble(items.QtyTon ?? "0", CultureInfo.InvariantCulture).ToString("N0");
                    summaryDispatchDatas.TotalGross = Convert.ToDouble(items.TotalGross ?? "0.00", CultureInfo.InvariantCulture).ToString("N");
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<DispatchEntrySummaryTable>();
                        itemsInserted = itemsInserted + conn.Insert(summaryDispatchDatas);
                    }
                }


            }
            catch (Exception ex)
            {
            }
            // Hidden after the try, so the dialog closes even when the catch swallowed an
            // exception.
            UserDialogs.Instance.HideLoading();
            return itemsInserted;
        }
    }
}
