/*
 * Drives the main screen: four radio buttons switch between the home, settings, IP modify and
 * upgrade pages, and two buttons start multicast searches for panels and processors whose replies
 * fill two result lists. Device-manager handlers post their work through the Dispatcher so control
 * changes run on the UI thread. Duplicate replies are dropped through the shared address map for
 * panels and ProList for processors; both are cleared when their search restarts. A panel
 * connection reporting flag 0 reveals the hidden menu grid, and a language change relabels this
 * view and passes the index to every child page.
 */
using PanelControlsDLL.CustomClass;
using PanelControlsDLL.Wpf.CustomControl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace PanelControlsDLL.Wpf.View
{
    /// <summary>
    /// MainView.xaml 的交互逻辑
    /// </summary>
    public partial class MainView : UserControl
    {
        /// <summary>
        /// Stays -1 until a radio button is checked; the constructor checks rad_home, so it becomes
        /// 0 at once.
        /// </summary>
        int viewIndex = -1;
        List<RadioButton> radList = null;
        /// <summary>
        /// Addresses of processors already listed, used to skip repeated replies during one search.
        /// </summary>
        List<string> ProList = new List<string>();
        /// <summary>
        /// Public and static, so it is shared by every MainView; it holds the index given to the
        /// most recently added panel address.
        /// </summary>
        public static int udp_index = 0;
        /// <summary>
        /// Replaced by the language-specific text in LanguageChanged.
        /// </summary>
        string ConfigFile = "配置文件";
        public MainView(double width, double height)
        {
            InitializeComponent();
            this.Width = width;
            this.Height = height;
            // Hidden until a panel connection result reports flag 0.
            grid_menu.Visibility = System.Windows.Visibility.Collapsed;
            radList = new List<RadioButton>()
            {
                rad_home,rad_modify,rad_set,rad_upgrade
            };
            initEventHandle();
            // Set after the handlers are wired so Rad_Checked runs and the home page starts
            // visible.
            rad_home.IsChecked = true;
        }
        private void initEventHandle()
        {
            foreach (RadioButton rad in radList)
                rad.Checked += Rad_Checked;
            this.btn_panel.Click += Btn_panel_Click;
            btn_processor.Click += Btn_processor_Click;
            DevManager2.SearchResEvent += DevManager_SearchResEvent;
            DevManager2.ProcessorSearchResEvent += DevManager_ProcessorSearchResEvent;
            DevManager2.IsRespResEvent += DevManager_IsRespResEvent;
            InterfaceFunc.EventHandler_ChangeLanguage += EventHandler_ChangeLanguage;
            DevManager2.ConnectPanelResEvent += DevManager_ConnectPanelResEvent;
        }

        private void DevManager_IsRespResEvent(object sender, DevManager2.USBEventArgs e)
        {
        }
        
        private void DevManager_ConnectPanelResEvent(object sender, DevManager2.USBEventArgs e)
        {
            // The result arrives as the sender; any flag other than 0 leaves the menu hidden.
            if (((DevManager2.ConnectCmdData)sender).flag == 0)
            {
                grid_menu.Dispatcher.BeginInvoke(new Action(() => grid_menu.Visibility = System.Windows.Visibility.Visible));
            }
        }

        private void DevManager_SearchResEvent(object sender, DevManager2.USBEventArgs e)
        {
            this.pnl_panel.Dispatcher.BeginInvoke(new Action(()=> 
            {
                DevManager2.SearchDeviceCmdData data = (DevManager2.SearchDeviceCmdData)sender;
                string ips = CtrlBase.GetIP(data.ip);
                // Taking the map's count gives each new address the next sequential index, e.g.
                // with two addresses mapped the new one gets 2.
                udp_index = UDP2.keyValuePairs_UdpIndex.Count;
                // A second reply from an address already in the map adds no new entry.
                if(!UDP2.keyValuePairs_UdpIndex.ContainsKey(IPAddress.Parse(ips)))
                {
                    UDP2.keyValuePairs_UdpIndex.Add(IPAddress.Parse(ips), udp_index);
                    PanelMode mode = GetPanelMode("Panel", ips, data.isAuto == 1, data.isAonline == 0);
                    this.pnl_panel.Children.Add(mode);
                    udp_index++;
                }
                
            }));
        }

        private void DevManager_ProcessorSearchResEvent(object sender, DevManager2.USBEventArgs e)
        {
            this.pnl_processor.Dispatcher.BeginInvoke(new Action(() =>
            {
                DevManager2.NetData msg = (DevManager2.NetData)sender;
                DevManager2.tagNetMsg tag = (DevManager2.tagNetMsg)DevManager2.ToStruct(msg.Data, typeof(DevManager2.tagNetMsg));
                // The processor name is read from bytes 204 to 219, so shorter replies are
                // ignored.
                if(tag.msg_data.Length>220)
                {
                    if(!ProList.Contains(msg.Ip.Address.ToString()))
                    {
                        ProList.Add(msg.Ip.Address.ToString());
                        byte[] name = new byte[16];
                        Array.ConstrainedCopy(tag.msg_data, 204, name, 0, 16);
                        string ips = msg.Ip.Address.ToString();
                        // Strips the zero padding of the fixed 16-byte field, e.g. "DSP" followed
                        // by 13 zero bytes becomes "DSP".
                        string processorName = Encoding.UTF8.GetString(name).Trim('\0');
                        ProcesoorModel mode = GetProcessorMode(processorName, ips);
                        this.pnl_processor.Children.Add(mode);
                    }
                }
            }));
        }

        private ProcesoorModel GetProcessorMode(string name,string ips)
        {
            ProcesoorModel mode = new ProcesoorModel(name,ips);
            mode.Margin = new Thickness(2);
            return mode;
        }

        private PanelMode GetPanelMode(string name,string ips,bool isAuto,bool IsOnline)
        {
            PanelMode mode = new PanelMode(name,ips);
            mode.Margin = new Thickness(2);
            return mode;
        }
        private void EventHandler_ChangeLanguage(object sender, EventArgs e)
        {
            // The language index arrives boxed as the sender.
            int index = (int)sender;
            LanguageChanged(index);
        }
        private void Btn_processor_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the address list with the panel lets every processor show again in the
            // fresh result.
            ProList.Clear();
            this.pnl_processor.Children.Clear();
            DevManager2.SearchProDevInfo(new IPEndPoint(IPAddress.Parse(UDP2.Pro_MultIp), UDP2.Pro_Port));
        }

        private void Btn_panel_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the address map with the list lets every panel show again in the fresh
            // result.
            UDP2.keyValuePairs_UdpIndex.Clear();
            this.pnl_panel.Children.Clear();
            // Sends the search to the multicast endpoint; replies come back through
            // SearchResEvent.
            DevManager2.SearchDevInfo(new IPEndPoint(IPAddress.Parse(UDP2.MultIp), UDP2.Port));
        }

        private void Rad_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rad = (RadioButton)sender;
            // The index order differs from the list order: rad_set maps to 1 and shows pnl_menu,
            // while rad_home maps to 0 and shows pnl_set.
            if (rad.Equals(this.rad_home))
                viewIndex = 0;
            else if (rad.Equals(rad_set))
                viewIndex = 1;
            else if (rad.Equals(rad_modify))
                viewIndex = 2;
            else if (rad.Equals(rad_upgrade))
                viewIndex = 3;
            // Only the page for the current index stays visible; the others collapse.
            this.pnl_set.Visibility = viewIndex == 0 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.pnl_menu.Visibility = viewIndex == 1 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.pnl_modify.Visibility = viewIndex == 2 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.pnl_upgrade.Visibility = viewIndex == 3 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Leaves 80 units for the rest of the layout, clamped at 0 for small heights, e.g.
            // ActualHeight 600 gives MaxHeight 520.
            pnl_panel.MaxHeight = Math.Max(0, this.ActualHeight - 80);
            pnl_processor.MaxHeight = Math.Max(0, this.ActualHeight - 80);
        }
        /// <summary>
        /// The index selects the entry from each LanguageConfig table, then the four child pages
        /// are relabelled with the same index.
        /// </summary>
        public void LanguageChanged(int index)
        {
            this.rad_home.Content = LanguageConfig.Home[index];
            this.rad_modify.Content = "IP " + LanguageConfig.modify[index];
            this.rad_set.Content = LanguageConfig.Set[index];
            this.rad_upgrade.Content = LanguageConfig.UpGrade[index];
            // Changing LanguageIndex on these buttons makes them redraw.
            this.btn_panel.LanguageIndex = index;
            this.btn_processor.LanguageIndex = index;
            this.btn_panel.Content = LanguageConfig.Panel[index];
            this.btn_processor.Content = LanguageConfig.Processor[index];
            this.btn_save.Content = LanguageConfig.save[index];
            this.btn_download.Content = LanguageConfig.download[index];
            this.btn_import.Content = LanguageConfig.import[index];
            ConfigFile = LanguageConfig.ConfigFile[index];
            this.pnl_set.LanguageChanged(index);
            this.pnl_menu.LanguageChanged(index);
            this.pnl_modify.LanguageChanged(index);
            this.pnl_upgrade.LanguageChanged(index);
        }
    }
}
