// Stand-in for the company's backend server (a WCF-style REST service): the HTTP side.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
// table it reads, and for each following path segment the column a row must match (null: not matched).
// A segment that is empty or "0" means all; a row without the column matches any value.
// Also: an extra test of a row against the segments.
public record Route(string Op, string Table, string[] Columns, Func<JsonObject, string[], bool> Also = null);

public static class ServerHost
{
    // Dashboard path: salesman / branch / isByComp / company type / flag.
    static readonly string[] Dashboard = { "SalesManId", "BranchId", "IsByComp", "CType", null };

    public static readonly Route[] Routes =
    {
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
        new("GetQuickFollowupCustomersList", "followups", new[] { "SalesManId", "CType" }),
        new("GetFeedbackMaster", "feedbacks", new string[0]),
        new("GetRPFeedbackMaster", "rpfeedbacks", new string[0]),
        new("GetMyMenus", "menus", new[] { "UserId" }),
        new("CTypeData", "ctypes", new[] { "SalesManId" }),
        new("GetUserRoles", "userroles", new[] { "UserId" }),
        new("BindSalesCardDetails", "salescard", Dashboard),
        new("SalesTargetVsAcheived", "salestarget", Dashboard),
        new("BindCollectionVsAcheived", "collectiontarget", Dashboard),
        new("BindMonthlyTotalSalesDetails", "monthlysales", Dashboard),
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

        app.MapGet("/Version/version.txt", () =>
            data.Get("version") is JsonValue v ? Results.Text(v.ToString()) : Results.NotFound());
        app.MapGet("/Login/{user}/{password}", (string user, string password) =>
            Wrap("Login", Login(data, user, password)));
        foreach (var route in Routes)
            app.MapGet("/" + route.Op + "/{**args}", (HttpRequest req) =>
                Wrap(route.Op, Select(data, route, req.RouteValues["args"] as string)));

        // For tests and by hand: read or replace an entry of the data ("version" or a table).
        app.MapGet("/admin/{key}", (string key) =>
            Results.Text(data.Get(key)?.ToJsonString(Json) ?? "null", "application/json"));
        app.MapPut("/admin/{key}", async (string key, HttpRequest req) =>
        {
            data.Set(key, JsonNode.Parse(await new StreamReader(req.Body).ReadToEndAsync(), ServerData.Options));
            return Results.Ok();
        });

        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    // The data a running app serves; changes are seen by the next request.
    public static ServerData Data(WebApplication app) => app.Services.GetRequiredService<ServerData>();

    static List<JsonObject> Select(ServerData data, Route route, string args)
    {
        string[] p = (args ?? "").Split('/');
        return data.Rows(route.Table, row => Matches(row, route.Columns, p) && (route.Also == null || route.Also(row, p)));
    }

    static bool Matches(JsonObject row, string[] columns, string[] p)
    {
        for (int i = 0; i < columns.Length && i < p.Length; i++)
        {
            if (columns[i] == null || p[i] == "" || p[i] == "0") continue;
            string value = ServerData.Text(row, columns[i]);
            if (value != null && !string.Equals(value, p[i], StringComparison.OrdinalIgnoreCase)) return false;
        }
        return true;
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
    static IResult Wrap(string op, List<JsonObject> rows)
    {
        var body = new JsonObject { [op + "Result"] = new JsonArray(rows.ToArray<JsonNode>()).ToJsonString(Json) };
        return Results.Text(body.ToJsonString(Json), "application/json; charset=utf-8");
    }
}
