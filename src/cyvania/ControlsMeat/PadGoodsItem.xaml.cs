/*
 * Acts as one goods button. It keeps the goods id and index string, shows the name, and raises
 * OnSelectItem with the id, index and name when its border is pressed, unless the id is 0, which
 * marks a blank cell.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace cyvania.ControlsMeat
{
    /// <summary>
    /// PadGoodsItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PadGoodsItem : UserControl
    {
        public event Action<int, string, string> OnSelectItem;

        public int Id = 0;
        
        private readonly string GoodsIdx = "";

        public PadGoodsItem(int id, int order, string name,string goodsIdx)
        {
            InitializeComponent();
            Id = id;
            NameLabel.Content = name;
            this.GoodsIdx = goodsIdx;
        }

        private void Border_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Id == 0) { return; }
            // The name is read back from the label set in the constructor.
            OnSelectItem(Id, GoodsIdx, NameLabel.Content.ToString());
        }
    }
}
