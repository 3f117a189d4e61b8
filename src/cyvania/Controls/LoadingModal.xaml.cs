/*
 * Code-behind for a WPF user control whose constructor only builds its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace cyvania.Controls
{
    /// <summary>
    /// Interaktionslogik für LoadingModal.xaml
    /// </summary>
    public partial class LoadingModal : UserControl
    {
        public LoadingModal()
        {
            // InitializeComponent loads the compiled markup; without it the control renders empty.
            InitializeComponent();
        }
    }
}
