/*
 * Ties one device name to the static helper requests. Each method forwards to a CNetworkDll
 * Network_ function or a CDeviceDll Device_ function and passes the name given to the constructor.
 * The instance holds no other state, so every read comes straight from the helper's reply. When
 * the exchange fails, a Device_ read gives its default instead: 0 or empty text.
 */
using System;

namespace DanteDll
{
    /// <summary>
    /// One device on the network, addressed by the name it was opened with. Channel ids are
    /// 1-based. The Network_ functions ignore their handle, so none is passed.
    /// </summary>
    public class CDevice
    {
        /// <summary>
        /// Readonly, so after Rename this instance still sends the name it was constructed with.
        /// </summary>
        private readonly string devName_;

        public CDevice(string devName)
        {
            devName_ = devName;
        }

        public string GetName()
        {
            // The current name comes from the Network_ side, while GetDefaultName asks through a
            // Device_ request.
            return CNetworkDll.Network_GetName(null, devName_);
        }

        public string GetDefaultName()
        {
            return CDeviceDll.Device_GetDefaultName(devName_);
        }

        public string GetTypesStr()
        {
            return CDeviceDll.Device_GetTypesStr(devName_);
        }

        /// <summary>
        /// Uses the devName argument rather than the stored name, and index is 0-based. The success
        /// flag from Device_GetCh is not passed on, so a failed read shows as id 0 with empty
        /// texts.
        /// </summary>
        public void GetCh(string devName, bool isRx, int index, out int id, out string name, out string label,
                          out bool mute, out bool enable, out int refLevel)
        {
            CDeviceDll.Device_GetCh(devName, isRx, index, out id, out name, out label, out mute, out enable, out refLevel);
        }

        public uint GetIp()
        {
            // Gives 0 when the exchange fails.
            return CDeviceDll.Device_GetIp(devName_);
        }

        public uint GetMac()
        {
            return CDeviceDll.Device_GetMac(devName_);
        }

        public void SetRxChName(int id, string name)
        {
            CNetworkDll.Network_SetRxChName(null, devName_, id, name);
        }

        public void SetRxChName2(int id, string name)
        {
            // Delegates unchanged to SetRxChName.
            SetRxChName(id, name);
        }

        public void SetTxChLabel(int id, string label)
        {
            CDeviceDll.Device_SetTxChLabel(devName_, id, label);
        }

        public void SetTxChLabel2(int id, string label)
        {
            SetTxChLabel(id, label);
        }

        public void SetTxChEnabled(int id, bool enable)
        {
            CNetworkDll.Network_SetTxChEnabled(null, devName_, id, enable);
        }

        public void SetTxChRefLevel(int id, int dbu)
        {
            CNetworkDll.Network_SetTxChRefLevel(null, devName_, id, dbu);
        }

        public void ClearTxChRefLevel(int id)
        {
            CNetworkDll.Network_ClearTxChRefLevel(null, devName_, id);
        }

        public void SetChMuted(bool isRx, int id, bool mute)
        {
            // isRx picks the receive or transmit mute request; id is the 1-based channel id.
            if (isRx)
                CNetworkDll.Network_SetRxChMuted(null, devName_, id, mute);
            else
                CNetworkDll.Network_SetTxChMuted(null, devName_, id, mute);
        }

        public void Rename(string name)
        {
            CNetworkDll.Network_Rename(null, devName_, name);
        }
    }
}
