// The device stand-in's console: prints the screen after each typed command (see README).
using System;

namespace Talsalor.Device
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var device = new Device())
            {
                Console.Write(device.Boot());
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    Console.WriteLine("> " + line);
                    Console.Write(device.Run(line));
                }
            }
        }
    }
}
