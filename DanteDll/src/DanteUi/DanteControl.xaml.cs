/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
namespace DanteUi
{
    /// <summary>
    /// DanteControl.xaml 的交互逻辑
    /// </summary>
    public partial class DanteControl : UserControl
    {
        public DanteControl()
        {
            InitializeComponent();
        }
    }
}
