/*
 * Starts the program by running the game-path repair at construction.
 */
namespace GameList
{
    class Program
    {
        static void Main(string[] args)
        {
            new Repair();
           
        }
    }
}
