// Hosts the routing matrix view in a window. UserControl1 boots DanteComm.exe from this folder
// (here the DanteComm stand-in, with its network in DanteComm.txt) and refreshes every 3 s:
// click a cell to route a transmitter channel to a receiver channel, double-click a device
// name for its dialog, or right-click a device in the list on the left.
using System;
using System.Windows;
using DanteUi;

namespace DanteExample
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            new Application().Run(new Window() { Title = "Dante routing", Content = new UserControl1(), Width = 1000, Height = 700 });
        }
    }
}
