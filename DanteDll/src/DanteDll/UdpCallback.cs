/*
 * Binds a UDP socket on loopback to the first free port counting up from 40000, and receives
 * datagrams that are turned into PoeDevMsg structs. An unmanaged buffer sized to the struct is
 * allocated once in the constructor. RecvMsg copies each large enough datagram into that buffer
 * and separately converts the bytes with DataPackHelper.ToStruct. BindPort exposes the port that
 * was actually bound.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.Runtime.InteropServices;
namespace DanteDll
{
    class UdpCallback
    {
        UdpClient udpComm = null;
        private IPEndPoint recvIpep = null;
        private IntPtr buffer = IntPtr.Zero;
        private int bufferSize = 0;
        /// <summary>
        /// A ReceiveTimeout of 0 makes Receive block until a datagram arrives.
        /// </summary>
        private int recvTimeout = 0;
        private int bindPort = 40000;
        public UdpCallback()
        {
            PoeDevMsg msg;
            msg = new PoeDevMsg();
            buffer = Marshal.AllocHGlobal(Marshal.SizeOf(msg));
            bufferSize = Marshal.SizeOf(msg);
            // Any exception while binding moves to the next port. There is no upper bound, so the
            // loop runs until a bind succeeds.
            while (true)
            {
                try
                {
                    recvIpep = new IPEndPoint(IPAddress.Parse("127.0.0.1"), bindPort);
                    udpComm = new UdpClient(recvIpep);
                }
                catch (Exception)
                {
                    bindPort++;
                    continue;
                }
                break;
            }
            Console.WriteLine(String.Format("UdpCallback port={0}", bindPort));
            udpComm.Client.ReceiveTimeout = recvTimeout;
            ClearRecvBuffer();
        }
        public int BindPort()
        {
            return bindPort;
        }
        /// <summary>
        /// Reads and discards every pending datagram, and stops at the first receive error.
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
                    Console.WriteLine("UdpCallback ClearRecvBuffer");
                    Console.WriteLine(ex.Message);
                    return;
                }
            }
        }
        public bool RecvMsg(ref PoeDevMsg outMsg)
        {
            try
            {
                IPEndPoint recv = new IPEndPoint(IPAddress.Any, 0);
                byte[] recvBuffer = udpComm.Receive(ref recv);
                // Datagrams shorter than the struct are dropped with false. For longer ones only
                // the first bufferSize bytes go into buffer, while the whole array goes to
                // ToStruct.
                if (recvBuffer.Length >= bufferSize)
                {
                    try
                    {
                        Marshal.Copy(recvBuffer, 0, buffer, bufferSize);
                        outMsg = (PoeDevMsg)DanteUi.Helper.DataPackHelper.ToStruct(recvBuffer, typeof(PoeDevMsg));
                        return true;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("UdpCallback RecvMsg");
                        Console.WriteLine(ex.Message);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("UdpCallback RecvMsg recv");
                Console.WriteLine(ex.Message);
            }
            return false;
        }
    }
}
