// Stand-in for the game client that the launcher starts as bin/Launcher.exe; not the real game.
// It writes the arguments it was started with to started.txt beside itself and exits.
using System;
using System.IO;

class Program
{
    static void Main(string[] args)
    {
        File.WriteAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "started.txt"), args);
    }
}
