// Stand-in for the game's HTTP servers and the ad tracker (track.php), on 127.0.0.1.
// Start: dotnet run --project stubs/Server -- [port] [remote-config data folder]
using System;
using System.IO;

namespace StubServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : int.Parse(Environment.GetEnvironmentVariable("DRALERIO_SERVER_PORT") ?? "5080");
            var data = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("DRALERIO_SERVER_DATA") ?? FindData();
            var app = Server.Build(port, data);
            Console.WriteLine($"server stand-in on http://127.0.0.1:{port}/ (data: {data})");
            app.Run();
        }

        // The repo's remote-config files, from the current folder or one of its parents (the repo root or below it).
        private static string FindData()
        {
            var relative = Path.Combine("002_Dralerio", "Data", "Resources", "RemoteConfig");
            for (var folder = new DirectoryInfo(Directory.GetCurrentDirectory()); folder != null; folder = folder.Parent)
                if (Directory.Exists(Path.Combine(folder.FullName, relative)))
                    return Path.Combine(folder.FullName, relative);
            return relative;
        }
    }
}
