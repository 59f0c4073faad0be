// Stand-in for the company's backend server: the reports that sum rows. Each computes its sections from the detail
// rows (sales lines, receivables, sales-order lines, dispatch lines, sales-register lines, expense vouchers, cheques
// received, collections, payment reminders) that the request's path segments select, so every per-group row and total
// equals the sum of its rows and follows every filter.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace ralveTro.Server;

// The sections of a computed answer, from the data, the rows the request selects and its path segments.
public delegate List<JsonObject>[] Report(ServerData data, List<JsonObject> rows, string[] p);

public static class Reports
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    static string T(JsonObject row, string column) => ServerHost.Value(row, column);

    static double N(JsonObject row, string column) =>
        double.TryParse(T(row, column), NumberStyles.Float, Inv, out double v) ? v : 0;

    static double Sum(IEnumerable<JsonObject> rows, string column) => Math.Round(rows.Sum(r => N(r, column)), 2);

    static string Money(double value) => value.ToString("0.00", Inv);

    static DateTime Day(JsonObject row, string column) => ServerHost.Day(T(row, column)).Value;

    // "yyyy-MM-dd" as "/Date(ms)/" (noon UTC), as the app reads dates.
    static string JsonDate(string day) => DateTime.TryParse(day, Inv, DateTimeStyles.None, out var d)
        ? "/Date(" + (long)(DateTime.SpecifyKind(d, DateTimeKind.Utc).AddHours(12) - DateTime.UnixEpoch).TotalMilliseconds + ")/" : "";

    static string Percent(double part, double whole) => Money(whole == 0 ? 0 : part * 100 / whole);

    static int Customers(IEnumerable<JsonObject> rows) => rows.Select(r => T(r, "CustomerId")).Distinct().Count();

    // The rows of another table that the request's path segments p select, read with the route's columns.
    static List<JsonObject> Select(ServerData data, string table, string[] columns, string[] p) =>
        data.Rows(table, r => ServerHost.Matches(r, columns, p));

    // The rows of the row's salesman (SalesManId; 0: every salesman).
    static List<JsonObject> Of(IEnumerable<JsonObject> rows, JsonObject row) =>
        rows.Where(r => T(row, "SalesManId") == "0" || T(r, "SalesManId") == T(row, "SalesManId")).ToList();

    static IEnumerable<IGrouping<string, JsonObject>> By(IEnumerable<JsonObject> rows, string column) => rows.GroupBy(r => T(r, column));

    static List<JsonObject>[] One(IEnumerable<JsonObject> rows) => new[] { rows.ToList() };

    // The customer's row of the Customer Blocked Status report (status and reason), or an empty one.
    static JsonObject Customer(ServerData data, string customerId) =>
        data.Rows("customerblockedstatus", r => T(r, "CustomerId") == customerId).FirstOrDefault() ?? new JsonObject();

    // ---- sales lines (table "saleslines"): margin, monthly and sales-summary analyses ----

    // Margin analysis per group (Margin segments: … / start 4 / end 5 / … / inter-branch 10): sales, cost, margin,
    // margin %, the average sale per invoice line; the group's id and names columns from its first line.
    public static Report Margin(string id, params string[] names) => (data, lines, p) => One(By(lines, id).Select(g =>
    {
        var row = new JsonObject { [id] = g.Key };
        foreach (var name in names) row[name] = T(g.First(), name);
        double sales = Sum(g, "Revenue"), cost = Sum(g, "CostofGoods");
        row["TotalSales"] = Money(sales);
        row["Cost"] = Money(cost);
        row["Margin"] = Money(sales - cost);
        row["MarginPercent"] = Money(sales == 0 ? 0 : (sales - cost) * 100 / sales);
        if (id != "CategoryId") row["Average"] = Money(sales / g.Count());
        row["StartDate"] = JsonDate(p.ElementAtOrDefault(4));
        row["EndDate"] = JsonDate(p.ElementAtOrDefault(5));
        row["IsIncludeInterBranch"] = p.ElementAtOrDefault(10) ?? "0";
        row["CompanyType"] = T(g.First(), "CompanyType");
        return row;
    }));

    // Monthly analysis per group: a column per month with sales ("Mon-yyyy" and a letter, which the app drops from
    // the header), then Total; the summary row "Total" sums them. With days (from day 11 / to day 12, 0: all) only
    // the lines on those days of each month count; the Item page sends a price list and a document type there instead.
    // The customer analysis adds the salesman and the customer's blocked status.
    public static Report Monthly(string id, string name, bool days) => (data, lines, p) =>
    {
        int from = days && int.TryParse(p.ElementAtOrDefault(11), out int f) ? f : 0;
        int to = days && int.TryParse(p.ElementAtOrDefault(12), out int t) ? t : 0;
        var counted = lines.Where(l => (from <= 0 || Day(l, "Date").Day >= from) && (to <= 0 || Day(l, "Date").Day <= to)).ToList();
        var months = counted.Select(l => new DateTime(Day(l, "Date").Year, Day(l, "Date").Month, 1)).Distinct().OrderBy(m => m).ToList();
        string Key(DateTime m) => m.ToString("MMM-yyyy", Inv) + (char)('A' + months.IndexOf(m));
        JsonObject Row(string label, IEnumerable<JsonObject> group)
        {
            var row = new JsonObject { [name] = label };
            foreach (var m in months)
                row[Key(m)] = Sum(group.Where(l => Day(l, "Date").Year == m.Year && Day(l, "Date").Month == m.Month), "Revenue");
            row["Total"] = Sum(group, "Revenue");
            if (id == "CustomerId")
            {
                var customer = label == "Total" ? new JsonObject() : Customer(data, T(group.First(), "CustomerId"));
                row["SalesMan"] = label == "Total" ? "" : T(group.First(), "SalesMan");
                row["BlockedStatus"] = T(customer, "Status") ?? "";
                row["BlockedReason"] = T(customer, "BlockedReason") ?? "";
            }
            return row;
        }
        var main = By(counted, id).Select(g => Row(T(g.First(), name), g)).ToList();
        return new[] { main, counted.Count == 0 ? new List<JsonObject>() : new List<JsonObject> { Row("Total", counted) } };
    };

    // Customer Wise Sales Summary: a row per customer.
    public static readonly Report SalesSummary = (data, lines, p) => One(By(lines, "CustomerId").Select(g => new JsonObject
    {
        ["CustomerName"] = T(g.First(), "Customer"), ["SalesMan"] = T(g.First(), "SalesMan"), ["Branch"] = T(g.First(), "Branch"),
        ["Quantity"] = Sum(g, "Quantity"), ["Gross"] = Sum(g, "Revenue"), ["Discount"] = Sum(g, "DiscAmt"),
        ["NetAmount"] = Math.Round(Sum(g, "Revenue") - Sum(g, "DiscAmt") + Sum(g, "VatValue"), 2),
    }));

    // ---- the sales register's lines and the expense vouchers ----

    // Sales Register Summary, from the sales register's lines (table "salesregister"): a row per invoice summing its lines;
    // the amount adjusted against the invoice and its status are the invoice's (table "salesinvoices").
    public static readonly Report RegisterSummary = (data, lines, p) => One(By(lines, "VoucherNo").Select(g =>
    {
        var invoice = data.Rows("salesinvoices", r => T(r, "VoucherNo") == g.Key).FirstOrDefault() ?? new JsonObject();
        var row = new JsonObject();
        foreach (var c in new[] { "CustomerName", "SalesMan", "Branch", "VoucherNo", "InVoiceDate" }) row[c] = T(g.First(), c);
        foreach (var c in new[] { "Gross", "DiscAmt", "VatValue", "NetAmount" }) row[c] = Money(Sum(g, c));
        row["AdjustedAmt"] = T(invoice, "AdjustedAmt") ?? "0.00";
        row["Status"] = T(invoice, "Status") ?? "Pending";
        return row;
    }));

    // Expense Summary, from the expense vouchers (table "expensemonthly", also the Expense Report's rows): per expense the
    // amount, VAT and total.
    public static readonly Report ExpenseSummary = (data, vouchers, p) => One(By(vouchers, "ExpenseId").Select(g => new JsonObject
    {
        ["Expense"] = T(g.First(), "Expense"), ["Amount"] = Sum(g, "ExpenseAmount"), ["VAT"] = Sum(g, "VAT"),
        ["Total"] = Math.Round(Sum(g, "ExpenseAmount") + Sum(g, "VAT"), 2),
    }));

    // ---- the Home dashboard (path: salesman / branch / isByComp / company type / flag) ----
    // Each row of the table (a salesman's, 0: every salesman's) with the figures of its salesman's sales lines or collections
    // that the path selects (the route's columns); targets, returns, whole-sale sales and ETO stay the row's.

    static DateTime ThisMonth => DateTime.Today.AddDays(1 - DateTime.Today.Day);

    static List<JsonObject> InMonth(IEnumerable<JsonObject> lines, DateTime month) =>
        lines.Where(l => Day(l, "Date") >= month && Day(l, "Date") < month.AddMonths(1)).ToList();

    // The customers billed in the month, and those of them billed for the first time.
    static (int All, int New) Billed(List<JsonObject> lines, DateTime month)
    {
        var customers = InMonth(lines, month).Select(l => T(l, "CustomerId")).Distinct().ToList();
        return (customers.Count, customers.Count(c => !lines.Any(l => T(l, "CustomerId") == c && Day(l, "Date") < month)));
    }

    // Sales card: sales this year (YTD), this month (MTD) and last month, with the difference (Profit when not below) and its
    // percent of last month's; the customers billed this year, this month and, of those, for the first time.
    public static Report SalesCard(string[] columns) => (data, cards, p) =>
    {
        var lines = Select(data, "saleslines", columns, p);
        return One(cards.Select(card =>
        {
            var own = Of(lines, card);
            var year = own.Where(l => Day(l, "Date").Year == ThisMonth.Year).ToList();
            double mtd = Sum(InMonth(own, ThisMonth), "Revenue"), last = Sum(InMonth(own, ThisMonth.AddMonths(-1)), "Revenue");
            var (customers, fresh) = Billed(own, ThisMonth);
            card["TotalYTD"] = Money(Sum(year, "Revenue"));
            card["TotalMTD"] = Money(mtd);
            card["TotalRevenueCompaniesYTD"] = Customers(year).ToString(Inv);
            card["CustomerCount"] = customers.ToString(Inv);
            card["NewCustomerCount"] = fresh.ToString(Inv);
            card["Profit"] = mtd >= last ? "True" : "False";
            card["MTDDiff"] = Money(mtd - last);
            card["ProfitPercent"] = Percent(mtd - last, last);
            card["TotalPreviousMTD"] = Money(last);
            return card;
        }));
    };

    // Sales target vs achieved: this month's sales (SalesIncome, less the row's returns TotalSales), with the whole-sale sales
    // the grand total, each against its target.
    public static Report SalesTarget(string[] columns) => (data, targets, p) =>
    {
        var lines = Select(data, "saleslines", columns, p);
        return One(targets.Select(t =>
        {
            double income = Sum(InMonth(Of(lines, t), ThisMonth), "Revenue"), sales = income - N(t, "SalesReturn"), total = sales + N(t, "WTotalSales");
            t["SalesIncome"] = Money(income);
            t["TotalSales"] = Money(sales);
            t["GTotalSales"] = Money(total);
            t["SalesPercent"] = Percent(sales, N(t, "Target"));
            t["GTotalSalesPercent"] = Percent(total, N(t, "TotalTarget"));
            return t;
        }));
    };

    // Collection vs achieved: this month's collections (Achieved; Actual Collected without the post-dated cheques), and the
    // balance to the target.
    public static Report CollectionTarget(string[] columns) => (data, targets, p) =>
    {
        var collections = Select(data, "collectiondetails", columns, p)
            .Where(r => N(r, "Month") == ThisMonth.Month && N(r, "Year") == ThisMonth.Year).ToList();
        return One(targets.Select(t =>
        {
            var own = Of(collections, t);
            double target = N(t, "CollectionTarget"), achieved = Sum(own, "TotalCollection");
            t["AchievedCollection"] = Money(achieved);
            t["ActualCollected"] = Money(Sum(own, "ActualCollectedCDC") + Sum(own, "ActualCollectedCash"));
            t["BalanceTobeCollected"] = Money(Math.Max(0, target - achieved));
            t["CollectionAchievedPercent"] = Percent(achieved, target);
            return t;
        }));
    };

    // The year's chart, from the sales lines the path selects: per month to this one, its sales, their average a day, and the
    // customers billed (new: for the first time).
    public static readonly Report MonthlySales = (data, lines, p) => One(Enumerable.Range(1, ThisMonth.Month)
        .Select(m => new DateTime(ThisMonth.Year, m, 1)).Select(month =>
        {
            double sales = Sum(InMonth(lines, month), "Revenue");
            var (customers, fresh) = Billed(lines, month);
            return new JsonObject
            {
                ["Month"] = month.ToString("MMM", Inv), ["YearValue"] = month.Year.ToString(Inv), ["MonthId"] = month.Month.ToString(Inv),
                ["TotalSales"] = Money(sales), ["AvarageSale"] = Money(sales / DateTime.DaysInMonth(month.Year, month.Month)),
                ["SalesMan"] = lines.Select(l => T(l, "SalesMan")).FirstOrDefault() ?? "", ["TotalCustomers"] = customers.ToString(Inv),
                ["NewCustomers"] = fresh.ToString(Inv), ["OldCustomers"] = (customers - fresh).ToString(Inv),
            };
        }));

    // ---- receivables (table "receivables"): ageing and collection forecast ----

    static readonly (string Column, string Period, int Upto)[] Slabs =
    {
        ("ZeroToThirty", "0-30", 30), ("ThirtyOneToSixty", "31-60", 60), ("SixtyOneToNinty", "61-90", 90),
        ("NintyOneToOneTwenty", "91-120", 120), ("OneTwentyOneToOneFifty", "121-150", 150), ("OneFiftyOneToOneEighty", "151-180", 180),
        ("OneEightyOneToThreeSixtyFive", "181-365", 365), ("GreaterThanThreeSixty", ">365", int.MaxValue),
    };

    // Ageing as on the end date (segment 10; today when absent): the sections mainData (per invoice with its slab, or
    // with ageing type 2 per customer with a column per invoice month), monthAgeing (per invoice month), slabData
    // (per slab), monthColl (per month the amount falls due; overdue amounts in the as-on month), productWise
    // (per product category) and dueData (per customer, due and overdue).
    public static readonly Report Ageing = (data, invoices, p) =>
    {
        var asOn = DateTime.TryParse(p.ElementAtOrDefault(10), Inv, DateTimeStyles.None, out var d) ? d : DateTime.Today;
        int Age(JsonObject r) => (asOn - Day(r, "InvoiceDate")).Days;
        bool Overdue(JsonObject r) => Age(r) > N(r, "CreditDays");
        string Slab(JsonObject r) => Slabs.First(s => Age(r) <= s.Upto).Period;
        DateTime Month(DateTime day) => new DateTime(day.Year, day.Month, 1);
        DateTime DueMonth(JsonObject r) => Month(Overdue(r) ? asOn : Day(r, "InvoiceDate").AddDays(N(r, "CreditDays")));
        string Name(DateTime month) => month.ToString("MMM-yyyy", Inv);
        List<JsonObject> Per<TKey>(Func<JsonObject, TKey> key, string label, Func<TKey, string> text, string amount) =>
            invoices.GroupBy(key).OrderBy(g => g.Key).Select(g => new JsonObject { [label] = text(g.Key), [amount] = Money(Sum(g, "Balance")) }).ToList();

        List<JsonObject> main;
        if (p.ElementAtOrDefault(1) == "2")
        {
            var months = invoices.Select(r => Month(Day(r, "InvoiceDate"))).Distinct().OrderBy(m => m).ToList();
            main = By(invoices, "CustomerId").Select(g =>
            {
                var first = g.First();
                var row = new JsonObject { ["CustomerName"] = T(first, "CustomerName"), ["SalesMan"] = T(first, "SalesMan") };
                row["ElapsedDays"] = g.Max(Age).ToString(Inv);
                row["DueDays"] = g.Max(r => Age(r) - (int)N(r, "CreditDays")).ToString(Inv);
                row["CollCuttOffDate"] = asOn.AddDays(5).ToString("yyyy-MM-dd", Inv);
                foreach (var c in new[] { "CompanyType", "OnAccount", "UnAdjusted" }) row[c] = T(first, c);
                foreach (var m in months) row[Name(m)] = Sum(g.Where(r => Month(Day(r, "InvoiceDate")) == m), "Balance");
                row["NetBalance"] = Sum(g, "Balance");
                return row;
            }).ToList();
        }
        else
        {
            double cumulative = 0;
            main = invoices.OrderBy(r => T(r, "CustomerId")).ThenBy(r => Day(r, "InvoiceDate")).Select(r =>
            {
                var row = new JsonObject();
                foreach (var c in new[] { "CustomerId", "CustomerName", "SalesMan", "Branch", "WareHouse", "CreditDays" }) row[c] = T(r, c);
                row["ElapsedDays"] = Age(r).ToString(Inv);
                row["DueDays"] = (Age(r) - (int)N(r, "CreditDays")).ToString(Inv);
                row["CollectionMonth"] = Name(DueMonth(r));
                row["Status"] = Overdue(r) ? "Over Due" : "Due";
                row["CollCuttOffDate"] = asOn.AddDays(5).ToString("yyyy-MM-dd", Inv);
                foreach (var c in new[] { "InvoiceDate", "VoucherNo", "LPONo" }) row[c] = T(r, c);
                foreach (var s in Slabs) row[s.Column] = Money(Slab(r) == s.Period ? N(r, "Balance") : 0);
                row["NetAmount"] = Money(N(r, "Balance"));
                row["CompanyType"] = T(r, "CompanyType");
                row["CumulativeSum"] = Money(cumulative = Math.Round(cumulative + N(r, "Balance"), 2));
                foreach (var c in new[] { "OnAccount", "UnAdjusted", "PDCInHand" }) row[c] = T(r, c);
                row["DueAmount"] = Money(Overdue(r) ? 0 : N(r, "Balance"));
                row["OverDueAmount"] = Money(Overdue(r) ? N(r, "Balance") : 0);
                row["CollectionTarget"] = T(r, "CollectionTarget");
                return row;
            }).ToList();
        }
        var due = By(invoices, "CustomerId").Select(g =>
        {
            var first = g.First();
            var row = new JsonObject();
            foreach (var c in new[] { "CustomerId", "CustomerName", "CreditDays", "PaymentTerms", "SalesMan" }) row[c] = T(first, c);
            row["DueAmount"] = Money(Sum(g.Where(r => !Overdue(r)), "Balance"));
            row["OverDueAmount"] = Money(Sum(g.Where(Overdue), "Balance"));
            foreach (var c in new[] { "CollectionTarget", "CDCAmt", "PDCAmt", "PaymentMethod" }) row[c] = T(first, c);
            return row;
        }).ToList();
        return new[]
        {
            main,
            Per(r => Month(Day(r, "InvoiceDate")), "RptPeriod", Name, "NetBalance"),
            Per(r => Array.FindIndex(Slabs, s => s.Period == Slab(r)), "RptPeriod", i => Slabs[i].Period, "NetBalance"),
            Per(DueMonth, "DueMonth", Name, "DueAmount"),
            Per(r => T(r, "Category"), "ProductCategory", c => c, "Balance"),
            due,
        };
    };

    // Collection forecast as on the end date (segment 8): each invoice is expected its customer's credit days after its
    // date, the days based on (segment 11) 1 the last, 2 the average or 3 the actual credit days; week 1 is up to 7 days
    // after the as-on date (and what is overdue), weeks 2 and 3 the next weeks, week 4 the rest, per customer. The summary
    // (ChequeOnHand/Expected) is per customer with a cheque on hand or an amount expected, from the rows that the request's
    // path segments select (the route's columns): ChequeOnHand (cheques received up to the as-on date, still PDC), and
    // ExpectedPDC / ExpectedCDC (the amounts that the payment reminders expect by PDC, cheque type 0, or CDC, type 1).
    public static Report Forecast(string[] columns) => (data, invoices, p) =>
    {
        var asOn = DateTime.TryParse(p.ElementAtOrDefault(8), Inv, DateTimeStyles.None, out var d) ? d : DateTime.Today;
        string basedOn = p.ElementAtOrDefault(11) switch { "1" => "LastCreditDays", "3" => "ActualCreditDays", _ => "AverageCreditDays" };
        int Week(JsonObject r) => Math.Clamp(((Day(r, "InvoiceDate").AddDays(N(r, basedOn)) - asOn).Days + 6) / 7, 1, 4);
        JsonObject Weeks(JsonObject row, IEnumerable<JsonObject> g)
        {
            for (int w = 1; w <= 4; w++) row["Week " + w] = Sum(g.Where(r => Week(r) == w), "Balance");
            return row;
        }
        var main = By(invoices, "CustomerId").Select(g =>
        {
            var first = g.First();
            var row = new JsonObject();
            foreach (var c in new[] { "CustomerName", "SalesMan", "Branch", "LastCreditDays", "AverageCreditDays", "ActualCreditDays" }) row[c] = T(first, c);
            row["Outstanding"] = Sum(g, "Balance");
            return Weeks(row, g);
        }).ToList();
        var cheques = Select(data, "chequesreceived", columns, p).Where(c => T(c, "BankStatus") == "PDC" && Day(c, "ReceivedDate") <= asOn);
        double Expected(IEnumerable<JsonObject> g, string type) => Sum(g.Where(r => T(r, "ChequeType") == type), "ExpectedAmount");
        var summary = By(cheques.Concat(Select(data, "followups", columns, p)), "CustomerId").OrderBy(g => g.Key).Select(g => new JsonObject
        {
            ["CustomerName"] = T(g.First(), "CustomerName") ?? T(g.First(), "Customer"), ["SalesMan"] = T(g.First(), "SalesMan"),
            ["ChequeOnHand"] = Sum(g, "ChequeAmount"), ["ExpectedPDC"] = Expected(g, "0"), ["ExpectedCDC"] = Expected(g, "1"),
        }).Where(r => N(r, "ChequeOnHand") + N(r, "ExpectedPDC") + N(r, "ExpectedCDC") != 0).ToList();
        return new[] { main, summary };
    };

    // Customer Exposure and Customer Blocked Status: per customer of the table (its credit limit and days, status and other
    // data stay its own), the figures named (the page's columns) from the detail rows that the request's path segments
    // select (the route's columns): NetBalance and DueAmount (not yet overdue) from the receivables, AvailableLimit and
    // CrossedAmount (the balance's room within and excess over the credit limit), MaxElapsedDays (the oldest invoice's age
    // today), PDCInHand (cheques received still PDC), TotalExposure / Exposure (balance and PDC in hand), PendingSO /
    // PendingSOValue (the undelivered balance of the sales-order lines).
    public static Report Balances(string[] columns, params string[] figures) => (data, customers, p) =>
    {
        var invoices = Select(data, "receivables", columns, p);
        var cheques = Select(data, "chequesreceived", columns, p).Where(c => T(c, "BankStatus") == "PDC").ToList();
        var orders = Select(data, "salesorderlines", columns, p);
        int Age(JsonObject r) => (DateTime.Today - Day(r, "InvoiceDate")).Days;
        return One(customers.Select(c =>
        {
            bool Own(JsonObject r) => T(r, "CustomerId") == T(c, "CustomerId");
            var own = invoices.Where(Own).ToList();
            double balance = Sum(own, "Balance"), pdc = Sum(cheques.Where(Own), "ChequeAmount"), limit = N(c, "CreditLimit");
            foreach (var figure in figures)
                c[figure] = figure switch
                {
                    "NetBalance" => Money(balance),
                    "DueAmount" => Money(Sum(own.Where(r => Age(r) <= N(r, "CreditDays")), "Balance")),
                    "AvailableLimit" => Money(Math.Max(0, limit - balance)),
                    "CrossedAmount" => Money(Math.Max(0, balance - limit)),
                    "MaxElapsedDays" => own.Select(Age).DefaultIfEmpty(0).Max().ToString(Inv),
                    "PDCInHand" => Money(pdc),
                    "TotalExposure" or "Exposure" => Money(balance + pdc),
                    _ => Money(Sum(orders.Where(Own), "BalanceAmt")),
                };
            return c;
        }));
    };

    // ---- sales-order lines: Sales Order Status ----

    // mainData the lines; summaryData per customer (ordered, invoiced, closed without invoice, balance); statusSummaryData
    // per customer status (customers, pending value); salesManSummaryData per salesman (blocked and open customers and
    // their pending values).
    public static readonly Report SalesOrderStatus = (data, lines, p) =>
    {
        bool Blocked(JsonObject r) => T(r, "BlockedStatus") == "Blocked";
        var summary = By(lines, "CustomerId").Select(g =>
        {
            var first = g.First();
            var row = new JsonObject();
            foreach (var c in new[] { "SalesManId", "BranchId", "WarehouseId", "DivisionId", "CustomerName", "SalesMan" }) row[c] = T(first, c);
            double ordered = Sum(g, "SOGross"), invoiced = Sum(g, "INVGross"), balance = Sum(g, "BalanceAmt");
            row["OrderedAmount"] = Money(ordered);
            row["InvoicedAmount"] = Money(invoiced);
            row["ClosedAmount"] = Money(ordered - invoiced - balance);
            row["BalanceAmount"] = Money(balance);
            row["CustomerId"] = g.Key;
            return row;
        }).ToList();
        var status = By(lines, "BlockedStatus").OrderByDescending(g => g.Key).Select(g => new JsonObject
        {
            ["BlockedStatus"] = g.Key, ["Count"] = Customers(g).ToString(Inv), ["SOValue"] = Money(Sum(g, "BalanceAmt")),
        }).ToList();
        var salesmen = By(lines, "SalesManId").Select(g => new JsonObject
        {
            ["SalesMan"] = T(g.First(), "SalesMan"), ["Blocked"] = Customers(g.Where(Blocked)).ToString(Inv),
            ["Open"] = Customers(g.Where(r => !Blocked(r))).ToString(Inv), ["Total"] = Customers(g).ToString(Inv),
            ["BlockedSO"] = Money(Sum(g.Where(Blocked), "BalanceAmt")), ["OpenSO"] = Money(Sum(g.Where(r => !Blocked(r)), "BalanceAmt")),
            ["TotalPendingSO"] = Money(Sum(g, "BalanceAmt")),
        }).ToList();
        return new[] { lines, summary, status, salesmen };
    };

    // ---- dispatch lines: Dispatch Entry Register (the lines, and per supplier and product, in their order, the quantity, tons and gross) ----
    public static readonly Report DispatchEntry = (data, lines, p) => new[]
    {
        lines,
        lines.GroupBy(r => (T(r, "Supplier"), T(r, "Product"))).OrderBy(g => g.Key).Select(g => new JsonObject
        {
            ["Supplier"] = T(g.First(), "Supplier"), ["Product"] = T(g.First(), "Product"),
            ["TotalQuantity"] = Money(Sum(g, "Quantity")), ["QtyTon"] = Money(Sum(g, "QtyTon")), ["TotalGross"] = Money(Sum(g, "Gross")),
        }).ToList(),
    };
}
