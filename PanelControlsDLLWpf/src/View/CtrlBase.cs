/*
 * Static helpers for device messaging: a message record that copies its payload, conversion
 * between a 4-byte IPv4 address and dotted text in both directions, and an uppercase hex MD5
 * digest of a byte buffer.
 */
using PanelControlsDLL.CustomClass;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace PanelControlsDLL.Wpf.View
{
    public class CtrlBase
    {

        public struct SendDataMsg
        {
            public UInt16 MsgType;
            public byte msg_index;
            public byte[] SendData;
            /// <summary>
            /// Copies the payload into a new array, so later writes to the caller's buffer do not
            /// alter the message; a null payload throws on Length.
            /// </summary>
            public void init(UInt16 _type, byte[] _senddata,byte _index)
            {
                MsgType = _type;
                msg_index = _index;
                SendData = new byte[_senddata.Length];
                Array.ConstrainedCopy(_senddata, 0, SendData, 0, _senddata.Length);
            }
        }
        public static string GetIP(byte[] bt_ip)
        {
            string str = "";
            for (int i = 0; i < bt_ip.Length; i++)
            {
                if (i < 3) str += bt_ip[i] + ".";
                else str += bt_ip[i];
            }
            return str;
        }
        /// <summary>
        /// Each dot-separated part is parsed into one byte: more than four parts overruns the
        /// array, fewer leave the remaining bytes zero, and a part above 255 throws an overflow.
        /// </summary>
        public static byte[] GetIP(string ips)
        {
            byte[] bt_ip = new byte[4];
            string[] split = ips.Split('.');
            for (int i = 0; i < split.Length; i++)
            {
                bt_ip[i] = Convert.ToByte(split[i]);
            }
            return bt_ip;
        }
        public static string GetDataIndexMD5(byte[] _byte)
        {
            MD5 md5 = MD5.Create();
            byte[] md5Byte = md5.ComputeHash(_byte);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < md5Byte.Length; i++)
            {
                // "X2" writes each of the 16 digest bytes as two uppercase hex digits, giving a
                // 32-character string.
                sb.Append(md5Byte[i].ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
