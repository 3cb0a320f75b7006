// The start: dotnet run --project example -- --data DIR [--seed N] [--debug] [SCRIPT]
//        or: dotnet run --project example -- --validate digit|phone TEXT
using System;
using System.IO;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// "--validate" returns at once with ValidateMode's result and ignores any later arguments.
        /// "--data" is required. A script path is read if given, or else standard input, and Quit
        /// runs after the script ends.
        /// </summary>
        public static int Main(string[] args)
        {
            string data = null, script = null;
            int seed = 0;
            bool debug = false;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--validate":
                        // Two more arguments are needed: the mode and the text.
                        if (i + 2 >= args.Length) return Usage();
                        return ValidateMode.Run(args[i + 1], args[i + 2], Console.Out);
                    // A "--data" or "--seed" at the very end has no value, so args[++i] throws.
                    case "--data": data = args[++i]; break;
                    case "--seed": seed = int.Parse(args[++i]); break;
                    case "--debug": debug = true; break;
                    // Any other argument is taken as the script path, so the last one wins.
                    default: script = args[i]; break;
                }
            }
            if (data == null) return Usage();
            Game.Start(data, seed, debug);
            // When no script path is given, the using block disposes Console.In at the end.
            using (var reader = script != null ? new StreamReader(script) : Console.In)
                Game.RunScript(reader);
            Game.Quit();
            return 0;
        }

        static int Usage()
        {
            Console.Error.WriteLine("usage: --data DIR [--seed N] [--debug] [SCRIPT]  |  --validate digit|phone TEXT");
            // Exit code 2 signals wrong arguments.
            return 2;
        }
    }
}
