using System;

namespace DanteDll
{
    /// <summary>
    /// Device status queries, sent as PktCtrl requests through CNetworkDll.CtrlAction. The helper
    /// acknowledges the request and delivers the status later on the callback port, as a
    /// PoeDevMsg whose StType is the QueryType asked for.
    /// </summary>
    public class CControlMonDll
    {
        private static Packet pkt = new Packet();

        /// <summary>
        /// Nothing to set up on this side: the helper is booted by Network_Init.
        /// </summary>
        public static void ControlMon_Init()
        {
        }

        public static bool ControlMon_Query(string devName, QueryType type)
        {
            string cmd = "Query";
            string sendData = pkt.PackCtrl(cmd);
            string recv;
            pkt.PackStringParam(ref sendData, "devName", devName);
            pkt.PackIntParam(ref sendData, "type", (int)type);
            return CNetworkDll.CtrlAction(out recv, cmd, sendData);
        }
    }
}
