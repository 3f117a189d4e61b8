/*
 * Shows a paged, read-only product table with a header row and up to pageSize data rows, each row
 * a Grid of DraggableGridItem cells. Callers fill the in-memory list with AddItem and then call
 * RenderPage, which rebuilds the header and the rows for currentPage. PrevPage and NextPage move
 * through the list and re-render. Data rows get hover handlers that recolor their cells, and a
 * mouse-down handler that starts a drag-and-drop move carrying the row Grid itself.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using MELBELIO;

namespace cyvania.ControlsSetting
{
    /// <summary>
    /// DraggableGrid.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DraggableGrid : UserControl
    {
        /// <summary>
        /// Tuples are stored as (idx, type, name, code); type is the item's category.
        /// </summary>
        private readonly List<(int idx, string type, string name, string code)> productArray = new();
        /// <summary>
        /// Zero-based page index. ClearPage resets it without re-rendering, so the caller must call
        /// RenderPage afterwards.
        /// </summary>
        public int currentPage = 0;
        /// <summary>
        /// Rows per page. MakeDefinitions reads it only in the constructor, so a later change
        /// alters how many rows RenderPage fills but not how many row definitions exist.
        /// </summary>
        public int pageSize = 20;

        public DraggableGrid()
        {
            InitializeComponent();
            MakeDefinitions();
            MakeHeader();
        }

        private void MakeDefinitions()
        {
            // Star heights split the control's height evenly among the rows.
            for (int row = 0; row < pageSize; row++)
            {
                RowDefinition rowDefinition = new()
                {
                    Height = new GridLength(1, GridUnitType.Star),
                };
                MainGrid.RowDefinitions.Add(rowDefinition);
            }
        }
        private void MakeHeader()
        {
            // The header row is built with useEvt false, so it gets no hover colors and cannot be
            // dragged.
            Grid grid = MakeGrid(false);
            Grid.SetRow(grid, 0);

            string[] columns = new string[] { "번호", "품목분류", "품목명", "품목코드" };

            for (int column = 0; column < columns.Length; column++)
            {
                DraggableGridItem item = new DraggableGridItem(true, columns[column])
                {
                    Margin = new Thickness(0.5),
                };
                Grid.SetColumn(item, column);

                grid.Children.Add(item);
            }

            MainGrid.Children.Add(grid);
        }

        /// <summary>
        /// Only appends to the list; nothing shows until RenderPage is called.
        /// </summary>
        public void AddItem(int id, string type, string name, string code)
        {
            productArray.Add((id, type, name, code));
        }
        public void ClearItems()
        {
            productArray.Clear();
        }
        public void ClearPage()
        {
            currentPage = 0;
        }
        public void RenderPage()
        {
            // Clearing removes the header too, which is why MakeHeader runs again before the data
            // rows are added.
            MainGrid.Children.Clear();

            MakeHeader();

            // Matched by column position, these Tag values label each cell with the field it
            // shows; the fifth entry belongs to the hidden idx cell.
            string[] bindingArray = new string[] { "번호", "품목분류", "품목명", "품목코드", "인덱스" };

            for (int row = 0; row < pageSize; row++)
            {
                // Absolute list index for this row; for example, page 2 with size 20 and row 3
                // gives 43.
                int currentIndex = row + currentPage * pageSize;
                Grid grid = MakeGrid(true);

                // Offset by one because row 0 holds the header.
                Grid.SetRow(grid, row + 1);
                // Rows past the end of the list are skipped. With 45 items, page 2 adds only five
                // rows, numbered 41 to 45.
                if (currentIndex < productArray.Count)
                {
                    // The first cell shows the one-based list position, not the stored idx; idx
                    // travels in the fifth cell.
                    string[] columns = new string[] { (currentIndex + 1).ToString(), productArray[currentIndex].type, productArray[currentIndex].name, productArray[currentIndex].code, productArray[currentIndex].idx.ToString() };

                    for (int column = 0; column < columns.Length; column++)
                    {
                        DraggableGridItem item = new DraggableGridItem(false, columns[column])
                        {
                            Margin = new Thickness(0.5),
                            Tag = bindingArray[column],
                        };
                        // The fifth cell stays among the row's children and carries idx, but it is
                        // collapsed so it takes no space.
                        if (column == 4)
                        {
                            item.Visibility = Visibility.Collapsed;
                        }
                        Grid.SetColumn(item, column);

                        grid.Children.Add(item);
                    }
                    MainGrid.Children.Add(grid);
                }
            }
        }
        public void PrevPage()
        {
            // Already on the first page, so nothing changes and nothing is re-rendered.
            if (currentPage <= 0)
            {
                return;
            }
            currentPage--;
            RenderPage();
        }
        public void NextPage()
        {
            int listLength = productArray.Count;
            // Last page index. With 40 items and size 20: ceil(40/20)-1 = 1.
            int lastPage = (int)System.Math.Ceiling((double)listLength / (double)this.pageSize) - 1;

            // With an empty list lastPage is -1, so this check also stops paging when there is
            // nothing to show.
            if (currentPage >= (lastPage))
            {
                return;
            }
            currentPage++;
            RenderPage();
        }

        private Grid MakeGrid(bool useEvt)
        {
            Grid grid = new Grid();

            // A fixed 50-pixel number column comes first, and the remaining width is split 3:4:2
            // among type, name and code.
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(50, GridUnitType.Pixel) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(3, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(4, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(2, GridUnitType.Star) });

            // Only data rows get handlers; the same method builds the header with none.
            if (useEvt)
            {
                grid.PreviewMouseDown += Grid_Drag;
                grid.MouseEnter += Grid_MouseEnter;
                grid.MouseLeave += Grid_MouseLeave;
            }

            return grid;
        }

        /// <summary>
        /// Highlights every cell of the row under the mouse.
        /// </summary>
        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            Grid row = (Grid)sender;
            foreach (UIElement item in row.Children)
            {
                if (item is DraggableGridItem cell)
                {
                    cell.MainGrid.Background = (Brush)new BrushConverter().ConvertFromString("#FFFDE3E9");
                    cell.DataLabel.Foreground = (Brush)new BrushConverter().ConvertFromString("#FFF45D7C");
                }
            }
        }
        /// <summary>
        /// Restores the same body colors that DraggableGridItem sets for non-header cells.
        /// </summary>
        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            Grid row = (Grid)sender;
            foreach (UIElement item in row.Children)
            {
                if (item is DraggableGridItem cell)
                {
                    cell.MainGrid.Background = (Brush)new BrushConverter().ConvertFromString("#FFE2E2E2");
                    cell.DataLabel.Foreground = (Brush)new BrushConverter().ConvertFromString("#FF000000");
                }
            }
        }
        /// <summary>
        /// Runs on preview mouse-down, so any press on a data row starts a drag whose data is the
        /// row Grid, stored under the Grid type.
        /// </summary>
        private void Grid_Drag(object sender, MouseButtonEventArgs e)
        {
            Grid row = (sender as Grid);
            if (row != null)
            {
                DataObject dataObj = new DataObject(typeof(Grid), row);
                try
                {
                    // DoDragDrop blocks until the drag finishes; any exception it throws is caught
                    // and discarded.
                    DragDrop.DoDragDrop(row, dataObj, DragDropEffects.Move);
                }
                catch
                {

                }
            }
        }

    }

}
