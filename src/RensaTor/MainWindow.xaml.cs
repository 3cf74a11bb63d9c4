/*
 * Handles the main window's buttons. Navigation buttons pick a URL, GetBrowser maps the browser
 * combo box to an executable name, and NavigationTo starts it and records the name in _usedIEName,
 * which the close button uses to kill matching processes. Timer buttons each start a one-shot
 * countdown that disables the button until it fires. During initialization the window may run an
 * updater and exit, unless "/noupdate" was passed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.IO;
using System.Windows.Threading;

namespace RensaTor
{
    public partial class MainWindow
    {
        /// <summary>
        /// File name that the last process started by NavigationTo was launched with, or, for a URL
        /// opened through the shell, the name of the process the shell started. It is null until a
        /// navigation succeeds and stays unchanged when Process.Start returns null.
        /// </summary>
        private string _usedIEName;
        /// <summary>
        /// Empty, so an unmapped browser selection makes NavigationTo open the URL through the
        /// shell rather than through a named executable.
        /// </summary>
        private readonly string DefaultIE = string.Empty;

        private readonly string AliGetMoneyPath = "https://shenghuo.alipay.com/transfer/gathering/create.htm";
        private readonly string CaiFuTongGetMoneyPath = "https://www.tenpay.com/v2/account/receive/index.shtml";

        private readonly string ShouYePath = "www.taobao.com";
        private readonly string ChaXinYu = "www.131458.com";
        private readonly string ChaXinYuTaoBao = "http://rate.taobao.com/myRate.htm";
        private readonly string QQMessage = "tencent://message/?uin=12345678";
        private readonly string QQZone="http://12345678.qzone.example";

        /// <summary>
        /// Any exception from loading the XAML is shown as its stack trace, and the window is still
        /// constructed.
        /// </summary>
        public MainWindow()
        {
            try
            {
                InitializeComponent();

                this.Closed += new EventHandler(MainWindow_Closed);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace);
            }
        }

        /// <summary>
        /// Ending the process here also stops any running countdown timers as soon as the window
        /// closes.
        /// </summary>
        void MainWindow_Closed(object sender, EventArgs e)
        {
            Environment.Exit(0);
        }

        /// <summary>
        /// Feeds each line of the given text file, in file order, to a hidden cmd.exe through its
        /// redirected standard input, then closes the file reader.
        /// </summary>
        private void ExecuteBat(string strMQConfig)
        {
            StreamReader newReader = File.OpenText(strMQConfig);
            Process newProcess = new System.Diagnostics.Process();
            newProcess.StartInfo.FileName = "cmd.exe";
            newProcess.StartInfo.UseShellExecute = false;
            newProcess.StartInfo.RedirectStandardInput = true; //重定向标准输入   
            newProcess.StartInfo.RedirectStandardOutput = true; //重定向标准输出   
            newProcess.StartInfo.CreateNoWindow = true;
            newProcess.Start();
            while (newReader.Peek() != -1)
            {
                string newString = newReader.ReadLine();
                newProcess.StandardInput.WriteLine(newString);
            }
            newReader.Close();
        }

        private void btnOpenExplor_Click(object sender, RoutedEventArgs e)
        {
            NavigationTo(ShouYePath);
        }

        private void btnCloseExplor_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this._usedIEName))
            {
                return;
            }
            // Process.ProcessName carries no extension, so ".exe" is removed first: "Firefox.exe"
            // becomes "Firefox".
            string usedName = this._usedIEName.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)
                ? this._usedIEName.Substring(0, this._usedIEName.Length - 4)
                : this._usedIEName;
            foreach (Process item in Process.GetProcesses())
            {
                // This is a case-insensitive substring test, so every running process whose name
                // contains the stored name is killed; "Chrome" matches "chrome".
                if (item.ProcessName.IndexOf(usedName, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    try
                    {
                        item.Kill();
                    }
                    catch (Exception)
                    {
                        // The process has already exited or may not be ended by this user.
                    }
                }
            }
        }

        /// <summary>
        /// The clearing passes run synchronously, so the success message appears only after both
        /// have exited.
        /// </summary>
        private void btnClearCookies_Click(object sender, RoutedEventArgs e)
        {
            ExplorClear.IEclear();
            MessageBox.Show("清除浏览记录、Cookies、临时文件成功！");
        }

        private void btnGetXinyu_Click(object sender, RoutedEventArgs e)
        {
            NavigationTo(GetXinYuPath());
        }

        private void btnNoteBook_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnTimerOne_Click(object sender, RoutedEventArgs e)
        {
            Daojishi(1, btnTimerOne);
        }

        private void btnTimerTwo_Click(object sender, RoutedEventArgs e)
        {
            Daojishi(2, btnTimerTwo);
        }

        private void btnTimerThree_Click(object sender, RoutedEventArgs e)
        {
            Daojishi(3, btnTimerThree);
        }

        private void btnTimerFour_Click(object sender, RoutedEventArgs e)
        {
            Daojishi(4, btnTimerFour);
        }

        private void btnTimerFive_Click(object sender, RoutedEventArgs e)
        {
            Daojishi(5, btnTimerFive);
        }

        private void btnTimerSix_Click(object sender, RoutedEventArgs e)
        {
            Daojishi(6, btnTimerSix);
        }

        private void btnTimerSeven_Click(object sender, RoutedEventArgs e)
        {
            Daojishi(7, btnTimerSeven);
        }
        
        private void btnTimerEight_Click(object sender, RoutedEventArgs e)
        {
            Daojishi(8, btnTimerEight);
        }

        private void btnTimerNine_Click(object sender, RoutedEventArgs e)
        {
            Daojishi(9, btnTimerNine);
        }

        private void btnTimerUserDefine_Click(object sender, RoutedEventArgs e)
        {
            Daojishi(1, (Button)sender);
        }

        /// <summary>
        /// Builds a one-shot countdown whose interval is the given number of minutes. For example,
        /// 3 gives TimeSpan(0, 3, 0), which is 180 seconds, and the tick handler stops the timer on
        /// its first run.
        /// </summary>
        private void Daojishi(int minute, Button btn)
        {
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, minute, 0);
            timer.Tick += ((object o, EventArgs et) =>
            {
                // DispatcherTimer ticks on the UI thread, so the button and the message box can be
                // used here directly.
                timer.Stop();
                btn.IsEnabled = true;
                MessageBox.Show(string.Format("倒计时{0}分钟结束！", minute));
            });
            // Disabling the button until the tick prevents a second, overlapping timer for the
            // same button.
            btn.IsEnabled = false;
            timer.Start();
        }

        private void btnGetMoneyCaiFuTong_Click(object sender, RoutedEventArgs e)
        {
            NavigationTo(CaiFuTongGetMoneyPath);
        }

        private void btnGetMoneyAli_Click(object sender, RoutedEventArgs e)
        {
            NavigationTo(AliGetMoneyPath);
        }

        /// <summary>
        /// Opens the URL through the shell's default handler when GetBrowser returns empty, and
        /// otherwise passes it as an argument to the chosen executable. Any start failure only
        /// shows a message asking the user to pick another browser.
        /// </summary>
        private void NavigationTo(string url)
        {
            try
            {
                var browser = GetBrowser();
                Process process;
                if (string.IsNullOrEmpty(browser))
                {
                    process = Process.Start(url);
                }
                else
                {
                    process = Process.Start(browser, url);
                }
                // Process.Start can return null when no new process is started, and in that case
                // the previous name is kept.
                if (process != null)
                {
                    this._usedIEName = string.IsNullOrEmpty(browser) ? process.ProcessName : process.StartInfo.FileName;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("您的电脑未安装此浏览器，请重新选择！");
            }
        }

        /// <summary>
        /// Index 0 selects the first reputation page. Any other index, including -1 for no
        /// selection, selects the second.
        /// </summary>
        private string GetXinYuPath()
        {
            if (this.cbXinyu.SelectedIndex==0)
            {
                return ChaXinYuTaoBao;
            }
            return ChaXinYu;
        }

        /// <summary>
        /// Maps the combo box index to an executable name: 5 gives "iexplore.exe" and 1 gives
        /// "Firefox.exe". Index 0, -1 and any unmapped index keep DefaultIE.
        /// </summary>
        private string GetBrowser()
        {
            string BrowserName = DefaultIE;
            switch (this.cbExplore.SelectedIndex)
            {
                case 1:
                    BrowserName = ExploreThreadName.Firefox;
                    break;
                case 2:
                    BrowserName = ExploreThreadName.Chrome;
                    break;
                case 3:
                    BrowserName = ExploreThreadName.Theworld;
                    break;
                case 4:
                    BrowserName = ExploreThreadName.Sogou;
                    break;
                case 5:
                    BrowserName = ExploreThreadName.IE;
                    break;

                case 6:
                    BrowserName = ExploreThreadName.Opera;
                    break;
            }
            return BrowserName; 
        }


        /// <summary>
        /// Opens the chat-message URI in QQMessage through NavigationTo, so the selected browser
        /// and the _usedIEName tracking apply to it as well.
        /// </summary>
        private void btnQQZone_Click(object sender, RoutedEventArgs e)
        {
            NavigationTo(QQMessage);
        }

        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Runs before the window is shown. Program.Args must already be set, and Program.Main sets
        /// it before it constructs the window.
        /// </summary>
        private void ModernWindow_Initialized_1(object sender, EventArgs e)
        {
            if (!Program.Args.Contains("/noupdate"))
            {
                // The checker reads ClientConfig.xml and compares it with the version of the
                // running assembly. It is disposed when the block ends.
                using (HiUpdateTools.Client.Wpf.UpdateChecker checker = new HiUpdateTools.Client.Wpf.UpdateChecker("ClientConfig.xml", typeof(Program).Assembly.GetName().Version))
                {
                    if (checker.Check())
                    {
                        try
                        {
                            checker.RunUpdate();
                        }
                        catch (Exception)
                        {
                            // If starting the update fails, the handler returns and the
                            // application keeps running its current version.
                            return;
                        }
                        //还有一步，你需要关闭自己（应用程序被更新程序占用着需要停掉自己）

                        System.Windows.Application.Current.Shutdown();
                        Environment.Exit(0);
                    }
                }
            }
        }
    }
}
