// Hosts MainView in a window with a language choice. Two optional arguments point the panel and
// processor searches at an address and port, e.g. the PanelDevice stand-in:
//   PanelExample.exe 127.0.0.1 10001
using System;
using System.Windows;
using System.Windows.Controls;
using PanelControlsDLL.CustomClass;
using PanelControlsDLL.Wpf.View;

namespace PanelExample
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length == 2)
            {
                UDP2.MultIp = UDP2.Pro_MultIp = args[0];
                UDP2.Port = UDP2.Pro_Port = int.Parse(args[1]);
            }
            ComboBox language = new ComboBox() { ItemsSource = new[] { "English", "中文", "日本語" }, Margin = new Thickness(2) };
            language.SelectionChanged += (s, e) => InterfaceFunc.ChangeLanguage(language.SelectedIndex);
            DockPanel root = new DockPanel();
            DockPanel.SetDock(language, Dock.Top);
            root.Children.Add(language);
            root.Children.Add(new MainView(800, 500));
            // Set once MainView listens, so its labels fill in at start.
            language.SelectedIndex = 0;
            new Application().Run(new Window() { Title = "Panel controls", Content = root, SizeToContent = SizeToContent.WidthAndHeight });
        }
    }
}
