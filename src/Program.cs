using System;

namespace BlackboardTetris
{
    public static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Disposing the game after Run returns releases its graphics resources.
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}
