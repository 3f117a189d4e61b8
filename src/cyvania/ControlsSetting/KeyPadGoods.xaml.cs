/*
 * Lays out goods as a paged grid of KeyPadGoodsItem cells. AddItem stores (id, title) by page, row
 * and column in a ragged nested list. RenderPage rebuilds the grid rows, columns and cells for
 * currentPage from MaxRowCount and MaxColumnCount, using an empty cell with id 0 wherever nothing
 * was stored. Clicking a non-empty cell outlines it and stores its id in SelectedIdx, and each
 * cell's OnUpdateItem is passed on through this control's own OnUpdateItem. PrevPage and NextPage
 * move within 0 to MaxPage and re-render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


using MELBELIO.Library.Control;
using MELBELIO.RESTAPI;

using static System.Net.Mime.MediaTypeNames;
using cyvania.Controls;

namespace cyvania.ControlsSetting
{
    /// <summary>
    /// KeyPadGoods.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class KeyPadGoods : UserControl
    {
        public event Action<string, string> OnUpdateItem;

        public int MaxRowCount { get => maxRowCount; set => maxRowCount = value; }
        public int CateId { get => cateId; set => cateId = value; }
        public int MaxColumnCount { get => maxColumnCount; set => maxColumnCount = value; }
        public int MaxPage { get => maxPage; set => maxPage = value; }

        /// <summary>
        /// Indexed [page][row][col]; rows and columns are only as long as the highest index stored,
        /// with (0, "") filling the gaps.
        /// </summary>
        private readonly List<List<List<(int, string)>>> productArray = new List<List<List<(int, string)>>>();

        private int maxRowCount = 0;
        private int maxColumnCount = 0;
        private int currentPage = 0;
        private int maxPage = 0;
        private int cateId = 0;

        /// <summary>
        /// Id of the last clicked non-empty cell; 0 means none.
        /// </summary>
        public int SelectedIdx = 0;

        public KeyPadGoods()
        {
            InitializeComponent();
        }


        private void AddDefinitions()
        {
            // Both definition sets are rebuilt on each render, so changes to the counts take
            // effect.
            MainGrid.RowDefinitions.Clear();
            for (int i = 0; i < MaxRowCount; i++)
            {
                MainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            }
            MainGrid.ColumnDefinitions.Clear();
            for (int i = 0; i < MaxColumnCount; i++)
            {
                MainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            }
        }


        public void ClearItems()
        {
            this.productArray.Clear();
            SelectedIdx = 0; // clear 클릭 시, 선택된 아이템을 넣을 수 있도록
        }
        public void ClearPage()
        {
            // Only resets the index; nothing is drawn until RenderPage.
            currentPage = 0;
        }
        public void ClearGrid()
        {
            // With both counts at 0, the next RenderPage shows no cells.
            MaxRowCount = 0;
            MaxColumnCount = 0;
        }

        /// <summary>
        /// page, row and col must be non-negative. Example: AddItem(7, 1, 2, 0, "A") on an empty
        /// list creates pages 0 and 1, rows 0 to 2 on page 1 and a single column in row 2, then
        /// writes (7, "A") there; a second call at the same spot overwrites it.
        /// </summary>
        public void AddItem(int id, int page, int row, int col, string title)
        {
            // 페이지 수만큼 List 준비
            while (productArray.Count <= page)
            {
                productArray.Add(new List<List<(int, string)>>());
            }
            // row 수만큼 준비
            while (productArray[page].Count <= row)
            {
                productArray[page].Add(new List<(int, string)>());
            }
            // column 수만큼 준비
            while (productArray[page][row].Count <= col)
            {
                productArray[page][row].Add((0, ""));
            }
            productArray[page][row][col] = (id, title);
        }

        public void RenderPage()
        {
            int index = 1;
            this.AddDefinitions();
            MainGrid.Children.Clear();
            for (int i = 0; i < MaxRowCount; i++)
            {
                for (int j = 0; j < MaxColumnCount; j++)
                {
                    // A 1-based slot number that runs across pages: in a 3 x 4 grid, the first
                    // cell of page 1 gets 1 + 12 × 1 = 13. It is shown on the cell and, in
                    // KeyPadGoodsItem, sent as the slot location.
                    var order = index + (MaxColumnCount * MaxRowCount) * currentPage;
                    string name = "";
                    int id = 0;

                    // Cells beyond what AddItem stored render empty with id 0.
                    if (currentPage < productArray.Count)
                    {
                        if (i < productArray[currentPage].Count)
                        {
                            if (j < productArray[currentPage][i].Count)
                            {
                                (int, string) item = productArray[currentPage][i][j];
                                name = item.Item2;
                                id = item.Item1;
                            }
                        }
                    }

                    var keypadGoodsItem = new KeyPadGoodsItem(id, order, name, cateId);

                    // 상품명 객체에 상품명과 상품id를 넣어 긁어오도록 개조
                    keypadGoodsItem.OnUpdateItem += (s1, s2) =>
                    {
                        // Each rebuilt cell gets a new forwarding handler; the old cells were
                        // removed from MainGrid above.
                        OnUpdateItem(s1, s2);
                    };
                    keypadGoodsItem.MouseDown += Grid_MouseDown;
                    Grid.SetRow(keypadGoodsItem, i);
                    Grid.SetColumn(keypadGoodsItem, j);
                    MainGrid.Children.Add(keypadGoodsItem);
                    index++;
                }
            }
        }
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is KeyPadGoodsItem keypadGoodsItem)
            {
                // 아이디값 체크로 적용된 아이템을 찾음
                var itemId = keypadGoodsItem.Id;
                if (itemId == 0)
                {
                    // 빈 items 임으로 패스함 
                    return;
                }

                // Borders are updated across all cells in the same grid, so only one cell is
                // outlined at a time.
                var parentGrid = keypadGoodsItem.Parent as Grid;
                if (parentGrid == null) return;

                // gird 의 id 로서 선택인지 체크
                foreach (var child in parentGrid.Children)
                {
                    if (child is KeyPadGoodsItem it)
                    {
                        // border 객체 찾기
                        if (it.FindName("OutBorder") is Border borderElement)
                        {
                            // 선택된 id 체크 적용
                            if (it == keypadGoodsItem)
                            {
                                borderElement.BorderThickness = new Thickness(2);
                                SelectedIdx = it.Id;
                            }
                            else
                            {
                                borderElement.BorderThickness = new Thickness(0);
                            }
                        }
                    }
                }
            }
        }

        public void PrevPage()
        {
            // currentPage stays between 0 and MaxPage inclusive, so MaxPage is the last page index
            // rather than a count.
            if (currentPage <= 0) return;
            currentPage--;
            this.RenderPage();
        }

        public void NextPage()
        {
            if (currentPage >= MaxPage) return;
            currentPage++;
            this.RenderPage();
        }
    }
}
