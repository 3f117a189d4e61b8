/*
 * Shows the goods of one category as a paged grid. AddItem stores each item by page, row and
 * column in nested lists. RenderPage rebuilds the row and column definitions from MaxRowCount and
 * MaxColumnCount and creates one PadGoodsItem per cell of the current page, using blank id-0
 * buttons where nothing was stored. A button's own press raises its selection, relayed through
 * OnSelectItem, while Grid_MouseDown paints the highlight and records the id in SelectedIdx so
 * RenderPage can repaint it after a page change. The page limit is MaxPage, which the caller sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace cyvania.ControlsMeat
{
    /// <summary>
    /// PadGoods.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PadGoods : UserControl
    {
        /// <summary>
        /// Carries the goods id, the goods index string and the displayed name, in that order.
        /// </summary>
        public event Action<int,string,string> OnSelectItem;
        public int MaxRowCount
        {
            get
            {
                return maxRowCount;
            }
            set
            {
                this.maxRowCount = value;
            }
        }

        public int CateId
        {
            get
            {
                return this.cateId;
            }
            set
            {
                this.cateId = value;
            }
        }

        public int MaxColumnCount
        {
            get
            {
                return maxColumnCount;
            }
            set
            {
                this.maxColumnCount = value;
            }
        }

        /// <summary>
        /// Last zero-based page that NextPage will reach; it is not derived from the stored items,
        /// so the caller must set it.
        /// </summary>
        public int MaxPage
        {
            get
            {
                return maxPage;
            }
            set
            {
                this.maxPage = value;
            }
        }

        public PadGoods()
        {
            InitializeComponent();
        }

        #region Variables
        /// <summary>
        /// productArray[page][row][col] holds (id, title, goodsIdx); the lists are ragged, each
        /// only as long as the highest index added into it.
        /// </summary>
        private readonly List<List<List <(int,string ,string)>>> productArray = new List<List<List<(int, string, string)>>>();
        private int maxRowCount = 0;
        private int maxColumnCount = 0;
        private int currentPage = 0;
        private int maxPage = 0;
        private int cateId = 0;
        /// <summary>
        /// Id of the highlighted goods; 0 means none, since blank buttons also have id 0.
        /// </summary>
        public int SelectedIdx = 0;
        /// <summary>
        /// The grid size MaxRowCount and MaxColumnCount hold, under the names the page XAML uses;
        /// the chosen category's own size replaces it when the pad is set up.
        /// </summary>
        public int Rows { get => MaxRowCount; set => MaxRowCount = value; }
        public int Columns { get => MaxColumnCount; set => MaxColumnCount = value; }
        #endregion

        #region Handle Functions
        /// <summary>
        /// Runs on every render, so size changes take effect at the next RenderPage; a size of 0
        /// leaves no definitions and no buttons.
        /// </summary>
        private void AddDefinitions()
        {
            MainGrid.RowDefinitions.Clear();

            for (int i = 0; i < MaxRowCount; i++)
            {
                var row = new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) };
                MainGrid.RowDefinitions.Add(row);
            }

            MainGrid.ColumnDefinitions.Clear();
            for (int i = 0; i < MaxColumnCount; i++)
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

        /// <summary>
        /// A zero size makes RenderPage draw nothing until both counts are set again; stored items
        /// and SelectedIdx are kept.
        /// </summary>
        public void ClearGrid()
        {
            MaxRowCount = 0;
            MaxColumnCount = 0;
        }

        /// <summary>
        /// Each level is padded up to the given index, so page 1, row 2, col 0 on an empty store
        /// creates two pages and three rows on page 1. A repeated position overwrites the item, and
        /// a negative index makes the indexer throw.
        /// </summary>
        public void AddItem(int id, int page, int row, int col, string title,string goodsIdx)
        {
            while (productArray.Count <= page)
            {
                productArray.Add(new List<List<(int, string, string)>>());
            }
            while (productArray[page].Count <= row)
            {
                productArray[page].Add(new List<(int, string, string)>());
            }
            while (productArray[page][row].Count <= col)
            {
                productArray[page][row].Add((0, "",""));
            }
            productArray[page][row][col] = (id, title, goodsIdx);
        }

        public void RenderPage()
        {
            int cellNumber = 1;
            AddDefinitions();
            MainGrid.Children.Clear();
            for (int i = 0; i < MaxRowCount; i++)
            {
                for (int j = 0; j < MaxColumnCount; j++)
                {
                    // Position counted from 1 across pages: on page 1 of a 3×4 grid the first cell
                    // is 1 + 12 = 13.
                    int idx = cellNumber + MaxColumnCount * MaxRowCount * this.currentPage;
                    string title = "";
                    string goodsIdx = "";
                    int item_id = 0;
                    //idx의 조건 추가
                    if (currentPage < productArray.Count  && i < productArray[currentPage].Count && j < productArray[currentPage][i].Count)
                    {
                        // Cells outside the ragged lists keep the blank defaults, so every grid
                        // cell still gets a button.
                        var product = productArray[currentPage][i][j];
                        title = product.Item2;
                        goodsIdx = product.Item3;
                        item_id = product.Item1;
                    }
                    PadGoodsItem pageGoodsItem = new PadGoodsItem(item_id, idx, title, goodsIdx);
                    
                    pageGoodsItem.OnSelectItem += (goodsId, goodsIndex, goodsName) =>
                    {
                        OnSelectItem(goodsId, goodsIndex, goodsName);
                    };
                    
                    // Restores the highlight when the selected goods is on the page being drawn;
                    // the > 0 test keeps blank cells from matching.
                    if (SelectedIdx > 0 && SelectedIdx == item_id)
                    {
                        pageGoodsItem.BackBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff4073"));
                    }

                    pageGoodsItem.MouseDown += Grid_MouseDown;
                    Grid.SetRow(pageGoodsItem, i);
                    Grid.SetColumn(pageGoodsItem, j);
                    MainGrid.Children.Add(pageGoodsItem);

                    cellNumber++;
                }
            }
        }

        /// <summary>
        /// Blank buttons are ignored; otherwise each PadGoodsItem in the same grid is repainted,
        /// and the clicked one's id becomes SelectedIdx.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is PadGoodsItem clicked)
            {
                if (clicked.Id == 0) { return; }
                if (!(clicked.Parent is Grid parentGrid)) { return; }
                foreach (var child in parentGrid.Children)
                {
                    if (child is PadGoodsItem item)
                    {
                        if (!(item.FindName("BackBorder") is Border border)) { continue; }
                        if (item == clicked)
                        {
                            border.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff4073"));
                            SelectedIdx = item.Id;
                        }
                        else
                        {
                            border.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#38445b"));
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
            // If MaxPage is left at 0, paging forward is disabled.
            if (currentPage >= MaxPage) { return; }
            currentPage++;
            RenderPage();
        }
        #endregion
    }
}
