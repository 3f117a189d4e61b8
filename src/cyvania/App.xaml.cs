/*
 * Lets only one copy of the program run, using a named system mutex. It hooks the global exception
 * handlers once startup wins that mutex, and writes unhandled AppDomain exceptions to a text file
 * under the user's documents folder. A second launch finds the mutex held, shows a message and
 * shuts down. On exit, the mutex is released only by the process that acquired it.
 */
using MELBELIO.Library.RESTAPI;
using MELBELIO.RESTAPI;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace cyvania
{
    /// <summary>
    /// App.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The name is machine-wide, so every process of this program opens the same mutex.
        /// ownsMutex records whether this process got it, so that OnExit never calls ReleaseMutex,
        /// which throws, on a mutex it does not hold.
        /// </summary>
        private static readonly Mutex mutex = new Mutex(true, "{MELBELIO_cyvania}");
        private static bool ownsMutex = false;

        protected override void OnStartup(StartupEventArgs e)
        {
            // With a zero timeout the check returns at once: true in the process that holds the
            // mutex, false while another process holds it.
            if (mutex.WaitOne(TimeSpan.Zero, true))
            {
                ownsMutex = true;
                base.OnStartup(e);

                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                this.DispatcherUnhandledException += App_DispatcherUnhandledException;

            }
            else
            {
                MessageBox.Show("프로그램이 이미 실행 중입니다.");
                Application.Current.Shutdown();
            }
        }
        /// <summary>
        /// Only Exception objects are logged; a thrown object of any other type is ignored.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception exception = e.ExceptionObject as Exception;

            if (exception != null)
            {
                LogException(exception);
            }
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
        }

        /// <summary>
        /// Appends one entry per exception under Documents\MELBELIO\&lt;entry assembly name&gt;; any
        /// failure while logging is swallowed.
        /// </summary>
        private void LogException(Exception exception)
        {
            try
            {
                string dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                string entry = System.Reflection.Assembly.GetEntryAssembly().GetName().Name;

                // Despite its extension, error.log here is a directory, created if it is absent;
                // the text goes into error.txt inside it.
                string folder = Path.Combine(dir, "MELBELIO", entry, "error.log");

                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                string filePath = Path.Combine(folder, "error.txt");

                // Each entry puts the timestamp, full type name and message on one line, then the
                // stack trace, then a blank line that separates it from the next entry.
                string log = $"{DateTime.Now}: {exception.GetType().FullName} - {exception.Message}\n" +
                                $"{exception.StackTrace}\n\n";

                File.AppendAllText(filePath, log);
            }
            catch
            {
            }

        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (ownsMutex)
                mutex.ReleaseMutex();
            base.OnExit(e);
        }
    }
}
