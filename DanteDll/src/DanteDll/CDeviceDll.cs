/*
 * Builds each per-device request as a PktDevice command named after the operation. It appends the
 * device name and any further parameters, then sends the request through CNetworkDll.DeviceAction,
 * which hands back the reply in recv. Reply fields are then unpacked by their keys. One static
 * Packet packs every request in the class. Reads fall back to their defaults (0, false or empty
 * text) when the exchange fails. GetString and GetUInt share this pattern for the queries that
 * reply with a single "result".
 */
using System;

namespace DanteDll
{
    /// <summary>
    /// Per-device queries to the helper, packed as PktDevice requests and sent through
    /// CNetworkDll.DeviceAction. Channel counts and the active state are read by name.
    /// </summary>
    public class CDeviceDll
    {
        /// <summary>
        /// One packer for every request of this class.
        /// </summary>
        private static Packet pkt = new Packet();

        public static int Device_GetChCount(string devName, bool isRx)
        {
            bool success;
            // The success flag is dropped, so a failed exchange and a device with no channels both
            // give 0.
            return Device_GetChCountConfirm(devName, isRx, out success);
        }

        /// <summary>
        /// success tells a failed exchange apart from a reply of 0 channels.
        /// </summary>
        public static int Device_GetChCountConfirm(string devName, bool isRx, out bool success)
        {
            string cmd = "GetChCount";
            string sendData = pkt.PackDevice(cmd);
            string recv;
            int result = 0;
            pkt.PackStringParam(ref sendData, "devName", devName);
            // The direction travels as 1 for receive and 0 for transmit.
            pkt.PackIntParam(ref sendData, "isRx", isRx ? 1 : 0);
            // && short-circuits, so the reply is unpacked only after DeviceAction succeeds.
            // success is true only when both the exchange and the unpacking of "result" succeed.
            success = CNetworkDll.DeviceAction(out recv, cmd, sendData) &&
                      pkt.UnPackIntParam(recv, "result", out result);
            return result;
        }

        public static bool Device_GetActiveState(string devName)
        {
            string cmd = "GetActiveState";
            string sendData = pkt.PackDevice(cmd);
            string recv;
            bool result = false;
            pkt.PackStringParam(ref sendData, "devName", devName);
            // result keeps false unless the exchange succeeds.
            if (CNetworkDll.DeviceAction(out recv, cmd, sendData))
            {
                pkt.UnPackBoolParam(recv, "result", out result);
            }
            return result;
        }

        public static string Device_GetDefaultName(string devName)
        {
            return GetString("GetDefaultName", devName);
        }

        public static string Device_GetTypesStr(string devName)
        {
            return GetString("GetTypesStr", devName);
        }

        public static uint Device_GetIp(string devName)
        {
            return GetUInt("GetIp", devName);
        }

        public static uint Device_GetMac(string devName)
        {
            return GetUInt("GetMac", devName);
        }

        /// <summary>
        /// index is 0-based within the direction; the reply carries the channel's 1-based id. On
        /// failure the outputs keep their defaults, with empty texts.
        /// </summary>
        public static bool Device_GetCh(string devName, bool isRx, int index, out int id, out string name,
                                        out string label, out bool mute, out bool enable, out int refLevel)
        {
            string cmd = "GetCh";
            string sendData = pkt.PackDevice(cmd);
            string recv;
            // Out parameters must be set on every path, so they get their failure values before
            // anything can return.
            id = 0; name = ""; label = ""; mute = false; enable = false; refLevel = 0;
            pkt.PackStringParam(ref sendData, "devName", devName);
            pkt.PackIntParam(ref sendData, "isRx", isRx ? 1 : 0);
            pkt.PackIntParam(ref sendData, "index", index);
            if (!CNetworkDll.DeviceAction(out recv, cmd, sendData))
            {
                return false;
            }
            // Each field is read by its own key. The return value of true reports only that the
            // exchange succeeded, not that every field was present.
            pkt.UnPackIntParam(recv, "chId", out id);
            pkt.UnPackStringParam(recv, "chName", out name);
            pkt.UnPackStringParam(recv, "chLabel", out label);
            pkt.UnPackBoolParam(recv, "chMute", out mute);
            pkt.UnPackBoolParam(recv, "chEnable", out enable);
            pkt.UnPackIntParam(recv, "chRefLevel", out refLevel);
            return true;
        }

        /// <summary>
        /// A null label clears it.
        /// </summary>
        public static void Device_SetTxChLabel(string devName, int channel, string label)
        {
            string cmd = "SetTxChLabel";
            string sendData = pkt.PackDevice(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);
            pkt.PackIntParam(ref sendData, "channel", channel);
            // The label is packed as given, null included.
            pkt.PackStringParam(ref sendData, "label", label);
            string recv;
            // The reply is not read, and the outcome is not reported to the caller.
            if (CNetworkDll.DeviceAction(out recv, cmd, sendData))
            {
            }
        }

        /// <summary>
        /// cmd serves both as the packet's command and as the action name passed to DeviceAction.
        /// result stays "" on failure.
        /// </summary>
        private static string GetString(string cmd, string devName)
        {
            string sendData = pkt.PackDevice(cmd);
            string recv;
            string result = "";
            pkt.PackStringParam(ref sendData, "devName", devName);
            if (CNetworkDll.DeviceAction(out recv, cmd, sendData))
            {
                pkt.UnPackStringParam(recv, "result", out result);
            }
            return result;
        }

        /// <summary>
        /// Same steps as GetString but unpacks an unsigned result; used for IP and MAC, giving 0 on
        /// failure.
        /// </summary>
        private static uint GetUInt(string cmd, string devName)
        {
            string sendData = pkt.PackDevice(cmd);
            string recv;
            uint result = 0;
            pkt.PackStringParam(ref sendData, "devName", devName);
            if (CNetworkDll.DeviceAction(out recv, cmd, sendData))
            {
                pkt.UnPackUIntParam(recv, "result", out result);
            }
            return result;
        }
    }
}
