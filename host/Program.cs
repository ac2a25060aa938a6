using System;

namespace Host
{
    /// <summary>
    /// Starts the game on the engine stand-in and plays it from typed commands:
    /// tap X Y, hold X Y SECONDS [X2 Y2], press BUTTON, key KEY, wait SECONDS, pause, resume, show, quit.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefs = args.Length > 0 ? args[0] : "game.prefs";
            var game = new GameHost(Console.WriteLine);
            game.Boot(prefs);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!game.Execute(line)) break;
            }
            game.Quit();
            return 0;
        }
    }
}
