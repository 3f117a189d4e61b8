/*
 * Hosts the pack weight settings inside a tabbed page and logs the page's type name on creation.
 * When a tab is selected, a loading overlay appears, the handler waits 200 ms, and then it places
 * a fresh SetupPackWeight in DefaultPagePage if the selected tab is DefaultPageTab. The close
 * button goes to MeatLabel.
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
    /// SettingPackWeight.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SettingEmptyWeight : Page
    {
        


        public SettingEmptyWeight()
        {
            InitializeComponent();


            Manager.Ins.cslog.EventsLog(this.MainForm, this.GetType().Name);
            // 탭 변경 이벤트 등록
            SettingTabControl.SelectionChanged += TabControl_SelectionChanged;

        }

        /// <summary>
        /// The handler filters on e.Source being a TabControl because SelectionChanged bubbles up
        /// from selectors inside the hosted pages, such as data grids.
        /// </summary>
        private async void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // MainTabControl에서 호출된 이벤트인지 확인
            if (e.Source is TabControl tabControl && tabControl.SelectedItem is TabItem selectedTab)
            {
                PageLoadingModal.Visibility = Visibility.Visible; //로딩띄움

                // Awaiting yields to the dispatcher, so the overlay can render before the page
                // construction below blocks the UI thread.
                await Task.Delay(200);

                if (selectedTab == DefaultPageTab)
                {
                    // A new instance is built on every selection, so the grid reloads its data
                    // each time the tab is chosen.
                    DefaultPagePage.Content = new SetupPackWeight();
                 }

               

                PageLoadingModal.Visibility = Visibility.Hidden; //로딩해제
            }
        }
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.MovePage(new MeatLabel());
        }
    }
}
