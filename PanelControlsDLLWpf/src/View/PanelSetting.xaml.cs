using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PanelControlsDLL.Wpf.View
{
    /// <summary>
    /// PanelSetting.xaml 的交互逻辑
    /// </summary>
    public partial class PanelSetting : UserControl
    {
        public PanelSetting()
        {
            InitializeComponent();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // This is recomputed on every render, so the list keeps 120 units for the header and
            // bottom rows; e.g. a 400-high control caps the list at 280, and one below 120 at 0.
            pnl_list.MaxHeight = System.Math.Max(0, this.ActualHeight - 120);
        }
        public void LanguageChanged(int index)
        {
            txt_index.Content = CustomClass.LanguageConfig.Serial[index];
            txt_menuName.Content = CustomClass.LanguageConfig.MenuName[index];
            txt_opt1.Content = CustomClass.LanguageConfig.cmd[index] + "1";
            txt_opt2.Content = CustomClass.LanguageConfig.cmd[index] + "2";
            // Shares the UpgradeClear text with the clear option on the upgrade screen.
            lbl_clearMenu.Content = CustomClass.LanguageConfig.UpgradeClear[index];
            label_saveSeting.Content = CustomClass.LanguageConfig.save[index];
            checkBox_display.Content = CustomClass.LanguageConfig.Enabledisplay[index];
            lbl_display.Content = CustomClass.LanguageConfig.Standbydisplay[index];
            // Only MenuRecord rows are relabelled; any other child of the list keeps its current
            // text.
            foreach (var item in pnl_list.Children)
            {
                if (item is CustomControl.MenuRecord)
                {
                    CustomControl.MenuRecord r = (CustomControl.MenuRecord)item;
                    r.LanguageChanged(index);
                }
            }

        }
    }
}
