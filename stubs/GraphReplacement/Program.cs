// Starts the Graph replacement with its sign-in stand-in on the address root given as the argument
// (e.g. http://127.0.0.1:47312) and serves until the process is stopped.
using System;
using System.Threading;

namespace GraphReplacement
{
    static class Program
    {
        static void Main(string[] args)
        {
            new GraphServer(args[0], "user@localhost").Start();
            Console.WriteLine("Serving " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
