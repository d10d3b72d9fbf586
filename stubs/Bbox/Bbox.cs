// Stand-in for the Bbox router's telnet console: lets in admin / BGCVDSL2, prints each command it is sent.
// Start: dotnet run --project stubs/Bbox -- 127.0.0.1 (listens on port 23)
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Bbox
{
    class Program
    {
        static void Main(string[] args)
        {
            var listener = new TcpListener(IPAddress.Parse(args.Length > 0 ? args[0] : "127.0.0.1"), 23);
            listener.Start();
            while (true)
            {
                using (var stream = new NetworkStream(listener.AcceptSocket(), true))
                using (var writer = new StreamWriter(stream) { AutoFlush = true })
                {
                    try
                    {
                        writer.Write("login: ");
                        string login = ReadLine(stream);
                        writer.Write("Password: ");
                        if (login != "admin" || ReadLine(stream) != "BGCVDSL2")
                        {
                            continue;
                        }
                        while (true)
                        {
                            writer.Write("[admin @ home]$ ");
                            string command = ReadLine(stream);
                            if (command == null)
                            {
                                break;
                            }
                            Console.WriteLine(command);
                        }
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }

        // A line, telnet options (IAC, command, option) left out; null once the client has closed.
        static string ReadLine(Stream stream)
        {
            string line = "";
            int b;
            while ((b = stream.ReadByte()) != '\n')
            {
                if (b < 0)
                {
                    return null;
                }
                if (b == 255)
                {
                    stream.ReadByte();
                    stream.ReadByte();
                }
                else if (b != '\r')
                {
                    line += (char)b;
                }
            }
            return line;
        }
    }
}
