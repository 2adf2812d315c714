// The example player's start: loads the Menu scene, then runs one command a line from standard input
// (see Player.cs for the commands and settings).
using System;

public static class Program
{
    public static void Main()
    {
        Player.Start();
        string line;
        while ((line = Console.ReadLine()) != null && Player.Run(line))
        {
        }
    }
}
