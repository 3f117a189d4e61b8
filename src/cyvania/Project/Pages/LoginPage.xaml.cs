using System;
using System.Windows.Controls;

namespace cyvania.Project.Pages
{
    // SKELETON: the missing-screens work replaces this.
    public partial class LoginPage : Page
    {
        public LoginPage()
        {
            InitializeComponent();
        }

        public bool AutoLoginInfo() => throw new NotImplementedException();
    }
}
