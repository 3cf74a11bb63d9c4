/*
 * Saves the command-line arguments first, because the main window's Initialized handler reads
 * them, then creates the application and the window and runs them.
 */
namespace RensaTor
{
    class Program
    {
        public static string[] Args { get; set; }
        [System.STAThreadAttribute()]
        static void Main(string[] args)
        {
            Args = args;
            RensaTor.App app = new RensaTor.App();
            app.InitializeComponent();

            MainWindow win = new MainWindow();
            app.MainWindow = win;
            app.Run();
        }
    }
}
