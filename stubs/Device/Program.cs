// The phone that plays Android's part for the app, as a console program: it starts the app, prints the screen,
// then reads commands from standard input, one a line, and prints the screen after each, until quit or end of input.
//   type <x:Name or placeholder> <text>   tap <x:Name or text>   pick <x:Name> <item text>   date <x:Name> <yyyy-MM-dd>
//   row <x:Name> <n>   back   answer <button text or typed text>   camera <file>   gps <lat> <lon>   screen   quit
// Lines starting with # are skipped. The app's database lives under $HOME (set HOME to a folder of its own for a fresh phone).
using System;

namespace ralveTro.Device
{
    static class Program
    {
        static int Main()
        {
            using (var phone = new Handset())
            {
                Console.WriteLine(phone.Start());
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    if (line == "quit") break;
                    if (Console.IsInputRedirected) Console.WriteLine("> " + line);
                    Console.WriteLine(phone.Run(line));
                }
            }
            return 0;
        }
    }
}
