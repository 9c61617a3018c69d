using System;
using System.Windows.Forms;

namespace GalriRio
{
    static class Program
    {
        /// <summary>Starts the proxy server's window, which starts the server.</summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new GalriRio());
        }
    }
}
