// Stand-in for the game's HTTP servers and the ad tracker: the endpoints the game and BenchmarkSDK call.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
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

    public static class Server
    {
        public static readonly ConcurrentQueue<TrackerRequest> TrackerRequests = new ConcurrentQueue<TrackerRequest>();

        public static WebApplication Build(int port, string dataFolder)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            var app = builder.Build();
            app.MapGet("/track.php", Track);
            return app;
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
