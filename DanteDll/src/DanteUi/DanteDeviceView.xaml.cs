/*
 * Code-behind for a device view. When loaded, it reads the Language element from Config\sys.xml
 * under the application base directory. It then replaces the first merged resource dictionary with
 * Resources\StringResource.<language>.xaml. A menu item opens a modal DeviceView for the device
 * model reached through the DataContext.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows;
using System.Xml.Linq;
using DanteDll;
using DanteUi.ViewModel;
namespace DanteUi
{
    public partial class DanteDeviceView : UserControl
    {
        public DanteDeviceView()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(DanteDeviceView_Loaded);
        }
        private void DanteDeviceView_Loaded(object sender, RoutedEventArgs e)
        {
            ChangeLang();
        }
        private void ChangeLang()
        {
            XDocument doc = XDocument.Load(AppDomain.CurrentDomain.BaseDirectory + @"Config\sys.xml");
            string lang = doc.Root.Element("Language").Value;
            ResourceDictionary res_dict = new ResourceDictionary();
            res_dict.Source = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"Resources\StringResource." + lang + @".xaml", UriKind.Absolute);
            // The dictionary is swapped in only when one is already merged; otherwise the newly
            // loaded one is discarded.
            if (Resources.MergedDictionaries.Count > 0)
            {
                Resources.MergedDictionaries[0] = res_dict;
            }
        }
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                // DataContext must be a DanteDeviceViewModel, because any other type makes the
                // as-cast yield null.
                DanteDeviceViewModel devModel = this.DataContext as DanteDeviceViewModel;
                DeviceView view = new DeviceView(devModel.DanteDevModel.DanteDevice.DevModel);
                view.ShowInTaskbar = false;
                // ShowDialog blocks until the device window is closed.
                view.ShowDialog();
            }
        }
    }
}
