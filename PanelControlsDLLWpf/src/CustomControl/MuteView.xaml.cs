/*
 * Relabels the mute panel's two parameter captions, mute and unmute button texts, menu name and OK
 * button for a chosen language. Every caption comes from the LanguageConfig tables using one
 * index.
 */
using System.Windows;
using System.Windows.Controls;
using PanelControlsDLL.CustomClass;
using System.Windows.Threading;

namespace PanelControlsDLL.Wpf.CustomControl
{
    /// <summary>
    /// Interaction logic for MuteView.xaml
    /// </summary>
    public partial class MuteView : UserControl
    {
        /// <summary>
        /// MuteView初始化
        /// </summary>
        public MuteView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Mute语言选择
        /// </summary>
        /// <param name="index">0：English;1：Chinese;2：Japanese</param>
        public void LanguageChanged(int index)
        {
            // The numbering suffix is "1" or "2" only for index 0; any other index gets "一" or
            // "二".
            txt_param1.Text = LanguageConfig.Parameter[index] + (index == 0 ? "1" : "一");
            txt_param2.Text = LanguageConfig.Parameter[index] + (index == 0 ? "2" : "二");
            txt_muteBtn.Text = LanguageConfig.mute_button[index];
            txt_nemuName.Text = LanguageConfig.MenuName[index];
            txt_unMuteBtn.Text = LanguageConfig.unmute_button[index];
            btn_ok.Content = LanguageConfig.OK[index];
        }
    }
}
