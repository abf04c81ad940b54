/*
 * Holds a device's summary values as bindable properties. Each setter stores the value and raises
 * PropertyChanged with its own property name, so a bound list item refreshes. DanteDevice stays
 * the instance passed to the constructor.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using DanteDll;

namespace DanteUi.ViewModel
{
    /// <summary>
    /// A device's summary for its item in the device list: addresses, link speeds and clock states
    /// of the primary and secondary interfaces.
    /// </summary>
    public class DanteDeviceModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string priIpAddr, secIpAddr, priLink, secLink, priClock1, secClock1;
        /// <summary>
        /// The secondary interface stays hidden until something sets this.
        /// </summary>
        private Visibility secVisibility = Visibility.Hidden;

        public DanteDeviceModel(Device device)
        {
            DanteDevice = device;
            // Name is read once here and has no notifying setter, so it does not follow later
            // changes.
            Name = device.GetName();
        }

        public Device DanteDevice { get; private set; }
        public string Name { get; private set; }
        public string PriIpAddr { get { return priIpAddr; } set { Set(ref priIpAddr, value); } }
        public string SecIpAddr { get { return secIpAddr; } set { Set(ref secIpAddr, value); } }
        public string PriLink { get { return priLink; } set { Set(ref priLink, value); } }
        public string SecLink { get { return secLink; } set { Set(ref secLink, value); } }
        public string PriClock1 { get { return priClock1; } set { Set(ref priClock1, value); } }
        public string SecClock1 { get { return secClock1; } set { Set(ref secClock1, value); } }
        public Visibility SecVisibility { get { return secVisibility; } set { Set(ref secVisibility, value); } }

        /// <summary>
        /// Raises the event even when the value is unchanged. CallerMemberName fills property with
        /// the caller's name; for example, the PriLink setter raises "PriLink".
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
