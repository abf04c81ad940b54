/*
 * Holds the device dialog's state as bindable properties and sends its status queries. SendCmd
 * passes a query type to CControlMonDll.ControlMon_Query, using the rx control's device name.
 * Replies arrive later, and every setter raises PropertyChanged with its own name so the dialog
 * follows each value as it is set. UpdateChannel can replace the rx and tx DeviceControl objects.
 * The two IndexedTexts lists are fixed instances that are refilled rather than replaced.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using DanteDll;
using DanteUi.Helper;

namespace DanteUi.ViewModel
{
    /// <summary>
    /// Key and text pairs that a bound list follows as they are cleared and added.
    /// </summary>
    public class IndexedTexts : ObservableCollection<KeyValuePair<int, string>>
    {
        public void Add(int key, string text)
        {
            // For example, Add(3, "x") appends the pair (3, "x"); keys are not checked, so adding
            // the same key twice gives two entries.
            Add(new KeyValuePair<int, string>(key, text));
        }
    }

    /// <summary>
    /// A device's details for the device dialog, filled from the status replies.
    /// </summary>
    public class DeviceModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set through RxDeviceControl so bindings see a replacement.
        /// </summary>
        private UserControl1.DeviceControl rxDeviceControl;
        private UserControl1.DeviceControl txDeviceControl;
        private string name;
        private Visibility secVisibility = Visibility.Hidden;
        /// <summary>
        /// The reboot notice starts collapsed, taking no space, while the secondary interface
        /// starts hidden.
        /// </summary>
        private Visibility rebootVisibility = Visibility.Collapsed;
        private bool dhcp1, dhcp2, isPreMaster;
        private string ipAddr, mac, mask, gateway, ipAddr2, mac2, mask2, gateway2;
        private string txs1, rxs1, txs2, rxs2;
        private string modelName, manufacturerMame, modelVersion, firmwareVersion, softwareVersion, danteModelName;
        private string clockPri, clockSec;
        /// <summary>
        /// Both start at -1 until something sets them.
        /// </summary>
        private int curEncrate = -1, curSamplerate = -1;

        public DeviceModel(UserControl1.DeviceControl rxDeviceControl, UserControl1.DeviceControl txDeviceControl)
        {
            // During construction PropertyChanged has no subscribers yet, so setting both controls
            // raises nothing.
            UpdateChannel(rxDeviceControl, txDeviceControl);
            // The name comes from the rx control and is stored in the field directly, without an
            // event.
            name = rxDeviceControl.DeviceName;
        }

        public void UpdateChannel(UserControl1.DeviceControl rxDeviceControl, UserControl1.DeviceControl txDeviceControl)
        {
            RxDeviceControl = rxDeviceControl;
            TxDeviceControl = txDeviceControl;
        }

        /// <summary>
        /// Asks the helper for one status of this device; the reply comes through the callback.
        /// </summary>
        public bool SendCmd(DanteDllHelper.QueryCmdType type)
        {
            // The rx control's name identifies the device for every query. QueryCmdType values
            // equal QueryType values, so the cast keeps the meaning; for example, Srate becomes
            // Samplerate, 6. The return reports only the request, not the later reply.
            return CControlMonDll.ControlMon_Query(RxDeviceControl.DeviceName, (QueryType)type);
        }

        public UserControl1.DeviceControl RxDeviceControl { get { return rxDeviceControl; } set { Set(ref rxDeviceControl, value); } }
        public UserControl1.DeviceControl TxDeviceControl { get { return txDeviceControl; } set { Set(ref txDeviceControl, value); } }
        public string Name { get { return name; } set { Set(ref name, value); } }
        public Visibility SecVisibility { get { return secVisibility; } set { Set(ref secVisibility, value); } }
        public Visibility RebootVisibility { get { return rebootVisibility; } set { Set(ref rebootVisibility, value); } }
        public bool Dhcp1 { get { return dhcp1; } set { Set(ref dhcp1, value); } }
        public bool Dhcp2 { get { return dhcp2; } set { Set(ref dhcp2, value); } }
        public string IpAddr { get { return ipAddr; } set { Set(ref ipAddr, value); } }
        public string Mac { get { return mac; } set { Set(ref mac, value); } }
        public string Mask { get { return mask; } set { Set(ref mask, value); } }
        public string Gateway { get { return gateway; } set { Set(ref gateway, value); } }
        public string IpAddr2 { get { return ipAddr2; } set { Set(ref ipAddr2, value); } }
        public string Mac2 { get { return mac2; } set { Set(ref mac2, value); } }
        public string Mask2 { get { return mask2; } set { Set(ref mask2, value); } }
        public string Gateway2 { get { return gateway2; } set { Set(ref gateway2, value); } }
        public string Txs1 { get { return txs1; } set { Set(ref txs1, value); } }
        public string Rxs1 { get { return rxs1; } set { Set(ref rxs1, value); } }
        public string Txs2 { get { return txs2; } set { Set(ref txs2, value); } }
        public string Rxs2 { get { return rxs2; } set { Set(ref rxs2, value); } }
        public string ModelName { get { return modelName; } set { Set(ref modelName, value); } }
        public string ManufacturerMame { get { return manufacturerMame; } set { Set(ref manufacturerMame, value); } }
        public string ModelVersion { get { return modelVersion; } set { Set(ref modelVersion, value); } }
        public string FirmwareVersion { get { return firmwareVersion; } set { Set(ref firmwareVersion, value); } }
        public string SoftwareVersion { get { return softwareVersion; } set { Set(ref softwareVersion, value); } }
        public string DanteModelName { get { return danteModelName; } set { Set(ref danteModelName, value); } }
        /// <summary>
        /// Get-only, so bindings keep one list object for the model's whole life.
        /// </summary>
        public IndexedTexts Encrates { get; } = new IndexedTexts();
        public int CurEncrate { get { return curEncrate; } set { Set(ref curEncrate, value); } }
        public IndexedTexts Samplerates { get; } = new IndexedTexts();
        public int CurSamplerate { get { return curSamplerate; } set { Set(ref curSamplerate, value); } }
        public bool IsPreMaster { get { return isPreMaster; } set { Set(ref isPreMaster, value); } }
        public string ClockPri { get { return clockPri; } set { Set(ref clockPri, value); } }
        public string ClockSec { get { return clockSec; } set { Set(ref clockSec, value); } }

        /// <summary>
        /// The event is raised even when the new value equals the old one.
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string property = null)
        {
            field = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
