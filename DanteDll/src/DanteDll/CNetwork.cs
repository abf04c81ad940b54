using System;

namespace DanteDll
{
    /// <summary>
    /// Instance wrapper over the static CNetworkDll functions. It boots the helper once and keeps
    /// the handle that the Network_ functions take back.
    /// </summary>
    public class CNetwork
    {
        private readonly CNetworkDll network_;

        public CNetwork(int handleNum, int requestLimit, int reconfirmTimeOutSec,
                        int updateRoundTimeOutSec, int openTimeOutSec, int updateTimeOutSec)
        {
            network_ = CNetworkDll.Network_Init(handleNum, requestLimit, reconfirmTimeOutSec,
                                                updateRoundTimeOutSec, openTimeOutSec, updateTimeOutSec);
        }

        public CNetworkDll IntoCNetwork()
        {
            return network_;
        }

        public void ReStartDanteComm()
        {
            CNetworkDll.StartDanteComm();
        }

        /// <summary>
        /// cmp and count describe the caller's cached device list; the helper answers non-zero
        /// when its own list differs.
        /// </summary>
        public bool GetNetworkChanged(ulong cmp, int count)
        {
            return CNetworkDll.Network_GetNetworkChanged(network_, cmp, count) != 0;
        }

        public int GetDeviceCount()
        {
            return CNetworkDll.Network_GetDeviceCount(network_);
        }

        public string GetDeviceName(int index)
        {
            return CNetworkDll.Network_GetDeviceName(network_, index);
        }

        /// <summary>
        /// Makes the helper take a new snapshot of the routings that GetConnectCount and GetConnect
        /// then read.
        /// </summary>
        public bool RetrieveConnects()
        {
            return CNetworkDll.Network_RetrieveConnects(network_) != 0;
        }

        public int GetConnectCount()
        {
            return CNetworkDll.Network_GetConnectCount(network_);
        }

        public Connect GetConnect(int index)
        {
            return CNetworkDll.Network_GetConnect(network_, index);
        }

        /// <summary>
        /// Routes txChannel of txDevice to the rx channel of devName. A null txDevice and
        /// txChannel remove the subscription.
        /// </summary>
        public void Subscribe(string devName, int channel, string txDevice, string txChannel)
        {
            CNetworkDll.Network_Subscribe(network_, devName, channel, txDevice, txChannel);
        }
    }
}
