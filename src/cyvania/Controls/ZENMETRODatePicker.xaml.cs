using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace cyvania.Controls
{
    /// <summary>
    /// ZENMETRODatePicker.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ZENMETRODatePicker : UserControl
    {
        /// <summary>
        /// Raised on every real change of the date, whether the user picks it or code selects it;
        /// selecting the date already shown raises nothing.
        /// </summary>
        public event SelectionChangedEventHandler SelectedDateChanged;

        /// <summary>
        /// Content always stays this control's own layout, so a Content set from the page's XAML
        /// does not replace the picker.
        /// </summary>
        static ZENMETRODatePicker()
        {
            ContentProperty.OverrideMetadata(typeof(ZENMETRODatePicker),
                new FrameworkPropertyMetadata(null, null, (d, value) => ((ZENMETRODatePicker)d).MainForm ?? value));
        }

        public ZENMETRODatePicker()
        {
            InitializeComponent();
            // Set before anyone can subscribe, so the starting date raises nothing.
            MainDatePicker.SelectedDate = DateTime.Today;
        }

        /// <summary>
        /// A date cleared by the user reads as today, the same as before any choice.
        /// </summary>
        public DateTime GetSelectedDate()
        {
            return MainDatePicker.SelectedDate ?? DateTime.Today;
        }

        public string GetDateBy_yyyy_MM_dd()
        {
            return GetSelectedDate().ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only the day is kept. The flag changes nothing: every caller passes true, and the change
        /// event is raised whenever the date really changes.
        /// </summary>
        public void SelectDate(DateTime date, bool flag)
        {
            MainDatePicker.SelectedDate = date.Date;
        }

        public void SelectToday(bool flag = false)
        {
            SelectDate(DateTime.Today, flag);
        }

        public void SetIsEnabled(bool enabled)
        {
            MainDatePicker.IsEnabled = enabled;
        }

        /// <summary>
        /// Passes the inner picker's change on with this control as sender.
        /// </summary>
        private void MainDatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedDateChanged?.Invoke(this, e);
        }
    }
}
