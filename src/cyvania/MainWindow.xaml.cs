/*
 * Main shell window. Its constructor prepares the local database helpers and the shared Manager,
 * then picks the first page in MainFrame: the dashboard after a restart with saved auto-login, the
 * dashboard after a valid stored token, and the login page otherwise. MovePage is the navigation
 * path the title-bar buttons use, and it lets the outgoing page clean up through an optional
 * OnClosedPage method. Other handlers drive window state, logout and exit, and StartGC forces a
 * garbage collection every hour while the program runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data.SQLite;
using System.Diagnostics;

using cyvania.Project.Pages;

using MPS_PRO.Library.Constant;
using MELBELIO.RESTAPI;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using cyvania.Project.DBControl;
using System.Reflection;
using MELBELIO.Library.RESTAPI;
using TORMENIX.Database.DBControl;
using System.Threading;

namespace cyvania
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Instance/Data
        static MainWindow mainWindow = null;
        /// <summary>
        /// Returns this window once the constructor has stored itself; if read before that, it
        /// builds a new MainWindow.
        /// </summary>
        public static MainWindow Instance
        {
            get
            {
                if(mainWindow == null)
                {
                    mainWindow = new MainWindow();
                }
                return mainWindow;
            }
        }
        readonly CSLogin csLoginDB = new CSLogin();
        public string Version { get; private set; } = "v1.0.16";
        public string UpdateKey { get; private set; } = "UPDATE_KEY_PLACEHOLDER";
        #endregion

        public MainWindow()
        {
            InitializeComponent();
            // These build the database helpers with true, before Manager.Ins builds its own copies
            // with false.
            new CSLog(true);
            new SystemLogDB(true);
            new SettingPrinterDB(true);
            new SettingPackDB(true);
            new SettingSerialDB(true);

            TitleVersionLabel.Content = Version;

            mainWindow = this;
            Manager manager = Manager.Ins;

            APIBuilder.SetCompanyCode("dev6");
            manager.cslog.SaveSystemOnData();
            manager.cslog.EventsLog(MainForm, GetType().Name);

            var CommandArgs = Environment.GetCommandLineArgs();
            // ExitProgram(true) relaunches the program with RESTART as its first argument; any
            // other argument, or none, counts as a normal start.
            var Restart = CommandArgs.Length > 1 ? CommandArgs[1] : "";

           
            LoginPage login = new LoginPage();
            // The && means AutoLoginInfo runs only on a restart; this LoginPage exists only for
            // that check. On success the dashboard is set later through the dispatcher, and
            // nothing is put in MainFrame right away.
            if (Restart.Equals("RESTART") && login.AutoLoginInfo())
            {
                ThreadPool.QueueUserWorkItem(state =>
                {
                    Dispatcher.InvokeAsync(() => { MainFrame.Content = new DashboardPage(); });
                });

            }
            else
            {
                Manager.Ins.cslog.EventsLog(MainForm, GetType().Name);
                // A stored token is checked with a blocking server request inside the constructor;
                // a null response leaves the login page in place.
                if (csLoginDB.token_id != null)
                {
                    Dictionary<string, string> response = null;

                    response = MELBELIO.RESTAPI.GetUserToken.RequestLogin(csLoginDB.token_id);

                    if (response != null)
                    {
                        // The deferred dispatcher work runs after the LoginPage below is set, so a
                        // good token response replaces the LoginPage with the dashboard.
                        ThreadPool.QueueUserWorkItem(state =>
                        {
                            Dispatcher.InvokeAsync(() =>
                            {
                                // If any of these keys is missing from the response, the indexer
                                // throws and the dashboard assignment below is skipped.
                                User.USER_NAME = response["hmmNM"];
                                User.USER_TOKEN_ID = response["hmtTokenID"];
                                User.USER_TOKEN = csLoginDB.token;
                                User.USER_ID = response["hmtMemberID"];
                                User.SellerCD = response["SellerCD"];
                                MainFrame.Content = new DashboardPage();
                            });
                        });
                    }
                }
                MainFrame.Content = new LoginPage();

            }
            // StartGC is not awaited, so the constructor returns while the hourly cycle keeps
            // running on the UI context.
            StartGC();

            
        }

        #region 창 컨트롤
        private void ExitBtn_Click(object sender, RoutedEventArgs e)
        {
            bool result = Controls.ZENMETROMessageBox.Confirm("접속 종료", "프로그램을 종료하시겠습니까?");
            if (result == true)
                Application.Current.Shutdown();
        }

        private void SettingBtn_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.MovePage(new SettingPage());
        }

        private void HomeBtn_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.MovePage(new DashboardPage());
        }

        private void LogoutBtn_Click(object sender, RoutedEventArgs e)
        {
            var result = Controls.ZENMETROMessageBox.Confirm("로그아웃", "로그아웃 하시겠습니까?");


            if (result == true)
            {
                // The logout request goes out before the page change and uses the user and token
                // IDs stored at login.
                MELBELIO.RESTAPI.LogoutUserAPI.RequestLogout(User.USER_ID, User.USER_TOKEN_ID);

                MainWindow.MovePage(new LoginPage());
            }
        }

        private void FullscreenBtn_Click(object sender, RoutedEventArgs e)
        {
            // Any state other than Normal, including Minimized, goes back to Normal.
            if (this.WindowState == WindowState.Normal)
            {
                this.WindowState = WindowState.Maximized;
            }
            else
            {
                this.WindowState = WindowState.Normal;
            }
        }

        private void HIdeBtn_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        #endregion

        #region 탑버튼
        public void ActiveTitleButtons(bool active)
        {
            // Hidden, unlike Collapsed, keeps the buttons' layout space, so the title bar does not
            // shift.
            LogoutBtn.Visibility = active == true ? Visibility.Visible : Visibility.Hidden;
            SettingBtn.Visibility = active == true ? Visibility.Visible : Visibility.Hidden;
            HomeBtn.Visibility = active == true ? Visibility.Visible : Visibility.Hidden;
        }
        #endregion

        #region 페이지넘김
        /// <summary>
        /// The current content must be a Page; if MainFrame is empty, the as-cast gives null and
        /// GetType throws. For example, moving from DashboardPage to SettingPage calls
        /// DashboardPage's public OnClosedPage, if it has one, and then shows SettingPage.
        /// </summary>
        public static void MovePage(Page page)
        {
            Type currentPageType = (Instance.MainFrame.Content as Page).GetType();

            // Page subclasses are gathered from this assembly only; a current page whose type name
            // is not among them gets no OnClosedPage call.
            Type[] pageTypes = System.Reflection
                                .Assembly
                                .GetExecutingAssembly()
                                .GetTypes()
                                .Where(type => type.IsSubclassOf(typeof(Page))).ToArray();

            string invokeMethodName = "OnClosedPage";
            foreach (Type t in pageTypes)
            {
                if (t.Name == currentPageType.Name)
                {
                    var instance = Instance.MainFrame.Content;
                    MethodInfo method = instance.GetType().GetMethod(invokeMethodName);
                    // Invoked with no arguments, so OnClosedPage must take no parameters; a page
                    // without that method is skipped.
                    method?.Invoke(instance, null);
                    break;
                }
            }
            Instance.MainFrame.Content = page;
        }

        private void TopToolPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #endregion


        /// <summary>
        /// New and Refresh navigations go through; only journal back and forward moves are
        /// cancelled, so the frame never returns to an earlier page from its history.
        /// </summary>
        private void HandleNavigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            // 뒤로가기 또는 앞으로 가기 네비게이션 이벤트를 취소합니다.
            if (e.NavigationMode == System.Windows.Navigation.NavigationMode.Forward || e.NavigationMode == System.Windows.Navigation.NavigationMode.Back)
            {
                e.Cancel = true;
            }
        }

        public static void ExitProgram(bool restart = false)
        {
            var ExePath = System.Reflection.Assembly.GetEntryAssembly().Location;
            // The new process is started before this one is killed, so it receives RESTART and can
            // take the auto-login path in the constructor.
            if (restart == true)
            {
                ProcessStartInfo info = new ProcessStartInfo(ExePath);
                info.Arguments = "RESTART";
                Process.Start(info);
            }
            Process[] processes = Process.GetProcesses();
            foreach (Process p in processes)
            {
                if (p.Id == Process.GetCurrentProcess().Id)
                {
                    p.Kill();
                }
            }
            Application.Current.Shutdown();
        }
        /// <summary>
        /// Each cycle waits 60 × 60 × 1000 = 3,600,000 ms, one hour, then forces a full collection
        /// between two 100 ms pauses.
        /// </summary>
        public async Task StartGC()
        {
            int intervalMinutes = 60;

            await Task.Delay(intervalMinutes * 60 * 1000);

            // Invoke Garbage Collection
            await Task.Delay(100);
            GC.Collect();
            await Task.Delay(100);

            // Restart the timer
            StartGC();
        }
    }
}
