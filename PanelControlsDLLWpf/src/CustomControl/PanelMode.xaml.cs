using PanelControlsDLL.CustomClass;
using System.Net;
using System.Windows;
using System.Windows.Controls;

namespace PanelControlsDLL.Wpf.CustomControl
{
    /// <summary>
    /// PanelMode.xaml 的逻辑互動
    /// </summary>
    /// 
    /// 使用方法:
    /// 
    ///   <MyNamespace:PanelMode/>
    /// 
    public partial class PanelMode : UserControl
    {
       
        /// <summary>
        /// This is the only constructor, so callers must supply name and ips.
        /// </summary>
        public PanelMode(string name, string ips)
        {
            InitializeComponent();
            this.txt_ips.Text = ips;
            this.txt_name.Text = name;
            // A click asks the panel for the connection; its reply raises ConnectPanelResEvent.
            this.MouseLeftButtonDown += (s, e) => DevManager2.ConnectPanel(new IPEndPoint(IPAddress.Parse(ips), UDP2.Port));
        }

       
    }
}
