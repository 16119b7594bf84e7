// Stand-in for the phone that runs the app: starts MidaTo and reads typed commands from standard input.
//   dotnet run --project stubs/Device -- [--data data/device] [--server http://127.0.0.1:5080] [--screen 2560x1600]
namespace MidaTo.Device
{
    using System;
    using System.IO;

    /// <summary>
    /// Starts the app on the device stand-in and takes commands line by line until quit.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Entry point.
        /// </summary>
        public static int Main(string[] args)
        {
            var data = Path.Combine(Environment.CurrentDirectory, "data", "device");
            string server = null;
            string screen = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data")
                {
                    data = args[i + 1];
                }
                else if (args[i] == "--server")
                {
                    server = args[i + 1];
                }
                else if (args[i] == "--screen")
                {
                    screen = args[i + 1];
                }
            }

            DeviceRunner.Start(data, server, screen);
            Console.Write(DeviceRunner.Screen());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.Write(DeviceRunner.Execute(line));
                if (!line.TrimStart().StartsWith("screen"))
                {
                    Console.Write(DeviceRunner.Screen());
                }
            }

            DeviceRunner.Stop();
            return 0;
        }
    }
}
