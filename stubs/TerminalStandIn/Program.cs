// Stand-in for an MT-600 terminal on a serial line: runs Mt600Terminal on the pty path it is
// given until it is killed.
using System;
using System.Threading;

namespace TerminalStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: TerminalStandIn <pty path> [serial id]");
                return 2;
            }
            using (var terminal = new Mt600Terminal(args[0], 8, args.Length > 1 ? uint.Parse(args[1]) : 7001))
            {
                terminal.Open();
                Console.WriteLine("MT-600 stand-in, net number 8, id " + terminal.Id + ", on " + args[0]);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
