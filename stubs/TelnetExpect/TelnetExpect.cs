// Stands in for the TelnetExpect library, which no package registry serves: only what the program calls.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace TelnetExpect
{
    public enum TelnetOption
    {
        Echo = 1
    }

    public class TelnetStream : NetworkStream
    {
        private TelnetStream(Socket socket) : base(socket, true)
        {
        }

        public static TelnetStream Connect(IPAddress address)
        {
            var socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            socket.Connect(address, 23);
            return new TelnetStream(socket);
        }

        // IAC DO (true) or IAC DONT (false)
        public void SetRemoteMode(TelnetOption option, bool enable)
        {
            Write(new byte[] { 255, (byte)(enable ? 253 : 254), (byte)option });
        }

        // Data only: IAC IAC is 255, WILL is answered DONT, DO WONT, other commands are taken out.
        public override int ReadByte()
        {
            int b = base.ReadByte();
            while (b == 255)
            {
                int command = base.ReadByte();
                if (command == 255)
                {
                    return 255;
                }
                int option = command >= 251 ? base.ReadByte() : 0;
                if (command == 251 || command == 253)
                {
                    Write(new byte[] { 255, (byte)(command == 251 ? 254 : 252), (byte)option });
                }
                b = base.ReadByte();
            }
            return b;
        }
    }

    public class Expector
    {
        private readonly Stream stream;

        public Expector(Stream stream)
        {
            this.stream = stream;
        }

        public void Expect(string text)
        {
            string received = "";
            while (!received.EndsWith(text, StringComparison.Ordinal))
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    throw new EndOfStreamException(text);
                }
                received += (char)b;
            }
        }

        public void SendLine(string line)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(line + "\r\n");
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
