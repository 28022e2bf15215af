using System;

// The host program: starts the game as the engine would and reads the Player's commands, one a line.
public static class Program
{
    public static void Main()
    {
        Commands commands = Commands.StartGame(Console.Out);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            commands.Execute(line);
        }
    }
}
