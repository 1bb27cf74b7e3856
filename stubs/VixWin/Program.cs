// Stand-in for the imaging program that hosts the log book's archive (not rebuilt here): an exe
// with file version 2 that register.sh enters in the registry as the installed program.
namespace VixWin
{
    internal static class Program
    {
        private static void Main()
        {
            System.Console.WriteLine("VixWin stand-in: the imaging program itself is not part of this project.");
        }
    }
}
