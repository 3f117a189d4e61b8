/*
 * Draws one table cell: a label with the given text, using the header palette when isHeader is
 * true and the body palette otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using MELBELIO;
using System.Windows.Media;

namespace cyvania.ControlsSetting
{
    /// <summary>
    /// DraggableGridItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DraggableGridItem : UserControl
    {
        public DraggableGridItem(bool isHeader,string data)
        {
            InitializeComponent();

            DataLabel.Content = data;

            if (isHeader)
            {
                MainGrid.Background = (Brush)new BrushConverter().ConvertFromString("#FFED0837");
                DataLabel.Foreground = (Brush)new BrushConverter().ConvertFromString("#FFFFFFFF");

            }
            else
            {
                // DraggableGrid's mouse-leave handler restores exactly these body colors after a
                // hover.
                MainGrid.Background = (Brush)new BrushConverter().ConvertFromString("#FFE2E2E2");
                DataLabel.Foreground= (Brush)new BrushConverter().ConvertFromString("#FF000000");
            }
        }
    }
}
