/*
 * Hosts two tabs whose pages are built on demand, forwarding modalParent to the stock detail page,
 * and hands a row back through returnData when ReceiveData is called. The constructor creates no
 * page itself; pages are created when a tab is selected or the refresh button is clicked.
 */
using System;
using Microsoft.Win32;
using System.Data;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;

namespace cyvania.Project.Windows
{
    /// <summary>
    /// MaterialSearch.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MaterialSearch : Window
    {
        public DataRow returnData = null;
        private readonly FrameworkElement modalParent;

        public MaterialSearch(FrameworkElement modalParent)
        {
            InitializeComponent();
            Manager.Ins.cslog.EventsLog(MainForm, this.GetType().Name);

            this.modalParent = modalParent;

            SettingTabControl.SelectionChanged += TabControl_SelectionChanged;
        
        }
        /// <summary>
        /// Each selection builds a fresh page, so any state in the page shown before is dropped.
        /// The null check makes bubbled selection changes from child controls return early.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 이벤트 발생 소스가 TabControl이고 선택 항목이 TabItem인지 확인
            TabItem selectedTab = (e.Source as TabControl)?.SelectedItem as TabItem;

            if (selectedTab == null) return;

            PageLoadingModal.Visibility = Visibility.Visible;

            // 선택된 화면에 따라 다른 동작 수행
            if (selectedTab == DefaultPageTab)
            {
                DefaultPagePage.Content = new Pages.MeatMaterialDetail();
            }
            else if (selectedTab == DefaultPage2Tab)
            {
                DefaultPage2Page.Content = new Pages.MeatMaterialStockDetail(modalParent);
            }
            PageLoadingModal.Visibility = Visibility.Collapsed;
        }
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        public void ReceiveData(DataRow data)
        {
            returnData = data;
            Close();
        }

        private void RefreshPageBtn_Click(object sender, RoutedEventArgs e)
        {
            TabItem selectedTab = SettingTabControl.SelectedItem as TabItem;

            // Rebuilds the first tab's page when the selected header text equals this fixed
            // string, and the second tab's page in every other case.
            if(selectedTab.Header.ToString() == "투입현황")
            {
                DefaultPagePage.Content = new Pages.MeatMaterialDetail();
            }
            else
            {
                DefaultPage2Page.Content = new Pages.MeatMaterialStockDetail(modalParent);
            }
        }
    }
}
