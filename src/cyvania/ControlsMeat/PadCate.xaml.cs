/*
 * Shows category buttons as a paged grid. AddItem stores each category in a flat list at its order
 * slot, and RenderPage builds one PadCateItem per cell of the current page, filling rows left to
 * right; empty slots become inert buttons with id 0. A button's own press raises its selection,
 * which is relayed through OnSelectItem, while Grid_MouseDown repaints the highlight. After adding
 * items or changing Rows or Columns, the caller must call RenderPage to show them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace cyvania.ControlsMeat
{
    /// <summary>
    /// PadCate.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PadCate : UserControl
    {
        /// <summary>
        /// Carries the chosen category's id, title, page count, row count and column count, in that
        /// order.
        /// </summary>
        public event Action<int, string, int, int, int> OnSelectItem;
        public PadCate()
        {
            InitializeComponent();

            MakeGridDefinitions();
        }

        #region Variables

        /// <summary>
        /// The index is the item's order and each tuple is (id, title, pageCnt, rowCnt, colCnt);
        /// unused slots hold (0, "", 0, 0, 0).
        /// </summary>
        private readonly List<(int, string, int, int, int)> productArray = new List<(int, string, int, int, int)>();

        public int currentPage = 0;
        public int pageSize = 3;
        /// <summary>
        /// Highest order added so far, not a count; NextPage derives the last page from it.
        /// </summary>
        public int maximumCount = 0;
        private int rows = 1;
        private int columns = 3;
        /// <summary>
        /// The page is a grid of Rows by Columns buttons, filled row by row, so pageSize follows
        /// Rows × Columns. MaxRowCount and MaxColumnCount are the same two values under the names
        /// PadGoods uses.
        /// </summary>
        public int Rows { get => rows; set { rows = value; MakeGridDefinitions(); } }
        public int Columns { get => columns; set { columns = value; MakeGridDefinitions(); } }
        public int MaxRowCount { get => Rows; set => Rows = value; }
        public int MaxColumnCount { get => Columns; set => Columns = value; }

        #endregion

        #region Handle Functions

        /// <summary>
        /// One star row per row and one star column per column; the next RenderPage places the
        /// buttons in them.
        /// </summary>
        private void MakeGridDefinitions()
        {
            // Paging follows the grid, so 2 rows and 4 columns give 8 buttons per page. Existing
            // buttons keep their old cells until the next RenderPage.
            this.pageSize = rows * columns;
            MainGrid.RowDefinitions.Clear();
            for (int i = 0; i < this.rows; i++)
            {
                MainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            }

            MainGrid.ColumnDefinitions.Clear();
            for (int i = 0; i < this.columns; i++)
            {
                var column = new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) };
                MainGrid.ColumnDefinitions.Add(column);
            }
        }


        public void ClearItems()
        {
            productArray.Clear();
        }

        public void ClearPage()
        {
            currentPage = 0;
        }

        public void ClearGrid()
        {
            // ClearItems leaves this value alone, so it has to be reset here for the last page to
            // shrink when items are reloaded.
            maximumCount = 0;
            MainGrid.Children.Clear();
        }

        /// <summary>
        /// order is the slot index, and the list is padded with blank tuples up to it, so order 5
        /// on an empty list adds six entries and fills slot 5. A repeated order overwrites the
        /// slot, and a negative order makes the indexer throw.
        /// </summary>
        public void AddItem(int id, int order, string title, int pageCnt, int rowCnt, int colCnt)
        {
            while (productArray.Count <= order)
            {
                productArray.Add((0, "", 0, 0, 0));
            }

            productArray[order] = (id, title, pageCnt, rowCnt, colCnt);

            if (maximumCount < order)
            {
                maximumCount = order;
            }
        }

        public void RenderPage()
        {
            MainGrid.Children.Clear();
            int cnt = 0;

            for (int j = 0; j < this.pageSize; j++)
            {
                // Global slot for this cell: with pageSize 3 on page 2, cell 1 reads slot 7.
                // item_num is the same position counted from 1, since cnt always equals j.
                int idx = j + this.currentPage * this.pageSize;
                int item_num = cnt + this.currentPage * this.pageSize + 1;

                string title = "";
                int item_id = 0;
                int row_cnt = 0;
                int col_cnt = 0;
                int page_cnt = 0;

                //idx의 조건 추가
                if (idx < productArray.Count)
                {
                    // Slots past the end of the list keep the blank defaults, so every page still
                    // gets pageSize buttons.
                    title = productArray[idx].Item2;
                    item_id = productArray[idx].Item1;
                    row_cnt = productArray[idx].Item4;
                    col_cnt = productArray[idx].Item5;
                    page_cnt = productArray[idx].Item3;
                }

                var pageCategoryItem = new PadCateItem(item_id, item_num, title, page_cnt, row_cnt, col_cnt);
                pageCategoryItem.OnSelectItem += (id, name, page, row, col) =>
                {
                    OnSelectItem(id,name,page, row, col);
                };

                pageCategoryItem.MouseDown += Grid_MouseDown;
                // Buttons are placed row by row: with 3 columns, cell 4 lands in row 1, column 1.
                Grid.SetRow(pageCategoryItem, cnt / this.columns);
                Grid.SetColumn(pageCategoryItem, cnt % this.columns);
                MainGrid.Children.Add(pageCategoryItem);

                cnt++;
            }
        }

        /// <summary>
        /// Blank buttons (id 0) are ignored; otherwise every button in the same grid is repainted,
        /// with the clicked one pink and the rest in the base colour. Buttons are rebuilt on each
        /// render, so the highlight is lost on a page change.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is PadCateItem clicked)
            {
                if (clicked.Id == 0) { return; }
                if (!(clicked.Parent is Grid parentGrid)) { return; }
                foreach (var child in parentGrid.Children)
                {
                    if (child is PadCateItem item)
                    {
                        if (!(item.FindName("BackBorder") is Border border)) { continue; }
                        if (item == clicked)
                        {
                            border.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff4073"));
                        }
                        else
                        {
                            border.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#252b37"));
                        }
                    }
                }
            }
        }

        public void PrevPage()
        {
            if (currentPage <= 0) { return; }
            currentPage--;
            RenderPage();
        }

        public void NextPage()
        {
            // Last zero-based page: maximumCount 7 with pageSize 3 gives ceil(8/3) − 1 = 2, and
            // with nothing added it is 0.
            int maxPage = (int)Math.Ceiling((maximumCount + 1) / (double)pageSize) - 1;
            if (currentPage >= maxPage) { return; }
            currentPage++;
            RenderPage();
        }

        /// <summary>
        /// Takes the first non-blank button in child order, which is the top-left real item, paints
        /// it, raises OnSelectItem with its data and stops. Other buttons are not repainted, and if
        /// there are no real items nothing happens.
        /// </summary>
        public void SelectFirstItem()
        {
            foreach (UIElement item in MainGrid.Children)
            {
                if (item is PadCateItem cateItem)
                {
                    var border = cateItem.FindName("BackBorder") as Border;
                    var label = cateItem.FindName("NameLabel") as Label;
                    if (cateItem.Id == 0) { continue; }
                    border.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff4073"));
                    OnSelectItem(cateItem.Id, cateItem.Title, cateItem.PageCnt, cateItem.RowCnt, cateItem.ColCnt);
                    return;
                }
            }
        }

        #endregion
    }
}
