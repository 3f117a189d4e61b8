using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace cyvania.Controls
{
    /// <summary>
    /// ZENMETRODataGrid.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ZENMETRODataGrid : UserControl
    {
        /// <summary>
        /// Raised once per selection change, by the user or by code, with the last newly selected
        /// DataGridRow as sender; its Item is the source view's DataRowView.
        /// </summary>
        public event RoutedEventHandler OnRowSelect;

        /// <summary>
        /// Cell styles by bound field. They are kept even when no column shows the field yet, and
        /// a column added later for that field picks them up.
        /// </summary>
        private readonly Dictionary<string, ColumnStyle[]> columnStyles = new Dictionary<string, ColumnStyle[]>();

        public ZENMETRODataGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows every row of the given view and drops the selection, even when the same view is
        /// given again. Paging only scrolls, so all rows stay in dataGrid.Items.
        /// </summary>
        public IEnumerable ItemSource
        {
            set
            {
                dataGrid.ItemsSource = value;
                dataGrid.UnselectAll();
            }
        }

        /// <summary>
        /// Appends a read-only text column bound to bindingPath. A hidden column still binds, and
        /// the same field may be added more than once.
        /// </summary>
        public void AddColumn(string header, string bindingPath, DataGridLength width, bool isVisible, HorizontalAlignment alignment = HorizontalAlignment.Center)
        {
            Style cellText = new Style(typeof(TextBlock));
            cellText.Setters.Add(new Setter(HorizontalAlignmentProperty, alignment));
            cellText.Setters.Add(new Setter(VerticalAlignmentProperty, VerticalAlignment.Center));

            DataGridTextColumn column = new DataGridTextColumn()
            {
                Header = header,
                Binding = new Binding(bindingPath),
                Width = width,
                Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed,
                ElementStyle = cellText
            };
            ApplyColumnStyle(column, bindingPath);
            dataGrid.Columns.Add(column);
        }

        public void ClearColumn()
        {
            dataGrid.Columns.Clear();
        }

        /// <summary>
        /// Colours the cells of the field's columns with the first style whose condition accepts
        /// the cell's value. Columns added later for the field get the same colours.
        /// </summary>
        public void SetColumnColor(string bindingPath, ColumnStyle[] styles)
        {
            columnStyles[bindingPath] = styles;
            foreach (DataGridColumn column in dataGrid.Columns)
            {
                if (column is DataGridTextColumn text && (text.Binding as Binding)?.Path.Path == bindingPath)
                    ApplyColumnStyle(text, bindingPath);
            }
        }

        private void ApplyColumnStyle(DataGridTextColumn column, string bindingPath)
        {
            if (!columnStyles.TryGetValue(bindingPath, out ColumnStyle[] styles))
                return;

            Style cell = new Style(typeof(DataGridCell));
            cell.Setters.Add(new Setter(BackgroundProperty, new Binding(bindingPath) { Converter = new StyleBrushConverter(styles, true) }));
            cell.Setters.Add(new Setter(ForegroundProperty, new Binding(bindingPath) { Converter = new StyleBrushConverter(styles, false) }));
            column.CellStyle = cell;
        }

        /// <summary>
        /// Picks the background or foreground brush of the first matching style; with no match the
        /// cell keeps its default colour.
        /// </summary>
        private class StyleBrushConverter : IValueConverter
        {
            private readonly ColumnStyle[] styles;
            private readonly bool background;

            public StyleBrushConverter(ColumnStyle[] styles, bool background)
            {
                this.styles = styles;
                this.background = background;
            }

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                foreach (ColumnStyle style in styles)
                {
                    if (style.condition(value))
                        return (background ? style.background : style.foreground) ?? DependencyProperty.UnsetValue;
                }
                return DependencyProperty.UnsetValue;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Scrolls back by one visible page of rows.
        /// </summary>
        public void PrevPage()
        {
            GetScrollViewer()?.PageUp();
        }

        /// <summary>
        /// Scrolls on by one visible page of rows.
        /// </summary>
        public void NextPage()
        {
            GetScrollViewer()?.PageDown();
        }

        private ScrollViewer GetScrollViewer()
        {
            dataGrid.ApplyTemplate();
            return dataGrid.Template?.FindName("DG_ScrollViewer", dataGrid) as ScrollViewer;
        }

        /// <summary>
        /// A row scrolled out of view has no DataGridRow, so it is brought into view first; a grid
        /// that is not shown yet has none to give and raises nothing.
        /// </summary>
        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;

            object item = e.AddedItems[e.AddedItems.Count - 1];
            DataGridRow row = dataGrid.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
            if (row == null)
            {
                dataGrid.ScrollIntoView(item);
                dataGrid.UpdateLayout();
                row = dataGrid.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
            }
            if (row != null)
                OnRowSelect?.Invoke(row, e);
        }
    }
}
