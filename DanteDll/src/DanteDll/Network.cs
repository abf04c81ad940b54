/*
 * Keeps a local list of Device objects in step with what the CNetwork instance reports, plus a
 * list of Connect objects read from it. RetrieveDevices first asks CNetwork whether anything
 * changed, passing a checksum of the current device names and the device count. Only when it
 * reports a change does UpdateDevices run. UpdateDevices adds newly reported devices that are
 * active and have at least one channel, and drops devices that were not reported. RetrieveConnects
 * replaces the connection list wholesale, and lookups by name or ConnectBase scan the lists in
 * order.
 */
#pragma warning disable 1591

namespace DanteDll
{
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Sockets;
using DanteUi.Helper;

public class Network
{
    /// <summary>
    /// Created once in the constructor and handed to every Device built in UpdateDevices, so all
    /// devices share this one instance.
    /// </summary>
    private CNetwork cNetwork_;
    private List<Connect> connects_ = new List<Connect>();
    private ObservableCollection<Device> devices_ = new ObservableCollection<Device>();
    /// <summary>
    /// Names accepted during the most recent UpdateDevices pass; CheckRemove consults it to decide
    /// which devices to drop.
    /// </summary>
    private ObservableCollection<string> devicesUpdateName_ = new ObservableCollection<string>();

    public Network(int handleNum, int requestLimit)
    {
        cNetwork_ = new CNetwork(handleNum, requestLimit, 1, 1, 3, 5);
    }
    public CNetwork CNetwork
    {
        get
        {
            return cNetwork_;
        }
    }
    public ObservableCollection<Device> Devices
    {
        get
        {
            return devices_;
        }
    }
    public List<Connect> Connects
    {
        get
        {
            return connects_;
        }
    }

    /// <summary>
    /// Sums the UTF-16 code units of every device name, for example names "AB" and "C" give
    /// 65+66+67=198. The sum ignores order, and different name sets can give the same value, which
    /// is why the count is passed alongside it.
    /// </summary>
    private ulong CalDeviceNameUint64()
    {
        ulong deviceUint64 = 0;
        for (int i = 0; i < devices_.Count(); ++i)
        {
            var device = devices_[i];
            var name = device.GetName();
            for (int n = 0; n < name.Length; ++n)
            {
                deviceUint64 += name[n];
            }
        }
        return deviceUint64;
    }
    /// <summary>
    /// Returns true when no device in devices_ already has this exact, case-sensitive name, meaning
    /// a new Device should be created.
    /// </summary>
    private bool CheckAdd(string devName)
    {
        bool isExist = false;
        for (int i = 0; i < devices_.Count(); ++i)
        {
            if (devices_[i].GetName().Equals(devName))
            {
                isExist = true;
                break;
            }
        }
        return !isExist;
    }
    /// <summary>
    /// Returns true when the name was not accepted in the last update pass, meaning the device
    /// should be removed.
    /// </summary>
    private bool CheckRemove(string devName)
    {
        bool isExist = false;
        for (int i = 0; i < devicesUpdateName_.Count(); ++i)
        {
            if (devicesUpdateName_[i].Equals(devName))
            {
                isExist = true;
                break;
            }
        }
        return !isExist;
    }
    public void ReStartDanteComm()
    {
        cNetwork_.ReStartDanteComm();
        // Clearing here makes the next UpdateDevices rebuild every Device from scratch.
        devices_.Clear();
    }
    public bool RetrieveDevices()
    {
        // With no devices the checksum and count are both 0, and the result then depends only on
        // CNetwork.
        if (!cNetwork_.GetNetworkChanged(CalDeviceNameUint64(), devices_.Count()))
        {
            return false;
        }
        // This may be some time consuming, especially where there are already many devices in the network
        UpdateDevices();

        return true;
    }

    public bool UpdateDevices()
    {
        int deviceCount = cNetwork_.GetDeviceCount();
        Console.WriteLine(String.Format("UpdateDevices devices count============={0}", deviceCount));
        // Cleared first so that it holds only the names accepted in this pass.
        devicesUpdateName_.Clear();
        for (int i = 0; i < deviceCount; ++i)
        {
            string deviceName = cNetwork_.GetDeviceName(i);
            // Devices with an empty name are skipped and so end up removed below.
            if (deviceName.Length <= 0)
            {
                continue;
            }
            bool isActive = CDeviceDll.Device_GetActiveState(deviceName);
            if (!isActive)
            {
                Console.WriteLine("device={0} isn't active", deviceName);
                continue;
            }
            int devRxChCount = CDeviceDll.Device_GetChCount(deviceName, true);
            int devTxChCount = CDeviceDll.Device_GetChCount(deviceName, false);
            if (0 == devRxChCount && 0 == devTxChCount)
            {
                Console.WriteLine("device={0} rx and tx channel count invalid", deviceName);
                continue;
            }

            // Recorded before the CheckAdd test so that devices already present are kept by the
            // removal loop.
            devicesUpdateName_.Add(deviceName);

            // An existing Device is kept as it is, so its channel counts are not refreshed here.
            if (CheckAdd(deviceName))
            {
                Device device = new Device(cNetwork_, deviceName, devRxChCount, devTxChCount);
                devices_.Add(device);
            }
        }
        bool hasRemove = false;
        // Restarts the scan after each removal because Remove shifts later indices. Breaking out
        // avoids skipping an element, and the loop ends once a full pass removes nothing.
        do
        {
            hasRemove = false;
            for (int i = 0; i < devices_.Count(); ++i)
            {
                if (CheckRemove(devices_[i].GetName()))
                {
                    devices_.Remove(devices_[i]);
                    hasRemove = true;
                    break;
                }
            }
        } while (hasRemove);
        return true;
    }

    /// <summary>
    /// Compares with Connect.Equals(ConnectBase) and returns the first match, or null when there is
    /// none.
    /// </summary>
    public Connect GetConnect(ConnectBase connectBase)
    {
        foreach (var connect in Connects)
        {
            if (connect.Equals(connectBase))
            {
                return connect;
            }
        }
        return null;
    }

    public bool Unsubscribe(ConnectBase connectBase)
    {
        var connect = GetConnect(connectBase);
        if (connect == null) return false;
        // Calls Subscribe with null for the last two arguments. connects_ is left unchanged, so
        // RetrieveConnects is needed to refresh it.
        this.CNetwork.Subscribe(connectBase.dst, connectBase.dstChId, null, null);
        return true;
    }

    public void PrintDevices(string devname)
    {
    }

    public void PrintDevices()
    {
        foreach (var device in devices_)
        {
            Console.WriteLine(device);
        }
    }

    public void PrintConnects()
    {
        foreach (var connect in connects_)
        {
        }
    }

    /// <summary>
    /// Exact, case-sensitive name match; when error is true, a miss is logged before null is
    /// returned.
    /// </summary>
    public Device GetDevice(string name, bool error = true)
    {
        foreach (var device in devices_)
        {
            if (device.GetName() == name) return device;
        }
        if (error) Console.WriteLine("device '{0}' not found.", name);
        return null;
    }

    /// <summary>
    /// Replaces dst with src's items. If both arguments are the same list, Clear empties it first
    /// and the result is empty.
    /// </summary>
    public static void CopyTo<T>(List<T> src, List<T> dst)
    {
        dst.Clear();
        foreach (var node in src) dst.Add(node);
    }

    /// <summary>
    /// Checks equal counts and that every src item appears in dst. Duplicates are not matched one
    /// to one, so [a,a,b] and [a,b,b] compare equal.
    /// </summary>
    public static bool Equals<T>(List<T> src, List<T> dst)
    {
        if (src.Count != dst.Count) return false;
        foreach (var node in src) if (!dst.Contains(node)) return false;
        return true;
    }

    public bool RetrieveConnects()
    {

        // On failure connects_ keeps its previous contents.
        if (!cNetwork_.RetrieveConnects())
            return false;

        connects_.Clear();

        int count = cNetwork_.GetConnectCount();
        for (int i = 0; i < count; ++i)
        {

            Connect connect = cNetwork_.GetConnect(i);
            connects_.Add(connect);
        }

        return true;
    }
} 
}
