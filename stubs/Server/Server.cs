// Stand-in for the game's HTTP servers and the ad tracker: the endpoints the game and BenchmarkSDK call.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace StubServer
{
    public class TrackerRequest
    {
        public string Path;
        public Dictionary<string, string> Query;
        public Dictionary<string, string> Headers;
    }

    // A POST the game sent to one of its servers: path (with its "test/" prefix, if any) and form fields.
    public class GameRequest
    {
        public string Path;
        public Dictionary<string, string> Form;
    }

    public static class Server
    {
        public static readonly ConcurrentQueue<TrackerRequest> TrackerRequests = new ConcurrentQueue<TrackerRequest>();
        public static readonly ConcurrentQueue<GameRequest> AnalyticsRequests = new ConcurrentQueue<GameRequest>();
        public static readonly ConcurrentQueue<GameRequest> VerificationRequests = new ConcurrentQueue<GameRequest>();
        // One save per device id, apart for test builds ("test/" + device id) as the game's paths keep them.
        public static readonly ConcurrentDictionary<string, string> Backups = new ConcurrentDictionary<string, string>();

        public static WebApplication Build(int port, string dataFolder)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            var app = builder.Build();
            app.MapGet("/track.php", Track);
            app.MapPost("/babapaz/purchase_verification/verify_v2.php", Verify);
            foreach (var prefix in new[] { "", "test/" })
            {
                app.MapPost("/babapaz/" + prefix + "remote_config/GetFile_v2.php", context => GetFile(context, dataFolder));
                app.MapPost("/babapaz/" + prefix + "analytics/SendAnalyticsData_v2.php", SendAnalyticsData);
                app.MapPost("/babapaz/" + prefix + "backup_server/CheckForBackup.php", context => CheckForBackup(context, prefix));
                app.MapPost("/babapaz/" + prefix + "backup_server/SendBackup.php", context => SendBackup(context, prefix));
            }
            return app;
        }

        // Reads the form and prints the request in one line. Returns null, having answered 400, when a field the game
        // sends is missing, or one of "filled" is empty.
        private static async Task<Dictionary<string, string>> ReadForm(HttpContext context, string[] fields, string[] filled)
        {
            var form = new Dictionary<string, string>();
            if (context.Request.HasFormContentType)
                foreach (var field in await context.Request.ReadFormAsync())
                    form[field.Key] = field.Value.ToString();
            Console.WriteLine($"{context.Request.Path}{context.Request.QueryString} " +
                string.Join(" ", form.Select(f => f.Key + "=" + (f.Value.Length > 60 ? f.Value.Substring(0, 60) + "..." : f.Value))));
            var missing = fields.Where(f => !form.ContainsKey(f)).Concat(filled.Where(f => form.ContainsKey(f) && form[f] == "")).ToList();
            if (missing.Count == 0)
                return form;
            context.Response.StatusCode = 400;
            await context.Response.WriteAsJsonAsync(new { status = -1, info = "missing " + string.Join(",", missing) });
            return null;
        }

        // Remote config: the named file of the data folder (stages, upgrades, ..., GameVersion.json), as it is there.
        private static async Task GetFile(HttpContext context, string dataFolder)
        {
            var form = await ReadForm(context, new[] { "u", "p", "s", "v" }, new[] { "u", "p", "v" });
            if (form == null)
                return;
            var file = context.Request.Query["file"].ToString();
            var path = Path.Combine(dataFolder, file);
            if (file == "" || file != Path.GetFileName(file) || !file.EndsWith(".json") || !File.Exists(path))
            {
                context.Response.StatusCode = 404;
                await context.Response.WriteAsync("no such file: " + file);
                return;
            }
            context.Response.ContentType = "application/json; charset=utf-8";
            await context.Response.WriteAsync(await File.ReadAllTextAsync(path));
        }

        // Purchase verification: a stand-in can't ask the store, so every purchase is refused as not found (-10).
        private static async Task Verify(HttpContext context)
        {
            var form = await ReadForm(context, new[] { "u", "p", "v", "market", "token", "sku", "price" }, new[] { "u", "p", "token", "sku" });
            if (form == null)
                return;
            VerificationRequests.Enqueue(new GameRequest { Path = context.Request.Path, Form = form });
            await context.Response.WriteAsJsonAsync(new { status = -10, info = "purchase not found" });
        }

        // Analytics: keeps what it is sent; "d" is the JSON summary of the player.
        private static async Task SendAnalyticsData(HttpContext context)
        {
            var form = await ReadForm(context, new[] { "p", "v", "d" }, new[] { "p", "d" });
            if (form == null)
                return;
            try
            {
                JsonDocument.Parse(form["d"]).Dispose();
            }
            catch (JsonException)
            {
                context.Response.StatusCode = 400;
                await context.Response.WriteAsJsonAsync(new { status = -1, info = "d is no JSON" });
                return;
            }
            AnalyticsRequests.Enqueue(new GameRequest { Path = context.Request.Path, Form = form });
            await context.Response.WriteAsJsonAsync(new { status = 0, info = "recorded" });
        }

        // Backup check: the device's kept save, or "null" when there is none.
        private static async Task CheckForBackup(HttpContext context, string prefix)
        {
            var form = await ReadForm(context, new[] { "device_id", "password", "v" }, new[] { "device_id", "password" });
            if (form == null)
                return;
            await context.Response.WriteAsync(Backups.TryGetValue(prefix + form["device_id"], out var save) ? save : "null");
        }

        // Backup upload: keeps the save as the device's one backup; an empty save (a new player's) keeps the old one.
        private static async Task SendBackup(HttpContext context, string prefix)
        {
            var form = await ReadForm(context, new[] { "device_id", "password", "v", "save" }, new[] { "device_id", "password" });
            if (form == null)
                return;
            if (form["save"] != "")
                Backups[prefix + form["device_id"]] = form["save"];
            await context.Response.WriteAsync("ok");
        }

        // The ad tracker: an install carries code and gps_adid, a purchase its market, token, sku and price too.
        private static IResult Track(HttpContext context)
        {
            var request = new TrackerRequest
            {
                Path = context.Request.Path,
                Query = context.Request.Query.ToDictionary(q => q.Key, q => q.Value.ToString()),
                Headers = context.Request.Headers.ToDictionary(h => h.Key, h => h.Value.ToString())
            };
            TrackerRequests.Enqueue(request);
            Console.WriteLine($"track.php {context.Request.QueryString} Authorization={context.Request.Headers.Authorization}");
            var missing = new[] { "code", "gps_adid" }.Where(k => string.IsNullOrEmpty(context.Request.Query[k])).ToList();
            if (context.Request.Query.ContainsKey("purchaseMarket"))
                missing.AddRange(new[] { "purchaseToken", "purchaseSKU", "price" }.Where(k => string.IsNullOrEmpty(context.Request.Query[k])));
            if (!context.Request.Headers.Authorization.ToString().StartsWith("Token "))
                missing.Add("Authorization");
            if (missing.Count > 0)
                return Results.Json(new { status = -1, info = "missing " + string.Join(",", missing) }, statusCode: 400);
            var kind = context.Request.Query.ContainsKey("purchaseMarket") ? "purchase" : "install";
            return Results.Json(new { status = 0, info = kind + " tracked" });
        }
    }
}
