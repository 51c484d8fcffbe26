using System;

/// <summary>
/// The start: the scene builders, scene Main, then one command a line from standard input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--mode") GameScene.Mode = (GAMEMODE)Enum.Parse(typeof(GAMEMODE), args[i + 1]);
        }
        Commands.Start();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (Console.IsInputRedirected && line.Trim().Length > 0) Console.WriteLine("> " + line);
            string output = Commands.Execute(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
    }
}
