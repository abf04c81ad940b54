using System.Windows;
using DanteDll;
using DanteUi.Helper;
using DanteUi.ViewModel;

namespace DanteUi
{
    /// <summary>
    /// The device dialog. It binds to the device's DeviceModel and, once open, asks the helper for
    /// every status it shows; the replies fill the model through UserControl1's callback.
    /// </summary>
    public partial class DeviceView : Window
    {
        private readonly DeviceModel model;

        public DeviceView(Device device) : this(device.DevModel)
        {
        }

        public DeviceView(DeviceModel model)
        {
            InitializeComponent();
            this.model = model;
            DataContext = model;
            Loaded += DeviceView_Loaded;
        }

        private void DeviceView_Loaded(object sender, RoutedEventArgs e)
        {
            model.SendCmd(DanteDllHelper.QueryCmdType.Manf);
            model.SendCmd(DanteDllHelper.QueryCmdType.Version);
            model.SendCmd(DanteDllHelper.QueryCmdType.Interface);
            model.SendCmd(DanteDllHelper.QueryCmdType.Ifstats);
            model.SendCmd(DanteDllHelper.QueryCmdType.Clock);
            model.SendCmd(DanteDllHelper.QueryCmdType.Srate);
            model.SendCmd(DanteDllHelper.QueryCmdType.Encoding);
        }
    }
}
