using System;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net;
namespace DanteDll
{
    class UdpComm
    {
        UdpClient udpComm = null;
        private IPEndPoint recvIpep = null;
        private IPEndPoint sendIpep = null;
        /// <summary>
        /// Milliseconds; applied to the socket at bind time and restored by RecvStringTimeout.
        /// </summary>
        private int recvTimeout = 200;
        private int bindPort = 30000;
        public UdpComm()
        {
            sendIpep = new IPEndPoint(IPAddress.Parse("127.0.0.1"), 20000);
            while (true)
            {
                try
                {
                    recvIpep = new IPEndPoint(IPAddress.Parse("127.0.0.1"), bindPort);
                    udpComm = new UdpClient(recvIpep);
                    udpComm.Client.ReceiveTimeout = recvTimeout;
                }
                catch (Exception)
                {
                    bindPort++;
                    continue;
                }
                break;
            }
            Console.WriteLine(String.Format("UdpComm port={0}", bindPort));
            ClearRecvBuffer();
        }
        public int BindPort()
        {
            return bindPort;
        }
        /// <summary>
        /// Changes only the destination; the local bound port stays the same.
        /// </summary>
        public void UpdateDantePort(int port)
        {
            sendIpep = new IPEndPoint(IPAddress.Parse("127.0.0.1"), port);
        }
        /// <summary>
        /// Draining before a request keeps a leftover datagram from being read as the reply to the
        /// next one.
        /// </summary>
        public void ClearRecvBuffer()
        {
            while (udpComm.Available > 0)
            {
                try
                {
                    IPEndPoint recv = new IPEndPoint(IPAddress.Any, 0);
                    byte[] recvBuffer = udpComm.Receive(ref recv);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("UdpComm ClearRecvBuffer");
                    Console.WriteLine(ex.Message);
                    return;
                }
            }
        }
        /// <summary>
        /// Send errors are logged and swallowed, so the caller gets no sign of failure.
        /// </summary>
        public void SendString(string data)
        {
            try
            {
                byte[] sendbuf = Encoding.Default.GetBytes(data);
                udpComm.Send(sendbuf, sendbuf.Length, sendIpep);
            }
            catch (Exception ex)
            {
                Console.WriteLine(String.Format("UdpComm SendString: {0}", data));
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// A timeout raises a SocketException that is caught and logged, giving false. An empty
        /// datagram also gives false.
        /// </summary>
        public bool RecvString(out string data)
        {
            data = "";
            try
            {
                IPEndPoint recv = new IPEndPoint(IPAddress.Any, 0);
                byte[] recvBuffer = udpComm.Receive(ref recv);
                string recvStr = Encoding.UTF8.GetString(recvBuffer, 0, recvBuffer.Length);
                if (recvStr.Length > 0)
                {
                    data = recvStr;
                    return true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("UdpComm RecvString");
                Console.WriteLine(ex.Message);
            }
            return false;
        }
        /// <summary>
        /// The timeout is in milliseconds, and 0 blocks until data arrives. The default timeout is
        /// restored on both the success path and the failure path.
        /// </summary>
        public bool RecvStringTimeout(out string data,int timeout)
        {
            data = "";
            udpComm.Client.ReceiveTimeout = timeout;
            try
            {
                IPEndPoint recv = new IPEndPoint(IPAddress.Any, 0);
                byte[] recvBuffer = udpComm.Receive(ref recv);
                string recvStr = Encoding.UTF8.GetString(recvBuffer, 0, recvBuffer.Length);
                if (recvStr.Length > 0)
                {
                    data = recvStr;
                    udpComm.Client.ReceiveTimeout = recvTimeout;
                    return true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("UdpComm RecvStringTimeout");
                Console.WriteLine(ex.Message);
            }
            udpComm.Client.ReceiveTimeout = recvTimeout;
            return false;
        }
    }
}
