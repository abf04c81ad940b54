using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PanelControlsDLL.CustomClass
{
    /// <summary>
    /// The UDP socket the panel and processor commands go out on and their replies come back on.
    /// </summary>
    public class UDP2
    {
        /// <summary>
        /// Panel address to its index, in the order the panels were found.
        /// </summary>
        public static Dictionary<IPAddress, int> keyValuePairs_UdpIndex = new Dictionary<IPAddress, int>();
        /// <summary>
        /// Where panels are searched and connected.
        /// </summary>
        public static string MultIp = "235.0.0.50";
        public static int Port = 10001;
        /// <summary>
        /// Where processors are searched.
        /// </summary>
        public static string Pro_MultIp = "255.255.255.255";
        public static int Pro_Port = 10001;

        /// <summary>
        /// Raised on the receive thread with each datagram and its sender.
        /// </summary>
        public static event Action<byte[], IPEndPoint> DataReceived;

        private static UdpClient client = null;
        private static readonly object locker = new object();

        /// <summary>
        /// Opens the socket and its receive thread on first use.
        /// </summary>
        public static void Send(byte[] data, IPEndPoint ip)
        {
            lock (locker)
            {
                if (client == null)
                {
                    client = new UdpClient(0);
                    client.EnableBroadcast = true;
                    Thread thread = new Thread(Receive);
                    thread.IsBackground = true;
                    thread.Start();
                }
                client.Send(data, data.Length, ip);
            }
        }

        private static void Receive()
        {
            while (true)
            {
                IPEndPoint ip = new IPEndPoint(IPAddress.Any, 0);
                byte[] data;
                try
                {
                    data = client.Receive(ref ip);
                }
                catch (SocketException)
                {
                    // A send to a closed port comes back here on Windows; keep listening.
                    continue;
                }
                DataReceived?.Invoke(data, ip);
            }
        }
    }
}
