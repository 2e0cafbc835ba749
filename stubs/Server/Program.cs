// Stand-in for the game's HTTP servers and the ad tracker (track.php), on 127.0.0.1.
// Start: dotnet run --project stubs/Server -- [port] [data folder]
using System;
using System.IO;

namespace StubServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : int.Parse(Environment.GetEnvironmentVariable("DRALERIO_SERVER_PORT") ?? "5080");
            var data = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "Data");
            var app = Server.Build(port, data);
            Console.WriteLine($"server stand-in on http://127.0.0.1:{port}/ (data: {data})");
            app.Run();
        }
    }
}
