// The phone stand-in: the console program; one command a line on standard input, the screen after each.
using System;
using System.Linq;
using System.Text;

namespace PhoneHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            Console.InputEncoding = new UTF8Encoding(false);
            using (var phone = Phone.Start(args.FirstOrDefault()))
            {
                Console.WriteLine("phone: app started; web service at " + phone.ServiceUrl + (phone.Service != null ? " (in this process)" : "") + "; help lists the commands");
                Console.WriteLine(phone.Screen);
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0)
                    {
                        continue;
                    }
                    if (line == "quit")
                    {
                        break;
                    }
                    Console.WriteLine();
                    if (Console.IsInputRedirected)
                    {
                        Console.WriteLine("> " + line);
                    }
                    Console.WriteLine(phone.Do(line));
                }
            }
            return 0;
        }
    }
}
