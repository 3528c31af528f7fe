// Stand-in for the product's backend (REST API and file storage), see README.md "stubs/".
using System;
using System.IO;
using System.Threading;

namespace BackendStub
{
    public static class Program
    {
        // args[0]: port (default 5000); args[1]: data folder (default: "data" beside the exe).
        public static int Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 5000;
            var dataFolder = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

            using (var backend = new Backend(port, dataFolder))
            {
                backend.Start();
                Console.WriteLine(backend.BaseUri);

                // Enter stops the server; with no stdin (closed or /dev/null) it runs until killed.
                if (Console.ReadLine() == null)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
            }

            return 0;
        }
    }
}
