/*
 * Starts the application on a single-threaded apartment thread, enabling visual styles before
 * running MainForm's message loop.
 */
using System;
using System.Windows.Forms;

namespace PodcastDownloader
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
