using System.Windows;

namespace cyvania.Controls
{
    /// <summary>
    /// Progress of a print or delete loop, shown modeless over the main window. The loop reads
    /// ProduceState: it waits while PAUSE and ends on STOP; IDLE means running.
    /// </summary>
    public partial class ZENMETROProgressBox : Window
    {
        public enum EProduceState { IDLE, PAUSE, STOP }

        private EProduceState produceState = EProduceState.IDLE;

        /// <summary>
        /// The pause button's caption follows the state, so it offers resuming while paused; once
        /// stopped it can no longer pause.
        /// </summary>
        public EProduceState ProduceState
        {
            get => produceState;
            set
            {
                produceState = value;
                PauseButton.Content = value == EProduceState.PAUSE ? "재개" : "일시정지";
                PauseButton.IsEnabled = value != EProduceState.STOP;
            }
        }

        /// <summary>
        /// Owned by the main window once that is shown, so it stays above it and closes with it even
        /// when only hidden.
        /// </summary>
        public ZENMETROProgressBox()
        {
            InitializeComponent();
            Window main = Application.Current.MainWindow;
            if (main != null && main.IsLoaded)
                Owner = main;
        }

        /// <summary>
        /// Every caller hides a box as its last use and makes a new one for the next loop, so hiding
        /// closes it and frees the window.
        /// </summary>
        public new void Hide() => Close();

        /// <summary>
        /// Ends the loop as the stop button does; the caller hides the box afterwards.
        /// </summary>
        public void Cancel()
        {
            ProduceState = EProduceState.STOP;
        }

        private void PauseButton_Click(object sender, RoutedEventArgs e)
        {
            ProduceState = ProduceState == EProduceState.PAUSE ? EProduceState.IDLE : EProduceState.PAUSE;
        }

        private void StopButton_Click(object sender, RoutedEventArgs e)
        {
            ProduceState = EProduceState.STOP;
        }
    }
}
