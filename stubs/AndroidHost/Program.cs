// The stand-in phone's console: `dotnet run --project stubs/AndroidHost -- [--data DIR]`. Starts the
// app's launcher activity, prints the screen and reads commands (see Phone.Help) until quit or the
// input ends. The app's own Console output goes to DIR/console.log, not onto the screen.
using System;
using System.IO;

namespace AndroidHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dataDir = Path.Combine(Directory.GetCurrentDirectory(), "phone-data");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                    dataDir = args[++i];
                else if (args[i] == "--help" || args[i] == "-h")
                {
                    Console.WriteLine("usage: AndroidHost [--data DIR]");
                    Console.WriteLine(Phone.Help);
                    return 0;
                }
                else
                {
                    Console.Error.WriteLine("unknown argument: " + args[i]);
                    return 2;
                }
            }

            // The app's own console lines go to DIR/console.log, as a phone keeps them in its log;
            // the phone's screen keeps the real standard output.
            TextWriter screen = Console.Out;
            Directory.CreateDirectory(dataDir);
            using var appConsole = new StreamWriter(Path.Combine(dataDir, "console.log"), true) { AutoFlush = true };
            Console.SetOut(appConsole);

            var phone = new Phone();
            try
            {
                screen.WriteLine(phone.Start(dataDir));
            }
            catch (InvalidOperationException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            screen.WriteLine("(type 'help' for the commands; the app's console output goes to " + Path.Combine(phone.DataDir, "console.log") + ")");
            while (!phone.IsQuit)
            {
                screen.Write("> ");
                screen.Flush();
                string line = Console.ReadLine();
                if (line == null)
                    break;
                screen.WriteLine(phone.Run(line));
            }
            return 0;
        }
    }
}
