/*
 * Displays a name and an IP string, set once at construction, in a WPF user control.
 */
namespace PanelControlsDLL.Wpf.CustomControl
{
    /// <summary>
    /// Interaction logic for procesoorModel.xaml
    /// </summary>
    public partial class ProcesoorModel : System.Windows.Controls.UserControl
    {
        public ProcesoorModel(string name, string ips)
        {
            // Must run first, since it creates txt_ips and txt_name from the XAML.
            this.InitializeComponent();
            this.txt_ips.Text = ips;
            this.txt_name.Text = name;
        }
    }
}
