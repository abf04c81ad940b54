/*
 * Upgrade view whose LanguageChanged replaces the captions of its clear check box, list and file
 * labels and scan button with the LanguageConfig entries at the given language index.
 */
using System.Windows;
using System.Windows.Controls;

namespace PanelControlsDLL.Wpf.View
{
    /// <summary>
    /// UpgradeForm.xaml 的交互逻辑
    /// </summary>
    public partial class UpgradeForm : UserControl
    {
        public UpgradeForm()
        {
            InitializeComponent();
        }

        public void LanguageChanged(int index)
        {
            chk_clear.Content = CustomClass.LanguageConfig.UpgradeClear[index];
            lbl_list.Content = CustomClass.LanguageConfig.UpgradeInfo[index];
            lbl_upfile.Content = CustomClass.LanguageConfig.UpgradeFile[index];
            btn_scan.Content = CustomClass.LanguageConfig.ScanFile[index];
           
        }
    }
}
