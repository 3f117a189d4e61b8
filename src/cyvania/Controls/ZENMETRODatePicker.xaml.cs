using System;
using System.Windows.Controls;

namespace cyvania.Controls
{
    // SKELETON: the shared-controls work replaces these bodies.
    public partial class ZENMETRODatePicker : UserControl
    {
        public event SelectionChangedEventHandler SelectedDateChanged;

        public ZENMETRODatePicker()
        {
            InitializeComponent();
        }

        public string GetDateBy_yyyy_MM_dd() => throw new NotImplementedException();

        public DateTime GetSelectedDate() => throw new NotImplementedException();

        public void SelectDate(DateTime date, bool flag) => throw new NotImplementedException();

        public void SelectToday(bool flag = false) => throw new NotImplementedException();

        public void SetIsEnabled(bool enabled) => throw new NotImplementedException();
    }
}
