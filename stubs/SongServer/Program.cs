// Stand-in for the Zaldevex catalog server (songs.example, www.songbook-data.example): the command line.
//   dotnet run --project stubs/SongServer -- [--port N] [--data DIR]
// Prints "Listening on http://127.0.0.1:PORT/" and serves DIR under /zaldevex/data/ until killed
// (Ctrl+C) or its standard input is closed.
namespace SongServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port = 0;
            string data = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port) && port >= 0 && port <= 65535)
                    i++;
                else if (args[i] == "--data" && i + 1 < args.Length)
                    data = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: SongServer [--port N] [--data DIR]   (port 0 or absent: a free port; data: the sample catalog)");
                    return 2;
                }
            }

            SongServer server;
            try
            {
                server = SongServer.Start(data, port);
            }
            catch (Exception ex) when (ex is IOException)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }

            using (server)
            using (var done = new ManualResetEventSlim())
            {
                Console.WriteLine($"Listening on http://127.0.0.1:{server.Port}/");
                Console.Out.Flush();

                // Ctrl+C and SIGTERM stop the server's host
                server.Stopping.Register(done.Set);

                // stdin closed ends the server; stdin that is /dev/null (a background job) does not
                if (!StdinIsNull())
                {
                    new Thread(() =>
                    {
                        while (Console.In.Read() != -1)
                        {
                        }
                        done.Set();
                    }) { IsBackground = true }.Start();
                }

                done.Wait();
            }

            return 0;
        }

        static bool StdinIsNull()
        {
            try
            {
                return new FileInfo("/proc/self/fd/0").LinkTarget == "/dev/null";
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
