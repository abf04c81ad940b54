/*
 * Represents one named device. At construction it fetches the receive and transmit channel counts,
 * reads every channel into a flat list and builds the UI controls and view models around itself.
 * The list holds all receive channels first and then all transmit channels, and the public lookups
 * take 1-based ids per direction that are mapped onto that layout. UpdateName re-reads counts that
 * were zero, rebuilds the list when a count changed, refreshes every channel and tells the
 * controls to update. SetChName and SetChArg print or change one channel, or every channel of a
 * direction when the id is 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace DanteDll
{
    public class Device
    {
        private readonly string _devName;
        private readonly CNetworkDll _network;
        private DanteUi.UserControl1.DeviceControl rxDeviceControl;
        private DanteUi.UserControl1.DeviceControl txDeviceControl;
        private DanteUi.ViewModel.DeviceModel devModel;
        private DanteUi.ViewModel.DanteDeviceModel smlDevModel;

        public DanteUi.ViewModel.DeviceModel DevModel { get { return devModel; } set { devModel = value; } }
        public DanteUi.ViewModel.DanteDeviceModel SmlDevModel { get { return smlDevModel; } set { smlDevModel = value; } }

        private readonly String name_;
        private readonly String defaultName_;
        private readonly String types_;
        private int rxChCnt_;
        private int txChCnt_;
        private uint deviceIP = 0;

        private CDevice cDevice_;
        private List<Channel> channels_= new List<Channel>();
        public uint DeviceIP { get { return deviceIP; } set { deviceIP = value; } }

        /// <summary>
        /// Counts passed as 0 are queried again, up to three times with a 100 ms pause between
        /// tries, retrying only while the query succeeds but still reports zero.
        /// </summary>
        public Device(CNetwork network, string device, int rxChCnt, int txChCnt)
        {
            _network = network.IntoCNetwork();
            _devName = device;
            cDevice_ = new CDevice(device);
            name_ = cDevice_.GetName();
            defaultName_ = cDevice_.GetDefaultName();
            types_ = cDevice_.GetTypesStr();
            rxChCnt_ = rxChCnt;
            txChCnt_ = txChCnt;

            if (rxChCnt_ == 0)
            {
                Boolean success;
                for (int i = 0; i < 3; ++i)
                {
                    rxChCnt_ = CDeviceDll.Device_GetChCountConfirm(_devName, true, out success);
                    Console.WriteLine("device={0} rxChCount={1}", name_, rxChCnt_, txChCnt_);
                    // A failed query stops the loop at once and keeps the count it returned; a
                    // nonzero count is taken as final.
                    if (!success || rxChCnt_ != 0) break;
                    Console.WriteLine("device={0} get rx channel invalid", name_);
                    Thread.Sleep(100);
                }
            }
            if (txChCnt_ == 0)
            {
                Boolean success;
                for (int i = 0; i < 3; ++i)
                {
                    txChCnt_ = CDeviceDll.Device_GetChCountConfirm(_devName, false, out success);
                    Console.WriteLine("device={0}  txChCount={1}", name_, txChCnt_);
                    if (!success || txChCnt_ != 0) break;
                    Console.WriteLine("device={0} get tx channel invalid", name_);
                    Thread.Sleep(100);
                }
            }

            // The channel list is filled before the controls and models are created with this
            // device.
            updateChannel();

            rxDeviceControl = new DanteUi.UserControl1.DeviceControl(this, true);
            txDeviceControl = new DanteUi.UserControl1.DeviceControl(this, false);
            devModel = new DanteUi.ViewModel.DeviceModel(rxDeviceControl, txDeviceControl);
            smlDevModel = new DanteUi.ViewModel.DanteDeviceModel(this);
        }

        /// <summary>
        /// Appends to channels_, so callers clear it before rebuilding. Receive channels (pass 0)
        /// come first, then transmit. deviceIP is refreshed for each channel read, so it keeps its
        /// old value when both counts are 0.
        /// </summary>
        private void updateChannel()
        {
         
           for (int pass = 0; pass < 2; ++pass)
            {
                Boolean isRx = (pass == 0);
                int count;
                if (isRx)
                    count = rxChCnt_;
                else
                    count = txChCnt_;
                for (int index = 0; index < count; ++index)
                {
                    var ch = new Channel { isRx = isRx };
                    cDevice_.GetCh(_devName, isRx, index, out ch.id, out ch.name, out ch.label, out ch.mute, out ch.enable, out ch.refLevel);
                    channels_.Add(ch);
                    deviceIP = cDevice_.GetIp();
                }
            }
        }

        /// <summary>
        /// Counts are queried again only while they are still zero, and the list is rebuilt only
        /// when a count actually changed; every channel is refreshed either way.
        /// </summary>
        public void UpdateName()
        {
            int oldRxChCnt_ = rxChCnt_;
            int oldTxChCnt_ = txChCnt_;
            if (rxChCnt_ == 0)
            {
                rxChCnt_ = CDeviceDll.Device_GetChCount(_devName, true);
                Console.WriteLine("device={0} get rx channel again count={1}", _devName, rxChCnt_);
            }

            if (txChCnt_ == 0)
            {
                txChCnt_ = CDeviceDll.Device_GetChCount(_devName, false);
                Console.WriteLine("device={0} get tx channel again count={1}", _devName, txChCnt_);
            }
           
            if ( oldRxChCnt_ != rxChCnt_ ||
                oldTxChCnt_ != txChCnt_ )
            {
                // Cleared first because updateChannel appends rather than replaces.
                channels_.Clear();
                updateChannel();
                rxDeviceControl.UpdateName();
                txDeviceControl.UpdateName();

                DevModel.UpdateChannel(rxDeviceControl, txDeviceControl);
            }

            // With isRx fixed to true, the first loop covers list positions 0 to rxChCnt_-1 and
            // passes each position straight through as the device index.
            Boolean isRx = true;

            int start = isRx ? 0 : rxChCnt_;
            int end = isRx ? rxChCnt_ : rxChCnt_ + txChCnt_;
            for (int i = start; i < end; i++)
            {
                // Stops early if the list holds fewer entries than the counts say.
                if (i >= channels_.Count)
                    break;
                cDevice_.GetCh(_devName,
                               channels_[i].isRx,
                               i,
                               out channels_[i].id, 
                               out channels_[i].name,
                               out channels_[i].label,
                               out channels_[i].mute,
                               out channels_[i].enable,
                               out channels_[i].refLevel);
            }

            // The second loop covers positions rxChCnt_ to rxChCnt_+txChCnt_-1 and subtracts
            // rxChCnt_ to get the device index: with 2 receive and 3 transmit channels, positions
            // 2, 3 and 4 read transmit indexes 0, 1 and 2.
            isRx = false;

            start = isRx ? 0 : rxChCnt_;
            end = isRx ?  rxChCnt_ : rxChCnt_ + txChCnt_;
            for (int i = start; i < end; i++)
            {
                if (i >= channels_.Count)
                    break;
                cDevice_.GetCh(_devName,
                               channels_[i].isRx,
                               i - rxChCnt_,
                               out channels_[i].id,
                               out channels_[i].name,
                               out channels_[i].label,
                               out channels_[i].mute,
                               out channels_[i].enable,
                               out channels_[i].refLevel);
            }

            if (devModel != null)
            {
                devModel.RxDeviceControl.UpdateName();
                devModel.TxDeviceControl.UpdateName();
            }
        }

        /// <summary>
        /// Takes a 1-based index and returns null outside 1 to the count for that direction;
        /// transmit indexes are shifted past the receive block, so with 4 receive channels
        /// GetChannel(false, 2) returns channels_[5].
        /// </summary>
        public Channel GetChannel(bool isRx, int index)
        {
            int  c = GetChannelCount(isRx);
            if (index < 1 || index > c)
                return null;
            if (!isRx)
                index += rxChCnt_;
            return channels_[index - 1];
        }

        public int GetChannelCount(bool isRx)
        {
            return isRx ? rxChCnt_ : txChCnt_;
        }

        /// <summary>
        /// An id of 0 recurses over ids 1 to the count. Only "comment" on receive channels and
        /// "label" on transmit channels have any effect; other names or directions do nothing. A
        /// null value prints the cached value instead of setting one.
        /// </summary>
        public void SetChName(bool isRx, int id, string argName , string value)
        {
            int c = GetChannelCount(isRx);
            if (id == 0)
            {
                for (int i = 0; i < c; ++i)
                    SetChName(isRx, i + 1, argName, value);
            }
            else if (id < 1 || id > c)
                Console.WriteLine("{0} must be in 1-{1}.", id, c);
            else
            {
                var ch = GetChannel(isRx, id);
                switch (argName)
                {
                    case "comment":
                        if (isRx)
                        {
                            if (value == null)
                                Console.WriteLine(ch.name);
                            else
                                cDevice_.SetRxChName2(id,  value);
                        }
                        break;
                    case "label":
                        if (!isRx)
                        {
                            if (value == null)
                                Console.WriteLine(ch.label);
                            else
                                cDevice_.SetTxChLabel2(id, value);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Handles ids the same way as SetChName. A value of "-" clears: it passes null for comment
        /// and label, false for enable and mute, and calls ClearTxChRefLevel for reflevel. Any
        /// other value must parse, since Boolean.Parse accepts only "true" or "false" in any case
        /// and Int32.Parse only a whole number; otherwise a FormatException propagates.
        /// </summary>
        public void SetChArg(bool isRx, int id, string argName, string value)
        {
            int c = GetChannelCount(isRx);
            if (id == 0)
            {
                for (int i = 0; i < c; ++i)
                    SetChArg(isRx, i + 1, argName, value);
            }
            else if (id < 1 || id > c)
                Console.WriteLine("{0} must be in 1-{1}.", id, c);
            else
            {
                var ch = GetChannel(isRx, id);
                switch (argName)
                {
                    case "comment":
                        if (isRx)
                        {
                            if (value == null)
                                Console.WriteLine(ch.name);
                            else
                                cDevice_.SetRxChName(id, value == "-" ? null : value);
                        }
                        break;
                    case "label":
                        if (!isRx)
                        {
                            if (value == null)
                                Console.WriteLine(ch.label);
                            else
                                cDevice_.SetTxChLabel(id, value == "-" ? null : value);
                        }
                        break;
                    case "enable":
                        if (!isRx)
                        {
                            if (value == null)
                                Console.WriteLine(ch.enable);
                            else
                                cDevice_.SetTxChEnabled(id, value != "-" && Boolean.Parse(value));
                        }
                        break;
                    case "reflevel":
                        if (!isRx)
                        {
                            if (value == null)
                                Console.WriteLine(ch.refLevel);
                            else if (value == "-")
                                cDevice_.ClearTxChRefLevel(id);
                            else
                                cDevice_.SetTxChRefLevel(id, Int32.Parse(value));
                        }
                        break;
                    // Unlike the other settings, mute applies to both directions.
                    case "mute":
                        if (value == null)
                            Console.WriteLine(ch.mute);
                        else
                            cDevice_.SetChMuted(isRx, id, value != "-" && Boolean.Parse(value));
                        break;
                    // A null argName prints the whole channel through Channel.ToString.
                    case null:
                        Console.WriteLine(ch);
                        break;
                }
            }
        }

        /// <summary>
        /// One header line, then each channel indented on its own line in list order, receive
        /// channels before transmit.
        /// </summary>
        public override String ToString()
        {
            var sb = new StringBuilder();

            sb.AppendFormat("name={0} defaultName={1} types={2}\n",
                name_, defaultName_, types_);

            foreach (var ch in channels_)
                sb.AppendFormat("  {0}\n", ch);
            return sb.ToString();
        }

        /// <summary>
        /// Returns the name read at construction; Rename does not change this cached value.
        /// </summary>
        public string GetName()
        {
            return name_;
        }

        public void Rename(string name)
        {
            cDevice_.Rename(name);
        }

        public UInt32 GetIp()
        {
            return cDevice_.GetIp();
        }
        public UInt32 GetMac()
        {
            return cDevice_.GetMac();
        }
    }


}
