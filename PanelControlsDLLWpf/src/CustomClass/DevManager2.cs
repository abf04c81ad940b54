using System;
using System.Net;
using System.Runtime.InteropServices;

namespace PanelControlsDLL.CustomClass
{
    /// <summary>
    /// Searches and connects panels and processors over UDP2 and raises an event per reply.
    /// Every message starts with its command code; the events are raised off the UI thread.
    /// </summary>
    public class DevManager2
    {
        public const UInt16 CMD_SEARCH = 0x0001;
        public const UInt16 CMD_CONNECT = 0x0002;
        public const UInt16 CMD_PRO_SEARCH = 0x0003;

        public class USBEventArgs : EventArgs
        {
        }

        /// <summary>
        /// A panel's search reply.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SearchDeviceCmdData
        {
            public UInt16 cmd;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ip;
            public byte isAuto;
            public byte isAonline;
        }

        /// <summary>
        /// A panel's connect reply; flag is 0 when the panel accepted.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ConnectCmdData
        {
            public UInt16 cmd;
            public byte flag;
        }

        /// <summary>
        /// A processor's message; its search reply holds the 16-byte name at 204 of msg_data.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct tagNetMsg
        {
            public UInt16 msg_type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public byte[] msg_data;
        }

        /// <summary>
        /// A received datagram and the address it came from.
        /// </summary>
        public class NetData
        {
            public byte[] Data;
            public IPEndPoint Ip;
        }

        /// <summary>sender: SearchDeviceCmdData</summary>
        public static event EventHandler<USBEventArgs> SearchResEvent;
        /// <summary>sender: NetData holding a tagNetMsg</summary>
        public static event EventHandler<USBEventArgs> ProcessorSearchResEvent;
        /// <summary>sender: ConnectCmdData</summary>
        public static event EventHandler<USBEventArgs> ConnectPanelResEvent;
        /// <summary>sender: NetData of any other reply</summary>
        public static event EventHandler<USBEventArgs> IsRespResEvent;

        static DevManager2()
        {
            UDP2.DataReceived += UDP2_DataReceived;
        }

        public static void SearchDevInfo(IPEndPoint ip)
        {
            UDP2.Send(BitConverter.GetBytes(CMD_SEARCH), ip);
        }

        public static void SearchProDevInfo(IPEndPoint ip)
        {
            UDP2.Send(BitConverter.GetBytes(CMD_PRO_SEARCH), ip);
        }

        public static void ConnectPanel(IPEndPoint ip)
        {
            UDP2.Send(BitConverter.GetBytes(CMD_CONNECT), ip);
        }

        private static void UDP2_DataReceived(byte[] data, IPEndPoint ip)
        {
            if (data.Length < 2)
                return;
            switch (BitConverter.ToUInt16(data, 0))
            {
                case CMD_SEARCH:
                    SearchResEvent?.Invoke(ToStruct(data, typeof(SearchDeviceCmdData)), new USBEventArgs());
                    break;
                case CMD_CONNECT:
                    ConnectPanelResEvent?.Invoke(ToStruct(data, typeof(ConnectCmdData)), new USBEventArgs());
                    break;
                case CMD_PRO_SEARCH:
                    ProcessorSearchResEvent?.Invoke(new NetData() { Data = data, Ip = ip }, new USBEventArgs());
                    break;
                default:
                    IsRespResEvent?.Invoke(new NetData() { Data = data, Ip = ip }, new USBEventArgs());
                    break;
            }
        }

        /// <summary>
        /// Reads a sequential structure from the bytes; bytes short of its size read as 0.
        /// </summary>
        public static object ToStruct(byte[] bytes, Type type)
        {
            int size = Marshal.SizeOf(type);
            byte[] buffer = new byte[size];
            Array.Copy(bytes, buffer, Math.Min(size, bytes.Length));
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(buffer, 0, ptr, size);
                return Marshal.PtrToStructure(ptr, type);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }
    }
}
