// Command line: dotnet run --project example -- [--seed N] [--prefs FILE] [--android] [SCRIPT]
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        int seed = 0;
        bool android = false;
        // Without --prefs, the preferences file lives in an animal-boat folder under the user's
        // application data folder.
        string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "animal-boat", "prefs.txt");
        // A script of "-" (the default) reads commands from standard input; if several bare
        // arguments are given, the last one wins.
        string script = "-";
        for (int i = 0; i < args.Length; i++)
        {
            // A value flag given as the last argument (for example "--seed" with nothing after it)
            // falls to the usage branch and exits with 2.
            if (args[i] == "--seed" && i + 1 < args.Length) seed = int.Parse(args[++i]);
            else if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
            else if (args[i] == "--android") android = true;
            else if (args[i].StartsWith("--"))
            {
                Console.Error.WriteLine("usage: example [--seed N] [--prefs FILE] [--android] [SCRIPT|-]");
                return 2;
            }
            else script = args[i];
        }
        // Creates the preferences file's folder before Host.Launch receives the path.
        string dir = Path.GetDirectoryName(Path.GetFullPath(prefs));
        Directory.CreateDirectory(dir);
        Host.Launch(seed, prefs, android);
        using (TextReader input = script == "-" ? Console.In : new StreamReader(script))
            Host.Play(input);
        return 0;
    }
}
