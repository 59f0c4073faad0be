// Stand-in for the company's backend server (a WCF-style REST service): the HTTP side.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace ralveTro.Server;

// A GET operation: its name (the first path segment, and the "<Op>Result" wrapper of the answer), the
// table it reads, and for each following path segment the column a row must match (null: not matched):
//   "Col"    the row's value equals the segment; "0" or "" means all
//   "Col|v"  the same, but the segment meaning all is v ("Col|" : only an empty segment means all)
//   ">Col"   the row's date is on or after the segment's (yyyy-MM-dd); "<Col": on or before it
// A row without the column matches any value. Columns whose name starts with "_" (looked up as "Col" or
// "_Col") are the server's own: they are matched but never sent, so dynamic-column reports don't show them.
// Also: an extra test of a row against the segments.
// Report: the answer computed from the rows of Table that the request selects (Reports.cs), one list per section.
// Sections: the answer is a multi-section string (server-api.md §1.4) of these keys, section k the Report's list k
// (the first key must have 8 characters, e.g. mainData).
public record Route(string Op, string Table, string[] Columns, Func<JsonObject, string[], bool> Also = null,
    string[] Sections = null, Report Report = null);

// An operation that stores a row: the JSON body (POST) and/or the path segments named by Columns (GET),
// completed by Fill (computed columns; it sees the table's rows and the data) before the Keys, which identify a
// row, are compared. The answer is "<Op>Result": [{Answer: …, keys…}]:
//   Answer "Result":    a row with the same keys already exists -> "Duplicate", else stored -> "Success";
//   Answer "isSuccess": a row with the same keys is replaced (no keys: always added) -> "true".
public record Store(string Op, string Table, string[] Columns, string[] Keys, string Answer,
    Action<JsonObject, List<JsonObject>, ServerData> Fill = null);

public static class ServerHost
{
    // Dashboard path: salesman / branch / isByComp / company type / flag.
    static readonly string[] Dashboard = { "SalesManId", "BranchId", "IsByComp", "CType", null };
    // Margin analyses: salesman / customer / branch / company / start / end / division / category / subcategory / product / inter-branch.
    static readonly string[] Margin = { "SalesManId", "CustomerId", "BranchId", "CompanyId", ">Date", "<Date", "DivisionId",
        "CategoryId", "SubCategoryId", "ProductId", "IsInterBranch|1" };
    // Monthly analyses: company / customer / salesman / start / end / branch / warehouse / product / category / subcategory /
    // division / from day / to day (Item: price list / document type) / inter-branch / sales type / payment mode (/ customer status).
    static readonly string[] Monthly = { "CompanyId", "CustomerId", "SalesManId", ">Date", "<Date", "BranchId", "WarehouseId",
        "ProductId", "CategoryId", "SubCategoryId", "DivisionId", null, null, "IsInterBranch|1", "SalesTypeId", "PayModeId", "CustStatusId" };
    // Sales registers: customer / salesman / start / end / warehouse / branch / company / product / category / subcategory /
    // division / inter-branch / (register: user; order register: order type 1 active, 2 blocked).
    static readonly string[] Register = { "CustomerId", "SalesManId", ">InVoiceDate", "<InVoiceDate", "WarehouseId", "BranchId", "CompanyId",
        "ProductId", "CategoryId", "SubCategoryId", "DivisionId", "IsInterBranch|1", "OrderType" };
    static readonly string[] TwoSections = { "mainData", "summaryData" };
    // Customer Exposure: customer / salesman / company / division.
    static readonly string[] Exposure = { "CustomerId", "SalesManId", "CompanyId", "DivisionId" };
    // Customer Blocked Status: company / division / branch / salesman / customer / payment mode / bad cases too / type 0 all, 1 active, 2 inactive.
    static readonly string[] Blocked = { "CompanyId", "DivisionId", "BranchId", "SalesManId", "CustomerId", "PayModeId", "BadCase|1", "ActiveStatus" };
    // Collection forecast: company / division / branch / salesman / customer / warehouse / payment mode / start / end / sales type /
    // inter-branch / based on / bad cases too.
    static readonly string[] Forecast = { "CompanyId", "DivisionId", "BranchId", "SalesManId", "CustomerId",
        "WarehouseId", "PayModeId", null, "<InvoiceDate", "SalesTypeId", "IsInterBranch|1", null, "BadCase|1" };

    public static readonly Route[] Routes =
    {
        // login and synchronization
        new("GetMasters", "masters", new[] { "SalesManId", "CType" }),
        new("GetEmirates", "regions", new[] { "CType" }),
        new("GetAreas", "areas", new[] { "CType" }),
        new("GetRpEmirates", "rpregions", new[] { "CType" }),
        new("GetRpAreas", "rpareas", new[] { "CType" }),
        // list type 1 = the customers planned for today, 2 = all of the salesman's customers
        new("GetMyCustomersList", "customers", new[] { "SalesManId", null, "CType" },
            (row, p) => p.Length < 2 || p[1] != "1" || IsTrue(ServerData.Text(row, "IsPlannedToday"))),
        new("IsActivePlanExists", "activeplans", new[] { "SalesManId" }),
        new("GetMyPackages", "packages", new[] { "SalesManId", "CType" }),
        new("GetSellingItems", "products", new[] { "WarehouseId", "CType", "SalesManId" }),
        new("GetPackageItems", "packageitems", new[] { "SalesManId", "WarehouseId", "CType" }),
        // the reminders due on or before today
        new("GetQuickFollowupCustomersList", "followups", new[] { "SalesManId", "CType" },
            (row, p) => InRange(ServerData.Text(row, "ReminderOn"), null, DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture))),
        new("GetFeedbackMaster", "feedbacks", new string[0]),
        new("GetRPFeedbackMaster", "rpfeedbacks", new string[0]),
        new("GetMyMenus", "menus", new[] { "UserId" }),
        new("CTypeData", "ctypes", new[] { "SalesManId" }),
        new("GetUserRoles", "userroles", new[] { "UserId" }),
        new("GetSalesManWiseSubCategory", "subcategories", new[] { "SalesManId", "CType" }),
        new("CashOutstanding", "cashoutstanding", new[] { "CustomerId", "CType" }),
        // dashboard
        new("BindSalesCardDetails", "salescard", Dashboard, Report: Reports.SalesCard(Dashboard)),
        new("SalesTargetVsAcheived", "salestarget", Dashboard, Report: Reports.SalesTarget(Dashboard)),
        new("BindCollectionVsAcheived", "collectiontarget", Dashboard, Report: Reports.CollectionTarget(Dashboard)),
        new("BindMonthlyTotalSalesDetails", "saleslines", Dashboard, Report: Reports.MonthlySales),
        // report filter lists
        new("GetBranch", "branches", new[] { "CType" }),
        new("GetWarehouse", "warehouses", new[] { "CType", "BranchId" }),
        new("GetSalesMan", "salesmen", new[] { "SalesTypeId", "CType", "Divission_MasterId" }),
        new("GetCustomer", "filtercustomers", new[] { "Divission_MasterId", "CType", "BranchId", "Salesman_MasterID", null }),
        new("GetAssigneeData", "assignees", new[] { "CType", "SalesManId" }),
        new("GetExpenses", "expenses", new[] { "CType" }),
        new("GetSuppliers", "suppliers", new[] { "CType" }),
        new("GetPaymentMode", "paymodes", new[] { "CType", "Branch_MasterId" }),
        new("GetCategories", "categories", new[] { "CType", "BranchId" }),
        new("GetSubCategories", "subcategories", new[] { "CType", "BranchId", "CategoryId" }),
        new("GetProducts", "filterproducts", new[] { "CType", "BranchId", "Category_MasterId", "Category_SubMasterId" }),
        new("GetPreparedBy", "preparedby", new[] { "CType", "DivisionId" }),
        // reports; ageing type 1 = slabs, 2 = months (main section); "as on" = the end date
        new("GetAgeingDetailsFull", "receivables", new[] { "CustomerId", "AgeingType", "SalesManId", "CType", "ProductId",
            "BranchId", "WarehouseId", "PayModeId", "DivisionId", null, "<InvoiceDate" },
            Sections: new[] { "mainData", "monthAgeing", "slabData", "monthColl", "productWise", "dueData" }, Report: Reports.Ageing),
        // link type 0 = not fully delivered, 1 = delivered; customer status 1 = blocked, 2 = open
        new("GetSalesOrderStatusFull", "salesorderlines", new[] { "CustomerId", "SalesManId", "BranchId", "WarehouseId",
            "CompanyId", "ProductId", ">SalesOrderDate", "<SalesOrderDate", "IsInterBranch|1", "CategoryId", "SubCategoryId", "Delivered|",
            "CustStatusId", "DivisionId" },
            Sections: new[] { "mainData", "summaryData", "statusSummaryData", "salesManSummaryData" }, Report: Reports.SalesOrderStatus),
        // the dates are those of receipt, or of the cheque when the last segment is "true"
        new("GetChequeReceivedSummary", "chequesreceived", new[] { "CustomerId", "SalesManId", null, null, "CompanyId",
            "BranchId", "DivisionId" },
            (row, p) => p.Length < 8 || InRange(ServerData.Text(row, p[7] == "true" ? "ChequeDate" : "ReceivedDate"), p[2], p[3])),
        new("GetDispatchEntryDetails", "dispatchlines", new[] { "CompanyId", "SupplierId", "WarehouseId", "BranchId",
            "CategoryId", "SubCategoryId", ">DispatchDate", "<DispatchDate", "ProductId" }, Sections: TwoSections, Report: Reports.DispatchEntry),
        // link type 2 = all, 0 = not fully delivered, 1 = delivered
        new("GetDispatchOrderStatus", "dispatchorderstatus", new[] { "CompanyId", "SupplierId", "BranchId", "WarehouseId",
            "ProductId", ">DispatchDate", "<DispatchDate", "IsInterBranch|1", "CategoryId", "SubCategoryId", "CustomerId", "Delivered|2" }),
        new("GetCustomerExposure", "customerexposure", Exposure,
            Report: Reports.Balances(Exposure, "NetBalance", "PDCInHand", "TotalExposure", "PendingSO")),
        // the first segment is the logged-in salesman
        new("GetCollectionDetails", "collectiondetails", new[] { "SalesManId", "CustomerId", "Month", "Year", "AssigneeId",
            "CompanyId", "DivisionId", "IsInterBranch|1" }),
        // the receivables as on the end date; based on 1 last, 2 average, 3 actual credit days; bad cases only with 1
        new("GetAgeingSummary", "receivables", Forecast, Sections: TwoSections, Report: Reports.Forecast(Forecast)),
        new("GetSalesDetails", "saleslines", new[] { "SalesManId", "CustomerId", ">Date", "<Date", "BranchId",
            "CompanyId", "DivisionId", "CategoryId", "SubCategoryId", "ProductId", "IsInterBranch|1" }, Report: Reports.SalesSummary),
        new("GetCustomerBlockedStatusDetails", "customerblockedstatus", Blocked, Report: Reports.Balances(Blocked,
            "NetBalance", "AvailableLimit", "MaxElapsedDays", "DueAmount", "CrossedAmount", "PendingSOValue", "PDCInHand", "Exposure")),
        new("GetSalesRegister", "salesregister", Register[..12]),
        new("GetSalesOrderRegister", "salesorderregister", Register),
        new("GetSalesRegisterSummary", "salesregister", Register[..12], Report: Reports.RegisterSummary),
        new("GetPurchaseRegisterDetails", "purchaseregister", new[] { "CompanyId", "SupplierId", "WarehouseId", "BranchId",
            "CategoryId", "SubCategoryId", "ProductId", ">Date", "<Date", "IsInterBranch|1" }),
        new("GetExpenseMonthly", "expensemonthly", new[] { "ExpenseId", "CompanyId", "Month", "Year", "DivisionId", "BranchId" }),
        new("GetExpenseSummary", "expensemonthly", new[] { "ExpenseId", "CompanyId", ">ExpenseDate", "<ExpenseDate", "DivisionId", "BranchId" },
            Report: Reports.ExpenseSummary),
        // the margin and monthly analyses of the sales lines
        new("GetItemWiseMarginAnalysis", "saleslines", Margin),
        new("GetCustomerWiseMarginAnalysis", "saleslines", Margin, Report: Reports.Margin("CustomerId", "Customer", "SalesManId", "SalesMan", "PaymentMode")),
        new("GetBranchWiseMarginAnalysis", "saleslines", Margin, Report: Reports.Margin("BranchId", "Branch")),
        new("GetSalesmanWiseMarginAnalysis", "saleslines", Margin, Report: Reports.Margin("SalesManId", "SalesMan")),
        new("GetCategoryWiseMarginAnalysis", "saleslines", Margin, Report: Reports.Margin("CategoryId", "Category")),
        new("GetItemWiseMonthlyAnalysis", "saleslines", Monthly, Sections: TwoSections, Report: Reports.Monthly("ProductId", "Product", false)),
        new("GetSalesmanWiseMonthlyAnalysis", "saleslines", Monthly, Sections: TwoSections, Report: Reports.Monthly("SalesManId", "SalesMan", true)),
        new("GetBranchWiseMonthlyAnalysis", "saleslines", Monthly, Sections: TwoSections, Report: Reports.Monthly("BranchId", "Branch", true)),
        new("GetCategoryWiseMonthlyAnalysis", "saleslines", Monthly, Sections: TwoSections, Report: Reports.Monthly("CategoryId", "Category", true)),
        new("GetCustomerWiseMonthlyAnalysis", "saleslines", Monthly, Sections: TwoSections, Report: Reports.Monthly("CustomerId", "Customer", true)),
        new("GetTdsMsds", "tdsmsds", new[] { "CType" }),
        // salesman block / unblock
        new("GetFocusCompany", "focuscompanies", new string[0]),
        new("GetSalesManBot", "salesmanbot", new[] { "CompanyId" }),
        new("GetSalesManStatus", "salesmanstatus", new[] { "CompanyId", "SalesManId" }),
    };

    public static readonly Store[] Stores =
    {
        new("CreateSalesVisitHeader", "visits", new string[0], new[] { "VisitId" }, "isSuccess", MoveReminder),
        new("CreateSalesOrder", "salesorders", new string[0], new string[0], "isSuccess"),
        new("CreateCustomer", "customers", new string[0], new[] { "Customer" }, "Result", NewCustomer),
        new("CreateRpCustomer", "customers", new string[0], new[] { "Customer" }, "Result", NewCustomer),
        new("CreateArea", "areas", new[] { "Name", "RegionId" }, new[] { "Name" }, "Result", NextMasterId),
        new("CreateRpArea", "rpareas", new[] { "Name", "RegionId", "UserId", "CType" }, new[] { "Name", "CType" }, "Result", NextMasterId),
        // the new status of a salesman: status text, a new block id and the time
        new("SetSalesManStatus", "salesmanstatus", new string[0], new[] { "CompanyId", "SalesManId" }, "isSuccess", (row, rows, data) =>
        {
            row["Status"] = ServerData.Text(row, "StatusId") == "2" ? "Block" : "Open";
            row["BlockedId"] = Guid.NewGuid().ToString().ToUpperInvariant();
            row["CreatedOn"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }),
    };

    static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    // Starts the server on url (e.g. "http://127.0.0.1:0" for a free port; app.Urls then tells which)
    // with the data of dataFile, and returns the running app. Stop it with app.StopAsync().
    public static WebApplication Start(string url, string dataFile)
    {
        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseUrls(url);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Services.AddSingleton(ServerData.Load(dataFile));
        var app = builder.Build();
        var data = app.Services.GetRequiredService<ServerData>();

        // Version/version.txt (Android) and Version/iosversion.txt: the "version" entry.
        app.MapGet("/Version/{file}", () =>
            data.Get("version") is JsonValue v ? Results.Text(v.ToString()) : Results.NotFound());
        app.MapGet("/Login/{user}/{password}", (string user, string password) =>
            Wrap("Login", Login(data, user, password)));
        foreach (var route in Routes)
            app.MapGet("/" + route.Op + "/{**args}", (HttpRequest req) => Answer(data, route, Segments(req)));
        foreach (var store in Stores)
            app.MapMethods("/" + store.Op + "/{**args}", new[] { "GET", "POST" }, async (HttpRequest req) =>
            {
                string body = await new StreamReader(req.Body).ReadToEndAsync();
                var row = body.Trim().StartsWith("{") ? JsonNode.Parse(body, ServerData.Options).AsObject() : new JsonObject(ServerData.Options);
                return Wrap(store.Op, new List<JsonObject> { Save(data, store, row, Segments(req)) });
            });

        // Files (table "files": Path such as "Files/9001tds.pdf", Type, and Text or Base64); uploads are kept
        // there as "Uploads/<file name without white space>".
        foreach (var folder in new[] { "Images", "Files", "Uploads" })
            app.MapMethods("/" + folder + "/{name}", new[] { "GET", "HEAD" }, (string name) =>
            {
                var file = data.Rows("files", r => string.Equals(ServerData.Text(r, "Path"), folder + "/" + name, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (file == null) return Results.NotFound();
                string base64 = ServerData.Text(file, "Base64");
                byte[] bytes = base64 != null ? Convert.FromBase64String(base64) : Encoding.UTF8.GetBytes(ServerData.Text(file, "Text") ?? "");
                return Results.Bytes(bytes, ServerData.Text(file, "Type") ?? "application/octet-stream");
            });
        app.MapPost("/api/Uploads", async (HttpRequest req) =>
        {
            var form = await req.ReadFormAsync();
            var file = form.Files.GetFile("file") ?? form.Files.FirstOrDefault();
            if (file == null) return Results.BadRequest();
            using var memory = new MemoryStream();
            await file.CopyToAsync(memory);
            string name = string.Concat(file.FileName.Trim('"').Split('\\', '/').Last().Where(c => !char.IsWhiteSpace(c)));
            data.Add("files", new JsonObject
            {
                ["Path"] = "Uploads/" + name, ["Type"] = file.ContentType ?? "image/jpeg", ["Base64"] = Convert.ToBase64String(memory.ToArray()),
            });
            return Results.Ok();
        });

        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    // The data a running app serves; changes are seen by the next request.
    public static ServerData Data(WebApplication app) => app.Services.GetRequiredService<ServerData>();

    // The path's segments as sent: Kestrel unescapes the path but for "%2F", an escaped '/' within a segment.
    static string[] Segments(HttpRequest req) =>
        ((req.RouteValues["args"] as string) ?? "").Split('/').Select(s => s.Replace("%2F", "/", StringComparison.OrdinalIgnoreCase)).ToArray();

    static IResult Answer(ServerData data, Route route, string[] p)
    {
        var rows = data.Rows(route.Table, row => Matches(row, route.Columns, p) && (route.Also == null || route.Also(row, p)));
        var sections = route.Report?.Invoke(data, rows, p) ?? new[] { rows };
        if (route.Sections == null) return Wrap(route.Op, sections[0].Select(Visible).ToList());
        // {"mainData":"[…]","summaryData":"[…]"}: each array as it is, inside quotes (server-api.md §1.4)
        string text = "{" + string.Join(",", route.Sections.Select((key, k) =>
            "\"" + key + "\":\"" + new JsonArray(sections[k].Select(Visible).ToArray<JsonNode>()).ToJsonString(Json) + "\"")) + "}";
        return Text(new JsonObject { [route.Op + "Result"] = text });
    }

    // Whether a row matches the path segments p read with the columns (see Route).
    internal static bool Matches(JsonObject row, string[] columns, string[] p)
    {
        for (int i = 0; i < columns.Length && i < p.Length; i++)
        {
            string column = columns[i];
            if (column == null || p[i] == "") continue;
            if (column[0] == '>' || column[0] == '<')
            {
                string date = Value(row, column.Substring(1));
                if (date != null && !(column[0] == '>' ? InRange(date, p[i], null) : InRange(date, null, p[i]))) return false;
                continue;
            }
            int bar = column.IndexOf('|');
            string all = bar < 0 ? "0" : column.Substring(bar + 1);
            if (bar >= 0) column = column.Substring(0, bar);
            if (p[i] == all) continue;
            string value = Value(row, column);
            if (value != null && !string.Equals(value, p[i], StringComparison.OrdinalIgnoreCase)) return false;
        }
        return true;
    }

    // A column's text, as "Col" or as the server's own "_Col".
    internal static string Value(JsonObject row, string column) => ServerData.Text(row, column) ?? ServerData.Text(row, "_" + column);

    // A row as sent: without the server's own "_" columns.
    static JsonObject Visible(JsonObject row)
    {
        foreach (var key in row.Select(c => c.Key).Where(k => k.StartsWith("_")).ToList()) row.Remove(key);
        return row;
    }

    // Whether a date ("/Date(ms)/", or text such as yyyy-MM-dd) lies within from..to (yyyy-MM-dd; null or unreadable: open).
    static bool InRange(string value, string from, string to)
    {
        DateTime? day = Day(value);
        if (day == null) return true;
        return !(Day(from) is DateTime f && day < f) && !(Day(to) is DateTime t && day > t);
    }

    internal static DateTime? Day(string text)
    {
        if (string.IsNullOrEmpty(text)) return null;
        if (text.StartsWith("/Date(") && long.TryParse(text[6..].Split(')', '+', '-')[0], out long ms))
            return DateTime.UnixEpoch.AddMilliseconds(ms).Date;
        return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.Date : null;
    }

    // Stores a row (see Store) and returns the answer's row.
    static JsonObject Save(ServerData data, Store store, JsonObject row, string[] p)
    {
        for (int i = 0; i < store.Columns.Length && i < p.Length; i++) row[store.Columns[i]] = p[i];
        bool Same(JsonObject r) => store.Keys.Length > 0 && store.Keys.All(k =>
            string.Equals(ServerData.Text(r, k), ServerData.Text(row, k), StringComparison.OrdinalIgnoreCase));
        var answer = new JsonObject();
        lock (data)
        {
            var rows = data.Rows(store.Table, _ => true);
            store.Fill?.Invoke(row, rows, data);
            bool duplicate = store.Answer == "Result" && rows.Any(Same);
            if (!duplicate)
            {
                var kept = rows.Where(r => !Same(r)).Append(row);
                data.Set(store.Table, new JsonArray(kept.ToArray<JsonNode>()));
            }
            answer[store.Answer] = store.Answer == "Result" ? (duplicate ? "Duplicate" : "Success") : "true";
        }
        foreach (var key in store.Keys) answer[key] = ServerData.Text(row, key);
        return answer;
    }

    // MasterId = one more than the highest in the table.
    static void NextMasterId(JsonObject row, List<JsonObject> rows, ServerData data) =>
        row["MasterId"] = rows.Select(r => int.TryParse(ServerData.Text(r, "MasterId"), out int id) ? id : 0).DefaultIfEmpty(0).Max() + 1;

    // A new customer joins its salesman's list (GetMyCustomersList) under the next CustomerId, with the name of its
    // area (an RP area for company type 6); nothing is owed, targeted or planned for it yet.
    static void NewCustomer(JsonObject row, List<JsonObject> rows, ServerData data)
    {
        row["Customer"] = ServerData.Text(row, "CustomerName");
        row["CustomerId"] = (rows.Select(r => int.TryParse(ServerData.Text(r, "CustomerId"), out int id) ? id : 0).DefaultIfEmpty(0).Max() + 1).ToString();
        row["Area"] = data.Rows(ServerData.Text(row, "CType") == "6" ? "rpareas" : "areas",
            r => ServerData.Text(r, "MasterId") == ServerData.Text(row, "AreaID")).Select(r => ServerData.Text(r, "Name")).FirstOrDefault();
        row["VisitId"] = Guid.NewGuid().ToString().ToUpperInvariant();
        foreach (var column in new[] { "CreditLimit", "CreditDays", "TotalOutstanding", "AvblBalance", "AverageSales", "CollectionTarget",
            "SalesTarget", "PendingSO", "IsOpenSession" })
            row[column] = "0";
        foreach (var column in new[] { "IsVisitClosed", "IsVisited", "BlockSales" })
            row[column] = "false";
        row["Message"] = "";
    }

    // A visit whose feedback gives a reminder date (PaymentReminderOn) moves the customer's payment reminder
    // (GetQuickFollowupCustomersList) to that day, expecting the amount (ExpectedValue) and cheque type it gives.
    static void MoveReminder(JsonObject row, List<JsonObject> rows, ServerData data)
    {
        if (Day(ServerData.Text(row, "PaymentReminderOn")) is not DateTime day) return;
        var followups = data.Rows("followups", _ => true);
        foreach (var followup in followups.Where(f => ServerData.Text(f, "CustomerId") == ServerData.Text(row, "CustomerId")))
        {
            followup["ReminderOn"] = day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            followup["ExpectedAmount"] = ServerData.Text(row, "ExpectedValue");
            followup["ChequeType"] = ServerData.Text(row, "ChequeType");
            followup["ChequeTypeName"] = ServerData.Text(row, "ChequeType") switch { "0" => "PDC", "1" => "CDC", _ => "" };
        }
        data.Set("followups", new JsonArray(followups.ToArray<JsonNode>()));
    }

    // The user's row without name and password, with Success "True"; a wrong name or password gives
    // the single row Success "False".
    static List<JsonObject> Login(ServerData data, string user, string password)
    {
        var rows = data.Rows("users", r =>
            string.Equals(ServerData.Text(r, "UserName"), user, StringComparison.OrdinalIgnoreCase)
            && ServerData.Text(r, "Password") == password);
        if (rows.Count == 0) return new List<JsonObject> { new JsonObject { ["Success"] = "False" } };
        var result = new JsonObject { ["Success"] = "True" };
        foreach (var column in rows[0])
            if (column.Key != "UserName" && column.Key != "Password") result[column.Key] = column.Value?.DeepClone();
        return new List<JsonObject> { result };
    }

    static bool IsTrue(string value) => value != null && (value.Equals("true", StringComparison.OrdinalIgnoreCase) || value == "1");

    // {"<Op>Result":"<the rows as a JSON array, in a string>"}, as the app reads every answer.
    static IResult Wrap(string op, List<JsonObject> rows) =>
        Text(new JsonObject { [op + "Result"] = new JsonArray(rows.ToArray<JsonNode>()).ToJsonString(Json) });

    static IResult Text(JsonObject body) => Results.Text(body.ToJsonString(Json), "application/json; charset=utf-8");
}
