using System;

/// <summary>
/// The game's start: loads MainMenu, then runs one command a line from standard input until quit.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var host = new GameHost();
        string line;
        while (host.Running && (line = Console.ReadLine()) != null)
        {
            host.Execute(line);
        }
    }
}
