using System;
using System.Diagnostics;

namespace DanteDll
{
    /// <summary>
    /// Starts the helper program, DanteComm.exe in the program's base folder beside the
    /// executable. It gets the client's command and callback ports and this process's id, so it
    /// can end once the client is gone. A new start replaces the helper started before.
    /// </summary>
    public class DanteProcess
    {
        private static Process process = null;

        public static void Start(int cmdPort, int callbackPort)
        {
            try
            {
                if (process != null && !process.HasExited)
                {
                    process.Kill();
                }
                ProcessStartInfo info = new ProcessStartInfo(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DanteComm.exe"),
                    string.Format("{0} {1} {2}", cmdPort, callbackPort, Process.GetCurrentProcess().Id));
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                process = Process.Start(info);
            }
            catch (Exception e)
            {
                Console.WriteLine("DanteProcess Start:" + e.Message);
            }
        }
    }
}
