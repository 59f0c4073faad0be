// Stand-in for the company's backend server: its database, a JSON file of tables read into memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text.Json.Nodes;

namespace ralveTro.Server;

// The data file is one JSON object: "version" (the app version offered by Version/version.txt) and
// tables, each an array of row objects. Column names are matched case-insensitively, as the app's
// JSON reader does. Changes live in memory only; the file is never written.
// Dates relative to the day the file is read may be written as {today}, {today-7}, {today+1} (yyyy-MM-dd),
// or to the first of January of its year as {jan1}, {jan1+14} (rows on {jan1} stay within the app's default range whatever the day),
// with a .NET format after a colon ({today-7:dd/MM/yyyy}, {today:yyyy}) or ":ms" for milliseconds since
// 1970 at noon UTC ("/Date({today-7:ms})/"); Load replaces them.
public class ServerData
{
    public static readonly JsonNodeOptions Options = new() { PropertyNameCaseInsensitive = true };

    readonly JsonObject root;

    public ServerData(JsonObject root) { this.root = root; }

    public static ServerData Load(string file) =>
        new(JsonNode.Parse(Expand(File.ReadAllText(file)), Options).AsObject());

    // The text with each {today…} replaced (see above).
    static string Expand(string text) => Regex.Replace(text, @"\{(?<base>today|jan1)(?<days>[+-]\d+)?(:(?<format>[^}]+))?\}", m =>
    {
        var day = (m.Groups["base"].Value == "jan1" ? new DateTime(DateTime.Today.Year, 1, 1) : DateTime.Today)
            .AddDays(m.Groups["days"].Success ? int.Parse(m.Groups["days"].Value) : 0);
        string format = m.Groups["format"].Success ? m.Groups["format"].Value : "yyyy-MM-dd";
        return format == "ms"
            ? ((long)(DateTime.SpecifyKind(day, DateTimeKind.Utc).AddHours(12) - DateTime.UnixEpoch).TotalMilliseconds).ToString(CultureInfo.InvariantCulture)
            : day.ToString(format, CultureInfo.InvariantCulture);
    });

    // A copy of an entry ("version" or a table); null when absent.
    public JsonNode Get(string key)
    {
        lock (root) return root[key]?.DeepClone();
    }

    // Replaces an entry, e.g. Set("version", "2.0.0") or Set("users", JsonNode.Parse("[...]")).
    public void Set(string key, JsonNode value)
    {
        lock (root) root[key] = value == null ? null : JsonNode.Parse(value.ToJsonString(), Options);
    }

    public void Add(string table, JsonObject row)
    {
        lock (root)
        {
            if (root[table] is not JsonArray rows) root[table] = rows = new JsonArray(Options);
            rows.Add(JsonNode.Parse(row.ToJsonString(), Options));
        }
    }

    // Copies of the rows of a table that pass the test (none when the table is absent).
    public List<JsonObject> Rows(string table, Func<JsonObject, bool> test)
    {
        lock (root)
        {
            if (root[table] is not JsonArray rows) return new List<JsonObject>();
            return rows.OfType<JsonObject>().Where(test).Select(r => r.DeepClone().AsObject()).ToList();
        }
    }

    // A column's value as text: strings as they are, numbers and booleans as written; null when absent.
    public static string Text(JsonObject row, string column) => row[column] switch
    {
        null => null,
        JsonValue v when v.TryGetValue(out string s) => s,
        JsonNode n => n.ToJsonString(),
    };
}
