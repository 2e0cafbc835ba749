// Example: sends an install and a Cafebazaar purchase request to the tracker and prints the results.
// Usage: dotnet run --project 001_EltaDorBenchmark/Example -- <install code> <purchase code> <advertise id> [sku] [price]
using System;
using EltaDor.Benchmark;

public static class Program
{
    public static void Main(string[] args)
    {
        var sdk = new BenchmarkSDK(args[0], args[1], args[2]);
        var installed = sdk.SendInstallRequest(out var response);
        Console.WriteLine($"install: {installed} {response}");
        var purchased = sdk.SendCafebazaarPurchaseRequest(BenchmarkSDK.Market.Cafebazaar, "client", "secret", "refresh", "token-1", args.Length > 3 ? args[3] : "gem_pack", args.Length > 4 ? int.Parse(args[4]) : 10000);
        Console.WriteLine($"purchase: {purchased}");
    }
}
