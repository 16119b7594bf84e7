// Stand-in for the app's backend: starts BackendServer on 127.0.0.1.
//   dotnet run --project stubs/Backend -- [--port 5080] [--state data-folder]
namespace MidaTo.Backend
{
    using System;
    using System.IO;
    using System.Threading.Tasks;

    /// <summary>
    /// Starts the backend replacement and serves until stopped.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Entry point.
        /// </summary>
        public static async Task Main(string[] args)
        {
            var port = 5080;
            var state = Path.Combine(Environment.CurrentDirectory, "data", "backend");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
                else if (args[i] == "--state")
                {
                    state = args[i + 1];
                }
            }

            var server = new BackendServer(Path.Combine(AppContext.BaseDirectory, "data"), state);
            await server.StartAsync(port);
            Console.WriteLine($"MidaTo backend replacement listening on {server.Url} (state in {state})");
            await server.WaitForShutdownAsync();
        }
    }
}
