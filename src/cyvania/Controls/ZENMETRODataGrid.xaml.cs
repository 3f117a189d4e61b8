using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace cyvania.Controls
{
    // SKELETON: the shared-controls work replaces these bodies.
    public partial class ZENMETRODataGrid : UserControl
    {
        public event RoutedEventHandler OnRowSelect;

        public ZENMETRODataGrid()
        {
            InitializeComponent();
        }

        public IEnumerable ItemSource { set => throw new NotImplementedException(); }

        public void AddColumn(string header, string bindingPath, DataGridLength width, bool isVisible, HorizontalAlignment alignment = HorizontalAlignment.Center) => throw new NotImplementedException();

        public void ClearColumn() => throw new NotImplementedException();

        public void SetColumnColor(string bindingPath, ColumnStyle[] styles) => throw new NotImplementedException();

        public void PrevPage() => throw new NotImplementedException();

        public void NextPage() => throw new NotImplementedException();
    }
}
