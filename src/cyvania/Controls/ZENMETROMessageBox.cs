using System.Windows;

namespace cyvania.Controls
{
    /// <summary>
    /// Modal message boxes over the main window, as (title, message). They may be called from any
    /// thread: a call from another thread waits on the window's dispatcher for the answer.
    /// </summary>
    public static class ZENMETROMessageBox
    {
        /// <summary>
        /// True only when the user answers yes.
        /// </summary>
        public static bool Confirm(string title, string message)
        {
            return Show(title, message, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        public static void Error(string title, string message)
        {
            Show(title, message, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void Info(string title, string message)
        {
            Show(title, message, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public static void Success(string title, string message)
        {
            Show(title, message, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private static MessageBoxResult Show(string title, string message, MessageBoxButton button, MessageBoxImage image)
        {
            Application app = Application.Current;
            if (!app.Dispatcher.CheckAccess())
                return app.Dispatcher.Invoke(() => Show(title, message, button, image));

            // Before the main window exists the box simply has no owner.
            Window owner = app.MainWindow;
            return owner == null
                ? MessageBox.Show(message, title, button, image)
                : MessageBox.Show(owner, message, title, button, image);
        }
    }
}
