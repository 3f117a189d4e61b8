/*
 * Acts as one category button. It keeps the category's id, title and page, row and column counts,
 * shows the title, and raises OnSelectItem with those values when its border is pressed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace cyvania.ControlsMeat
{
    /// <summary>
    /// PadCateItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PadCateItem : UserControl
    {
        public event Action<int,string,int,int,int> OnSelectItem;
        public int Id = 0;
        public string Title = "";
        public int RowCnt = 0;
        public int ColCnt = 0;
        public int PageCnt = 0; 
        public PadCateItem(int id,int order, string name,int pageCnt,int rowCnt,int colCnt)
        {
            InitializeComponent();
            Id = id;
            Title = name;
            PageCnt = pageCnt;
            RowCnt = rowCnt;
            ColCnt = colCnt;
            NameLabel.Content = name;
        }

        private void Border_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Id 0 marks a blank cell created by PadCate.RenderPage, so a press on it raises
            // nothing.
            if (Id == 0) { return; }
            OnSelectItem(Id, Title, PageCnt, RowCnt, ColCnt);
        }
    }
}
