// Stands in for the wall panels and the processors that PanelControlsDLL.CustomClass.DevManager2
// searches and connects over UDP: it answers on a loopback port with the devices its command
// line names.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PanelDevice
{
    class Program
    {
        const ushort CMD_SEARCH = 0x0001;
        const ushort CMD_CONNECT = 0x0002;
        const ushort CMD_PRO_SEARCH = 0x0003;

        static readonly List<IPAddress> panels = new List<IPAddress>();
        static readonly List<KeyValuePair<string, UdpClient>> processors = new List<KeyValuePair<string, UdpClient>>();
        static readonly Dictionary<IPAddress, UdpClient> listeners = new Dictionary<IPAddress, UdpClient>();

        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: PanelDevice <port> [panel=<ip>]... [processor=<name>@<ip>]...");
                return 1;
            }
            int port = int.Parse(args[0]);
            Listen(IPAddress.Loopback, port);
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i].StartsWith("panel="))
                {
                    IPAddress ip = IPAddress.Parse(args[i].Substring(6));
                    panels.Add(ip);
                    Listen(ip, port);
                }
                else if (args[i].StartsWith("processor="))
                {
                    string[] part = args[i].Substring(10).Split('@');
                    processors.Add(new KeyValuePair<string, UdpClient>(part[0], new UdpClient(new IPEndPoint(IPAddress.Parse(part[1]), 0))));
                }
            }
            Console.WriteLine("ready on 127.0.0.1:" + port);
            // Runs until its input closes.
            while (Console.ReadLine() != null) { }
            return 0;
        }

        /// <summary>
        /// Every address a panel has (and 127.0.0.1) gets a socket on the port.
        /// </summary>
        static void Listen(IPAddress ip, int port)
        {
            if (listeners.ContainsKey(ip))
                return;
            UdpClient sock = new UdpClient(new IPEndPoint(ip, port));
            listeners.Add(ip, sock);
            Thread thread = new Thread(() => Serve(sock, ip));
            thread.IsBackground = true;
            thread.Start();
        }

        static void Serve(UdpClient sock, IPAddress local)
        {
            while (true)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] data;
                try
                {
                    data = sock.Receive(ref from);
                }
                catch (SocketException)
                {
                    continue;
                }
                if (data.Length < 2)
                    continue;
                ushort cmd = BitConverter.ToUInt16(data, 0);
                Console.WriteLine("{0} -> {1}: command {2}", from, local, cmd);
                if (cmd == CMD_SEARCH)
                {
                    // cmd, ip[4], isAuto, isAonline (0: online)
                    foreach (IPAddress ip in panels)
                    {
                        byte[] reply = new byte[8];
                        BitConverter.GetBytes(CMD_SEARCH).CopyTo(reply, 0);
                        ip.GetAddressBytes().CopyTo(reply, 2);
                        listeners[ip].Send(reply, reply.Length, from);
                    }
                }
                else if (cmd == CMD_PRO_SEARCH)
                {
                    // msg_type, msg_data[256] with the name in 16 bytes at 204, sent from the processor's address
                    foreach (KeyValuePair<string, UdpClient> pro in processors)
                    {
                        byte[] reply = new byte[2 + 256];
                        BitConverter.GetBytes(CMD_PRO_SEARCH).CopyTo(reply, 0);
                        byte[] name = Encoding.UTF8.GetBytes(pro.Key);
                        Array.Copy(name, 0, reply, 2 + 204, Math.Min(16, name.Length));
                        pro.Value.Send(reply, reply.Length, from);
                    }
                }
                else if (cmd == CMD_CONNECT)
                {
                    // cmd, flag: 0 when the address asked for is a panel's
                    byte[] reply = new byte[3];
                    BitConverter.GetBytes(CMD_CONNECT).CopyTo(reply, 0);
                    reply[2] = (byte)(panels.Contains(local) ? 0 : 1);
                    sock.Send(reply, reply.Length, from);
                }
            }
        }
    }
}
