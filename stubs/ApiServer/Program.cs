// Stand-in for the app's backend (CoreConfig.API_URL): the console start.
//   dotnet run --project stubs/ApiServer -- --port 5080 [--data FILE]
// Without --data the data file is ApiServer.data.json in this project's folder. Point the app at
// it with EVTEREX_API_URL=http://127.0.0.1:5080/ (read by EVTEREX.Config.OverwriteMaster).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace StubServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int Port = 5080;
            string Data_File = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out int Port_Arg))
                {
                    Port = Port_Arg;
                    i++;
                }
                else if (args[i] == "--data" && i + 1 < args.Length)
                {
                    Data_File = args[++i];
                }
                else
                {
                    Console.Error.WriteLine("usage: ApiServer [--port N] [--data FILE]");
                    return 2;
                }
            }
            Data_File = Data_File ?? Path.Combine(Project_Folder(), "ApiServer.data.json");

            ApiServer Server = ApiServer.Start(Port, Data_File, Console.WriteLine);
            Console.WriteLine("ApiServer listening on " + Server.Url + " with data " + Server.Data_File);

            var Stopped = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; Stopped.Set(); };
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, Signal => { Signal.Cancel = true; Stopped.Set(); }))
            {
                Stopped.Wait();
            }
            Server.Stop();
            Console.WriteLine("ApiServer stopped");
            return 0;
        }

        // The folder of ApiServer.csproj above the build output, else the output folder.
        static string Project_Folder()
        {
            for (var Folder = new DirectoryInfo(AppContext.BaseDirectory); Folder != null; Folder = Folder.Parent)
            {
                if (File.Exists(Path.Combine(Folder.FullName, "ApiServer.csproj")))
                {
                    return Folder.FullName;
                }
            }
            return AppContext.BaseDirectory;
        }
    }
}
