// The stand-in phone's console: `dotnet run --project stubs/AndroidHost -- [--data DIR]`. Starts the
// app's launcher activity, prints the screen and reads commands (see Phone.Help) until quit or the
// input ends.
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

            var phone = new Phone();
            try
            {
                Console.WriteLine(phone.Start(dataDir));
            }
            catch (InvalidOperationException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            Console.WriteLine("(type 'help' for the commands)");
            while (!phone.IsQuit)
            {
                Console.Write("> ");
                string line = Console.ReadLine();
                if (line == null)
                    break;
                Console.WriteLine(phone.Run(line));
            }
            return 0;
        }
    }
}
