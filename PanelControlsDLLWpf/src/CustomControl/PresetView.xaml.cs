/*
 * Shows eight preset check boxes and tags them 1 to 8 in the constructor. The only code here that
 * sets the box captions is LanguageChanged, which writes a translated preset word followed by the
 * box number.
 */
using PanelControlsDLL.CustomClass;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace PanelControlsDLL.Wpf.CustomControl
{
    /// <summary>
    /// PresetView.xaml 的逻辑互動
    /// </summary>
    /// 
    /// 使用方法:
    /// 
    ///   <MyNamespace:PresetView/>
    /// 
    public partial class PresetView : UserControl
    {
        private List<CheckBox> checkBoxes;
        public PresetView()
        {
            InitializeComponent();
           checkBoxes = new List<CheckBox> { chk1, chk2, chk3, chk4, chk5, chk6, chk7, chk8 };
            for (int i=0;i<checkBoxes.Count;i++)
                checkBoxes[i].Tag = i + 1;
        }

        public void LanguageChanged(int index)
        {
            txt_nemuName.Text = LanguageConfig.MenuName[index];
            txt_preset.Text = LanguageConfig.Preset[index];
            txt_return.Text = LanguageConfig.btn_return[index];
            btn_ok.Content = LanguageConfig.OK[index];
            // The preset word is looked up with InterfaceFunc.type, not index, so it can come from
            // a different entry than the other captions. For example, box 3 shows that word
            // followed by "3".
            for (int i = 0; i < checkBoxes.Count; i++)
                checkBoxes[i].Content = LanguageConfig.Preset[InterfaceFunc.type]+ (i+1).ToString();
        }
    }
}
