/*
 * Builds and parses a line-based text message. Each message starts with "PktType:<type>" and
 * "PktCmd:<cmd>" lines and a separator line of dots, followed by appended "key=value" lines. For
 * example, PackDevice("Get") gives "PktType:PktDevice\nPktCmd:Get\n............\n". Parsing finds
 * a key by its first occurrence anywhere in the buffer and reads from one character past the key
 * up to the next newline.
 */
using System;
namespace DanteDll
{
    class Packet
    {
        public const string PKT_CMD = "PktCmd";
        public const string PKT_TYPE = "PktType";

        public const string PKT_CTRL_CONFIG = "PktConfig";
        public const string PKT_CTRL_TYPE = "PktCtrl";

        public const string PKT_DEVICE_TYPE = "PktDevice";
        public const string PKT_NETWORK_TYPE = "PktNetwork";

        public const string PKT_PARAM_SPERATE = "............";

        public Packet()
        {
        }
        /// <summary>
        /// General form; PackCtrl, PackDevice and PackNetwork are the same layout with the type
        /// fixed.
        /// </summary>
        public string PackCmd(string type, string cmd)
        {
            return string.Format("{0}:{1}\n{2}:{3}\n{4}\n", PKT_TYPE, type, PKT_CMD, cmd, PKT_PARAM_SPERATE);
        }
        public string PackCtrl(string cmd)
        {
            return string.Format("{0}:{1}\n{2}:{3}\n{4}\n", PKT_TYPE, PKT_CTRL_TYPE, PKT_CMD, cmd, PKT_PARAM_SPERATE);
        }
        public string PackDevice(string cmd)
        {
            return string.Format("{0}:{1}\n{2}:{3}\n{4}\n", PKT_TYPE, PKT_DEVICE_TYPE, PKT_CMD, cmd, PKT_PARAM_SPERATE);
        }
        public string PackNetwork(string cmd)
        {
            return string.Format("{0}:{1}\n{2}:{3}\n{4}\n", PKT_TYPE, PKT_NETWORK_TYPE, PKT_CMD, cmd, PKT_PARAM_SPERATE);
        }
        /// <summary>
        /// The param packers append to buf in place, so they are called after one of the Pack
        /// methods has produced the header.
        /// </summary>
        public void PackStringParam(ref string buf, string key, string value)
        {
            buf += string.Format("{0}={1}\n", key, value);
        }
        public void PackIntParam(ref string buf, string key, int value)
        {
            buf += string.Format("{0}={1}\n", key, value);
        }
        public void PackUInt64Param(ref string buf, string key, UInt64 value)
        {
            buf += string.Format("{0}={1}\n", key, value);
        }
        /// <summary>
        /// Returns the text from off up to, but not including, the next '\n', or up to the end of
        /// the buffer. When off equals buf.Length the result is empty; off must not exceed
        /// buf.Length.
        /// </summary>
        private string GetStringByOff(string buf, int off)
        {
            string value = "";
            int length = 0;
            for (int n = off; n < buf.Length; ++n)
            {
                if (buf.Substring(n, 1) != "\n")
                {
                    length++;
                }
                else
                {
                    break;
                }
            }
            value = buf.Substring(off, length);
            return value;
        }
        public bool UnPackType(string buf, out string type)
        {
            int off = buf.IndexOf(PKT_TYPE);
            type = "";
            if (off != -1)
            {
                // The added 1 skips the ':' that follows the key.
                off = off + PKT_TYPE.Length + 1;
                type = GetStringByOff(buf, off);
            }
            return off != -1;
        }
        public bool UnPackCmd(string buf, out string cmd)
        {
            int off = buf.IndexOf(PKT_CMD);
            cmd = "";
            if (off != -1)
            {
                off = off + PKT_CMD.Length + 1;
                cmd = GetStringByOff(buf, off);
            }
            return off != -1;
        }
        public bool UnPackStringParam(string buf, string key, out string value)
        {
            // IndexOf matches the first occurrence anywhere, so a key that also appears earlier
            // inside another key or value is read from that spot. For example, key "Id" would
            // match inside "DevId=5".
            int off = buf.IndexOf(key);
            value = "";
            if (off != -1)
            {
                off = off + key.Length + 1;
                value = GetStringByOff(buf, off);
            }
            return off != -1;
        }
        /// <summary>
        /// Same lookup and read as UnPackStringParam.
        /// </summary>
        public bool UnPackStringLineParam(string buf, string key, out string value)
        {
            int off = buf.IndexOf(key);
            value = "";
            if (off != -1)
            {
                off = off + key.Length + 1;
                value = GetStringByOff(buf, off);
            }
            return off != -1;
        }
        public bool UnPackIntParam(string buf, string key, out int value)
        {
            int off = buf.IndexOf(key);
            value = 0;
            if (off != -1)
            {
                off = off + key.Length + 1;
                string strValue = GetStringByOff(buf, off);
                // Returns the TryParse result, so text that is not a number gives false with value
                // 0.
                return int.TryParse(strValue, out value);
            }
            return off != -1;
        }
        public bool UnPackUIntParam(string buf, string key, out uint value)
        {
            int off = buf.IndexOf(key);
            value = 0;
            if (off != -1)
            {
                off = off + key.Length + 1;
                string strValue = GetStringByOff(buf, off);
                return uint.TryParse(strValue, out value);
            }
            return off != -1;
        }
        public bool UnPackBoolParam(string buf, string key, out bool value)
        {
            int off = buf.IndexOf(key);
            value = false;
            if (off != -1)
            {

                off = off + key.Length + 1;
                string strValue = GetStringByOff(buf, off);
                uint int_value = 0;
                // The TryParse result is ignored: "1" gives true, "0" gives false, and unparseable
                // text gives false while the method still returns true.
                uint.TryParse(strValue, out int_value);
                if (int_value == 0)
                {
                    value = false;
                }
                else
                {
                    value = true;
                }
                return true;
            }
            return off != -1;
        }
    }
}
