// The start: stands in for the Unity player. Fills the scene table, loads the first scene and runs the player loop.
using System;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("start: the engine stand-in is not laid yet");
            return 0;
        }
    }
}
