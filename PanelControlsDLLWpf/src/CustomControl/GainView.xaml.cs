/*
 * Relabels the gain panel's OK button, input/output radio buttons, min, max and step captions and
 * parameter labels for a chosen language. Every string is looked up in LanguageConfig by the same
 * index. Because it sets WPF control properties, it must run on the UI thread.
 */
using System.Windows;
using System.Windows.Controls;
using PanelControlsDLL.CustomClass;
using System.Windows.Threading;

namespace PanelControlsDLL.Wpf.CustomControl
{
    /// <summary>
    /// Interaction logic for GainView.xaml
    /// </summary>
    public partial class GainView : UserControl
    {
        /// <summary>
        /// GainView初始化
        /// </summary>
        public GainView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gain语言选择
        /// </summary>
        /// <param name="index">0：English;1：Chinese;2：Japanese</param>
        public void LanguageChanged(int index)
        {
            btn_ok.Content = LanguageConfig.OK[index];
            rad_inp.Content = LanguageConfig.Input[index];
            rad_outp.Content = LanguageConfig.Output[index];
            txt_max.Text = LanguageConfig.Max[index];
            txt_menuName.Text = LanguageConfig.MenuName[index];
            txt_min.Text = LanguageConfig.Min[index];
            // Index 0 gets the digit suffix and any other index gets "一", so index 2 also yields
            // the Parameter text followed by "一".
            txt_param1.Text = LanguageConfig.Parameter[index] + (index == 0 ? "1" : "一");
            txt_param2.Text = LanguageConfig.Parameter[index] + (index == 0 ? "2" : "二");
            txt_step.Text = LanguageConfig.Step[index];
        }
    }
}
