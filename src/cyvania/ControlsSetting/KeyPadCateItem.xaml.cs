/*
 * Displays one category key with its order and name. When pressed, it raises OnSelectItem with its
 * id, the name read back from its label, and the stored page, row and column counts.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MELBELIO;

namespace cyvania.ControlsSetting
{
    /// <summary>
    /// KeyPadCateItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class KeyPadCateItem : UserControl
    {
        public event Action<int, string, int, int, int> OnSelectItem;

        /// <summary>
        /// Id 0 marks a placeholder key, which raises no selection and is not outlined by
        /// KeyPadCate.
        /// </summary>
        public int Id = 0;
        private readonly int RowCnt = 0;
        private readonly int ColCnt = 0;
        private readonly int PageCnt = 0;

        public KeyPadCateItem(int id, int order, string name,int pageCnt,int rowCnt,int colCnt)
        {
            InitializeComponent();

            Id = id;
            PageCnt = pageCnt;
            RowCnt = rowCnt;
            ColCnt = colCnt;

            OrderLabel.Content = order;
            NameLabel.Content = name;
        }

        private void Border_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Id == 0) return;
            this.OnSelectItem(this.Id, NameLabel.Content.ToString(), PageCnt,RowCnt,ColCnt);
        }
    }
}
