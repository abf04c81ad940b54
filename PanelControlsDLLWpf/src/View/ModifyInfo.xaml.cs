/*
 * Sets this control's labels, OK button and check box captions from the LanguageConfig string
 * tables. It uses the entry at the language index passed to LanguageChanged.
 */
using System.Windows;
using System.Windows.Controls;

namespace PanelControlsDLL.Wpf.View
{
    /// <summary>
    /// ModifyInfo.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyInfo : UserControl
    {
        public ModifyInfo()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The same index is used for every table here, so it must be in range for all of them.
        /// </summary>
        public void LanguageChanged(int index)
        {
            lbl_gateway.Content = CustomClass.LanguageConfig.gateway[index];
            lbl_mask.Content = CustomClass.LanguageConfig.mask[index];
            // The IP captions add the fixed text "IP" after the translated word. The name captions
            // join two translated words.
            lbl_panelIp.Content = CustomClass.LanguageConfig.Panel[index] + "IP";
            lbl_panelName.Content = CustomClass.LanguageConfig.Panel[index] + CustomClass.LanguageConfig.Name[index];
            lbl_proip.Content = CustomClass.LanguageConfig.Processor[index] + "IP";
            lbl_proname.Content = CustomClass.LanguageConfig.Processor[index] + CustomClass.LanguageConfig.Name[index];
            button_OK.Content = CustomClass.LanguageConfig.OK[index];
            checkBox1.Content = CustomClass.LanguageConfig.AutoIP[index];
        }
    }
}
