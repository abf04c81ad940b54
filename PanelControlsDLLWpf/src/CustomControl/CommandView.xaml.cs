/*
 * Relabels the command editing panel for a chosen language. LanguageChanged uses one index to look
 * up each caption in the shared LanguageConfig tables. It writes the captions into the named
 * controls that InitializeComponent creates from the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using PanelControlsDLL.CustomClass;

namespace PanelControlsDLL.Wpf.CustomControl
{
    /// <summary>
    /// Interaction logic for CommandView.xaml
    /// </summary>
    public partial class CommandView : UserControl
    {
        /// <summary>
        /// CommandView
        /// </summary>
        public CommandView()
        {
            // InitializeComponent creates the named controls that LanguageChanged writes to, so
            // relabeling only works after construction.
            InitializeComponent();
        }

        /// <summary>
        /// CommandView语言选择
        /// </summary>
        /// <param name="index">0：English;1：Chinese;2：Japanese</param>
        public void LanguageChanged(int index)
        {
            btn_ok.Content = LanguageConfig.OK[index];
            // The "(Hex)" suffix is not localized and is appended in every language.
            txt_cmdCode.Text = LanguageConfig.Command[index] + "(Hex)";
            txt_cmdName.Text = LanguageConfig.CmdType[index];
            txt_cmdProtal.Text = LanguageConfig.CmdProtocol[index];
            txt_IpAddr.Text = LanguageConfig.AddrIP[index];
            txt_menuName.Text = LanguageConfig.MenuName[index];
            txt_port.Text = LanguageConfig.Port[index];
            txt_return.Text = LanguageConfig.btn_return[index];
        }
    }
}
