/*
 * Shows the printer setup page inside DefaultPagePage once the page's type name is logged at
 * creation. The close button goes back to MeatLabel.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace cyvania.Project.Pages
{
    /// <summary>
    /// SettingPrinter.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SettingPrinter : Page
    {
       

        public SettingPrinter()
        {
            InitializeComponent();


            Manager.Ins.cslog.EventsLog(this.MainForm, this.GetType().Name);

            DefaultPagePage.Content = new Project.Pages.SettingPages.SetupPrinter();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.MovePage(new MeatLabel());
        }
    }
   
}
