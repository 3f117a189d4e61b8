/*
 * Shows a paged strip of category keys, pageSize per page, with each KeyPadCateItem in its own
 * column. Callers place categories into order slots with AddItem and then call RenderPage;
 * unfilled slots become placeholder keys with id 0. Selecting a real key forwards its id, name and
 * page, row and column counts through OnSelectItem. A mouse-down handler outlines the clicked key
 * and clears the outline on its siblings. PrevPage and NextPage step through the slots up to
 * maximumCount.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using MELBELIO;

namespace cyvania.ControlsSetting
{
    /// <summary>
    /// KeyPadCate.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class KeyPadCate : UserControl
    {
        /// <summary>
        /// Raised with the selected category's id, name, page count, row count and column count.
        /// </summary>
        public event Action<int, string, int, int, int> OnSelectItem;
        /// <summary>
        /// Indexed by order: slot N holds the category added with order N, and unfilled slots hold
        /// an id-0 placeholder.
        /// </summary>
        private readonly List<(int id, string name, int pageCnt, int rowCnt, int columnCnt)> productArray = new();
        public int currentPage = 0;
        public int pageSize = 3;
        /// <summary>
        /// Highest order passed to AddItem since the last ClearGrid; NextPage uses it to find the
        /// last page. ClearItems leaves it unchanged.
        /// </summary>
        public int maximumCount = 0;

        public KeyPadCate()
        {
            InitializeComponent();

            MakeGridDefinitions();
        }
        
        private void MakeGridDefinitions()
        {
            // Clearing first means the column count follows pageSize if this method runs again.
            MainGrid.ColumnDefinitions.Clear();
            for (int column = 0; column < pageSize; column++)
            {
                ColumnDefinition columnDefinition = new()
                {
                    Width = new GridLength(1, GridUnitType.Star),
                };
                MainGrid.ColumnDefinitions.Add(columnDefinition);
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
            maximumCount = 0;
            MainGrid.Children.Clear();
        }

        public void AddItem(int id, int order, string title, int pageCnt, int rowCnt, int colCnt)
        {
            // Pads with placeholders up to the requested slot. For example, order 4 on an empty
            // list creates slots 0 to 4 and fills slot 4; a repeated order overwrites the earlier
            // entry.
            while (productArray.Count <= order)
            {
                productArray.Add((0, "",0,0,0));
            }
            productArray[order] = (id, title,  pageCnt, rowCnt, colCnt);
            if (maximumCount < order)
            {
                maximumCount = order;
            }
        }
        public void RenderPage()
        {
            MainGrid.Children.Clear();

            // A key is created for every column of the page, including placeholders past the list
            // end, so a page always shows pageSize keys.
            for (int column = 0, i = 0; i < pageSize; i++)
            {
                int currentIndex = i + currentPage * pageSize;
                // One-based label for the key; page 1 with size 3 labels its columns 4, 5 and 6.
                // column and i advance together.
                int currentOrder = column + currentPage * pageSize + 1;

                string currentTitle = "";
                int currentId = 0;
                int currentRow = 0;
                int currentColumn=0;
                int currentPageCnt=0;
                if (currentIndex < productArray.Count)
                {
                    currentTitle = productArray[currentIndex].name;
                    currentId = productArray[currentIndex].id;
                    currentRow = productArray[currentIndex].rowCnt;
                    currentColumn = productArray[currentIndex].columnCnt;
                    currentPageCnt = productArray[currentIndex].pageCnt;
                    
                }

                KeyPadCateItem item = new KeyPadCateItem(currentId, currentOrder, currentTitle,currentPageCnt,currentRow,currentColumn);
                // Forwards the item's selection to this control's own event.
                item.OnSelectItem += (id, name, page, row, col) =>
                {
                    this.OnSelectItem.Invoke(id, name, page, row, col);
                };
                item.MouseDown += Grid_MouseDown;

                Grid.SetColumn(item, column);
                MainGrid.Children.Add(item);
                column++;
            }
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            KeyPadCateItem clicked = sender as KeyPadCateItem;
            if (clicked != null)
            {
                // Placeholder keys cannot be outlined.
                if (clicked.Id == 0)
                {
                    return;
                }
                Grid parent = clicked.Parent as Grid;

                if (parent == null)
                {
                    return;
                }
                foreach (object item in parent.Children)
                {
                    if (item is KeyPadCateItem kpc)
                    {
                        // OutBorder is looked up in the item's own XAML namescope, and items
                        // without it are skipped.
                        Border findBorder = kpc.FindName("OutBorder") as Border;

                        if (findBorder == null)
                        {
                            continue;
                        }
                        if (kpc == clicked)
                        {
                            findBorder.BorderThickness = new Thickness(2);
                        }
                        else
                        {
                            findBorder.BorderThickness = new Thickness(0);
                        }
                    }
                }
            }
        }

        public void PrevPage()
        {
            if (currentPage <= 0)
            {
                return;
            }
            currentPage--;
            RenderPage();
        }
        public void NextPage()
        {
            // Slots run from 0 to maximumCount, so their count is one more. maximumCount 7 gives 8
            // slots and lastPage ceil(8/3)-1 = 2; with nothing added, lastPage is 0.
            int listLength = this.maximumCount + 1;
            int lastPage = (int)System.Math.Ceiling((double)listLength / (double)this.pageSize) - 1;

            if (currentPage >= lastPage)
            {
                return;
            }
            currentPage++;
            RenderPage();
        }
    }
}
