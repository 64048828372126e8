namespace HPReadHWDataDriverInstaller {
    public class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        private static bool driverInstalled = false;
        
        private System.Windows.Threading.DispatcherTimer _timer;
        
        private System.Windows.Threading.DispatcherTimer _timer_Install;
        
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        
        private bool _contentLoaded;
        
        public MainWindow() {
            InitializeComponent();
        }
        
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            logger.Info("==OMEN Driver Installer==");
            // Timers
            this._timer = new System.Windows.Threading.DispatcherTimer();
            this._timer.Interval = System.TimeSpan.FromMilliseconds(50);
            this._timer.Tick += _timer_Tick;
            this._timer.Start();
            // Timer - Install
            this._timer_Install = new System.Windows.Threading.DispatcherTimer();
            this._timer_Install.Interval = System.TimeSpan.FromMilliseconds(30);
            this._timer_Install.Tick += _timer_Tick_Install;
            this._timer_Install.Start();
        }
        
        private void _timer_Tick(object sender, System.EventArgs e) {
            if (driverInstalled) {
                this._timer.Stop();
                this.Close();
            }
        }
        
        private void _timer_Tick_Install(object sender, System.EventArgs e) {
            logger.Info("_timer_Tick_Install");
            this._timer_Install.Stop();
            System.Threading.ThreadPool.QueueUserWorkItem((object o) => {
                logger.Info("_timer_Tick_Install QueueUserWorkItem");
                string wDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\IXVEVO\\HPReadHWData";
                // Un-Install old versions of drivers
                logger.Info("_timer_Tick_Install Un-Install old versions of drivers");
                try {
                    string exeToRun = wDir + "\\HPReadHWDataUninstall.exe";
                    if (System.IO.File.Exists(exeToRun)) {
                        logger.Info("_timer_Tick_Install Un-Install old versions of drivers, file exist: " + exeToRun);
                        var proc = new System.Diagnostics.ProcessStartInfo(exeToRun);
                        proc.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                        System.Diagnostics.Process.Start(proc).WaitForExit();
                    }
                    else {
                        logger.Info("_timer_Tick_Install Un-Install old versions of drivers, file NOT exist: " + exeToRun);
                    }
                }
                catch (System.Exception ex1) {
                    logger.Info("_timer_Tick_Install Un-Install old versions of drivers, Exception: " + ex1.Message);
                }
                System.Threading.Thread.Sleep(300);
                // Install latest versions of drivers
                logger.Info("_timer_Tick_Install Install latest versions of drivers");
                try {
                    string exeToRun = wDir + "\\HPReadHWDataInstall.exe";
                    if (System.IO.File.Exists(exeToRun)) {
                        logger.Info("_timer_Tick_Install Install latest versions of drivers, file exist: " + exeToRun);
                        var proc = new System.Diagnostics.ProcessStartInfo(exeToRun);
                        proc.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                        System.Diagnostics.Process.Start(proc).WaitForExit();
                    }
                    else {
                        logger.Info("_timer_Tick_Install Install latest versions of drivers, file NOT exist: " + exeToRun);
                    }
                }
                catch (System.Exception ex2) {
                    logger.Info("_timer_Tick_Install Install latest versions of drivers, Exception: " + ex2.Message);
                }
                driverInstalled = true;
            });
        }
        
        /// <summary> InitializeComponent </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (this._contentLoaded) {
                return;
            }
            this._contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/OMEN Driver Installer;component/mainwindow.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            if (connectionId == 1) {
                ((HPReadHWDataDriverInstaller.MainWindow)(target)).Loaded += new System.Windows.RoutedEventHandler(this.Window_Loaded);
                return;
            }
            this._contentLoaded = true;
        }
    }
}
