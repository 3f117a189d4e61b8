/*
 * Hosts the main settings tabs and logs the page's type name on creation. Each tab selection shows
 * a loading overlay and waits 200 ms. It then builds a new page for the chosen tab (default,
 * serial, label, keypad or log) and puts it into that tab's content frame before hiding the
 * overlay. The close button goes to DashboardPage.
 */
using TORMENIX.Database.DBControl;
using cyvania.Controls;
using cyvania.Project.Pages.SettingPages;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace cyvania.Project.Pages
{
    /// <summary>
    /// SettingPage.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SettingPage : Page
    {
        


        public SettingPage()
        {
            InitializeComponent();


            Manager.Ins.cslog.EventsLog(this.MainForm, this.GetType().Name);
            // 탭 변경 이벤트 등록
            SettingTabControl.SelectionChanged += TabControl_SelectionChanged;

        }

        private async void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // MainTabControl에서 호출된 이벤트인지 확인
            if (e.Source is TabControl tabControl && tabControl.SelectedItem is TabItem selectedTab)
            {
                PageLoadingModal.Visibility = Visibility.Visible; //로딩띄움

                // The short await gives the dispatcher a chance to draw the overlay before the
                // synchronous page constructors run.
                await Task.Delay(200);

                // Every selection replaces the tab's content with a new page, which discards its
                // previous state and reloads it. A tab that is not matched here keeps its content
                // but still shows the overlay for 200 ms.
                if (selectedTab == DefaultPageTab)
                {
                    DefaultPagePage.Content = new DefaultPage();
                }
                else if (selectedTab == SerialTab)
                {
                    SerialPage.Content = new SerialPage();
                }
                else if (selectedTab == SettingLabelTab)
                {
                    SettingLabelPage.Content = new SettingLabelPage();
                }
                else if (selectedTab == SettingKeypadTab)
                {
                    SettingKeypadPage.Content = new SettingGoodsKeyPad();
                }
                else if (selectedTab == LogTab)
                {
                    LogPage.Content = new LogPage();
                }

                PageLoadingModal.Visibility = Visibility.Hidden; //로딩해제
            }
        }
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
          
            // Closing goes to the dashboard, while the other settings pages return to MeatLabel.
            MainWindow.MovePage(new DashboardPage());
        }
    }
}
