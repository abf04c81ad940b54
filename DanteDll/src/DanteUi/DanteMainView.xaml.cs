/*
 * Code-behind for the main view user control; its constructor only loads XAML.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using DanteDll;
using DanteUi.ViewModel;
using DanteUi.Helper;
namespace DanteUi
{
    public partial class DanteMainView : UserControl
    { public DanteMainView()
        {
            InitializeComponent();
        }
    }
}
