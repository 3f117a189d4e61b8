using System.Windows.Controls;

namespace cyvania.Project.Pages.SettingPages
{
    // SKELETON: the missing-screens work writes this page.
    public partial class SettingLabelPage : Page
    {
        public SettingLabelPage()
        {
            InitializeComponent();
        }
    }
}
