using System.Threading;
using System.Windows;

namespace HiUpdateTools.Client.Wpf
{
    public partial class App
    {
        /// <summary>
        /// The command line: the client config path and the running version of the program.
        /// </summary>
        public static string[] Args { get; private set; }

        /// <summary>
        /// Keeps a second updater from running at the same time.
        /// </summary>
        public static readonly Mutex AppMutex = new Mutex(false, "HiUpdateTools.Client.Wpf");

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Args = e.Args;
        }
    }
}
