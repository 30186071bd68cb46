// Starts the game at the Interface scene (or the book example with the argument "book") and runs the
// commands typed on standard input until it ends.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args.Length > 0 && args[0] == "book" ? "Book" : "Interface");
        Host.Wait(1.5f); // the menu's buttons pop in

        string line;
        while ((line = Console.ReadLine()) != null) Host.Command(line);
    }
}
