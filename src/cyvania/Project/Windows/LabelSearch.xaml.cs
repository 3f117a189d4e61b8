/*
 * Shows master label entries in four tabbed grids and hands one chosen row back through
 * returnData. Each grid is filled by MELBELIO.RESTAPI.GetMasterLabelListAPI.Request, called with
 * its own fixed category string and the category given to the constructor. The constructor builds
 * the columns of all four grids and loads the first one. Each later tab change refetches that
 * tab's table behind a loading modal and records the tab in selectType. SelectItem_Click reads the
 * selection from the grid that selectType names and passes the row to ReceiveData, which stores it
 * and closes the window; closing any other way leaves returnData null.
 */
using Microsoft.Win32;
using System;
using System.Data;
using System.Net;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using static System.Net.WebRequestMethods;

namespace cyvania.Project.Windows
{
    /// <summary>
    /// LabelSearch.xaml의 상호 작용 논리
    /// </summary>
    public partial class LabelSearch : Window
    {
        /// <summary>
        /// Null until ReceiveData runs; the row comes from the DataView of the current grid, so it
        /// belongs to that grid's DataTable.
        /// </summary>
        public DataRow returnData = null;
        /// <summary>
        /// Holds "1" to "4" for the tab last loaded, and SelectItem_Click uses it to pick the grid.
        /// It starts at "1" because the constructor loads SearchGrid1.
        /// </summary>
        private string selectType = "1";
        /// <summary>
        /// Second argument to every list request; the constructor default makes it "0" when the
        /// caller passes nothing.
        /// </summary>
        private readonly string category = "";
        public LabelSearch(string category = "0")
        {
            this.category = category;
            InitializeComponent();
            Manager.Ins.cslog.EventsLog(MainForm, this.GetType().Name);

            // The handler only serves later tab switches; the first grid is filled directly below,
            // not through this handler.
            SettingTabControl.SelectionChanged += TabControl_SelectionChanged;

            // The loading modal is shown on load and hidden again once the first tab, loaded
            // below, is on screen.
            Loaded += async (sender, e) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    PageLoadingModal.Visibility = Visibility.Visible;
                });

                // The await returns control to the dispatcher, so the modal can be drawn for about
                // 200 ms before it is collapsed.
                await Task.Delay(200);
                PageLoadingModal.Visibility = Visibility.Collapsed;
            };
            // Columns are added before the first table is bound, so the grid has its layout from
            // the first fetch.
            SetupGrid();
            getSearchGrid1();
        }
        /// <summary>
        /// Gives all four grids the same nine columns, so a change here must be repeated for each
        /// grid to keep the tabs alike. The first four columns get zero star width and false as the
        /// fourth argument. The other five share 10+10+20+20+5 = 65 star units, so each 20-unit
        /// column takes 20/65, about 31%, of the width.
        /// </summary>
        private void SetupGrid()
        {
            SearchGrid1.AddColumn("인덱스", "dblTitle", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            SearchGrid1.AddColumn("부모인덱스", "dblFiledType", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            SearchGrid1.AddColumn("라벨명", "dblSample", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            SearchGrid1.AddColumn("타입", "dblValue", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            SearchGrid1.AddColumn("유형", "dblFiledTypeNM", new DataGridLength(10, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SearchGrid1.AddColumn("항목명", "dblTitle", new DataGridLength(10, DataGridLengthUnitType.Star), true, HorizontalAlignment.Left);
            SearchGrid1.AddColumn("항목값", "dblValueNM", new DataGridLength(20, DataGridLengthUnitType.Star), true, HorizontalAlignment.Left);
            SearchGrid1.AddColumn("샘플값", "dblSample", new DataGridLength(20, DataGridLengthUnitType.Star), true, HorizontalAlignment.Left);
            SearchGrid1.AddColumn("순서", "dblOrdering", new DataGridLength(5, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SearchGrid2.AddColumn("인덱스", "dblTitle", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            SearchGrid2.AddColumn("부모인덱스", "dblFiledType", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            SearchGrid2.AddColumn("라벨명", "dblSample", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            SearchGrid2.AddColumn("타입", "dblValue", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            SearchGrid2.AddColumn("유형", "dblFiledTypeNM", new DataGridLength(10, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SearchGrid2.AddColumn("항목명", "dblTitle", new DataGridLength(10, DataGridLengthUnitType.Star), true, HorizontalAlignment.Left);
            SearchGrid2.AddColumn("항목값", "dblValueNM", new DataGridLength(20, DataGridLengthUnitType.Star), true, HorizontalAlignment.Left);
            SearchGrid2.AddColumn("샘플값", "dblSample", new DataGridLength(20, DataGridLengthUnitType.Star), true, HorizontalAlignment.Left);
            SearchGrid2.AddColumn("순서", "dblOrdering", new DataGridLength(5, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SearchGrid3.AddColumn("인덱스", "dblTitle", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            SearchGrid3.AddColumn("부모인덱스", "dblFiledType", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            SearchGrid3.AddColumn("라벨명", "dblSample", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            SearchGrid3.AddColumn("타입", "dblValue", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            SearchGrid3.AddColumn("유형", "dblFiledTypeNM", new DataGridLength(10, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SearchGrid3.AddColumn("항목명", "dblTitle", new DataGridLength(10, DataGridLengthUnitType.Star), true, HorizontalAlignment.Left);
            SearchGrid3.AddColumn("항목값", "dblValueNM", new DataGridLength(20, DataGridLengthUnitType.Star), true, HorizontalAlignment.Left);
            SearchGrid3.AddColumn("샘플값", "dblSample", new DataGridLength(20, DataGridLengthUnitType.Star), true, HorizontalAlignment.Left);
            SearchGrid3.AddColumn("순서", "dblOrdering", new DataGridLength(5, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SearchGrid4.AddColumn("인덱스", "dblTitle", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            SearchGrid4.AddColumn("부모인덱스", "dblFiledType", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            SearchGrid4.AddColumn("라벨명", "dblSample", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            SearchGrid4.AddColumn("타입", "dblValue", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            SearchGrid4.AddColumn("유형", "dblFiledTypeNM", new DataGridLength(10, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SearchGrid4.AddColumn("항목명", "dblTitle", new DataGridLength(10, DataGridLengthUnitType.Star), true, HorizontalAlignment.Left);
            SearchGrid4.AddColumn("항목값", "dblValueNM", new DataGridLength(20, DataGridLengthUnitType.Star), true, HorizontalAlignment.Left);
            SearchGrid4.AddColumn("샘플값", "dblSample", new DataGridLength(20, DataGridLengthUnitType.Star), true, HorizontalAlignment.Left);
            SearchGrid4.AddColumn("순서", "dblOrdering", new DataGridLength(5, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
        }
        /// <summary>
        /// Fetches the first tab's list with a fixed category string. A null result becomes a null
        /// ItemSource through dt?.DefaultView, which leaves the grid empty instead of throwing.
        /// </summary>
        void getSearchGrid1()
        {
            DataTable dt = MELBELIO.RESTAPI.GetMasterLabelListAPI.Request("데이터연동", category);
            SearchGrid1.ItemSource = dt?.DefaultView;
        }
        /// <summary>
        /// Same as getSearchGrid1 but with the second tab's category string; every tab switch
        /// refetches instead of reusing the last table.
        /// </summary>
        void getSearchGrid2()
        {
            DataTable dt = MELBELIO.RESTAPI.GetMasterLabelListAPI.Request("복수데이터연동", category);
            SearchGrid2.ItemSource = dt?.DefaultView;
        }
        void getSearchGrid3()
        {
            DataTable dt = MELBELIO.RESTAPI.GetMasterLabelListAPI.Request("바코드", category);
            SearchGrid3.ItemSource = dt?.DefaultView;
        }
        void getSearchGrid4()
        {
            DataTable dt = MELBELIO.RESTAPI.GetMasterLabelListAPI.Request("QR코드", category);
            SearchGrid4.ItemSource = dt?.DefaultView;
        }
        /// <summary>
        /// Declared async void so the 200 ms await lets the loading modal render before the
        /// request, which runs synchronously on the UI thread, blocks it.
        /// </summary>
        private async void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 이벤트 발생 소스가 TabControl이고 선택 항목이 TabItem인지 확인
            TabItem selectedTab = (e.Source as TabControl)?.SelectedItem as TabItem;

            // SelectionChanged is a routed event, so selection changes in child controls such as
            // the DataGrids bubble up here too. Their e.Source is not a TabControl, so the cast
            // yields null and the handler returns without refetching.
            if (selectedTab == null) return;
            PageLoadingModal.Visibility = Visibility.Visible;

            await Task.Delay(200);

            // 선택된 화면에 따라 다른 동작 수행
            if (selectedTab == DefaultPageTab)
            {
                selectType = "1";
                getSearchGrid1();
            }
            else if (selectedTab == DefaultPage2Tab)
            {
                selectType = "2";
                getSearchGrid2();
            }
            else if (selectedTab == DefaultPage3Tab)
            {
                selectType = "3";
                getSearchGrid3();
            }
            else if (selectedTab == DefaultPage4Tab)
            {
                selectType = "4";
                getSearchGrid4();
            }
            // Reached after any branch, including a tab that matches none of the four, which
            // leaves selectType unchanged. If a request throws, this line is skipped and the modal
            // stays visible.
            PageLoadingModal.Visibility = Visibility.Collapsed;
        }
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Public, so a row can also be handed back from outside. It stores the row before closing,
        /// so returnData is already set when the window's Closing and Closed handlers run.
        /// </summary>
        public void ReceiveData(DataRow data)
        {
            returnData = data;
            Close();
        }
        /// <summary>
        /// Only the grid named by selectType is read; the four branches differ only in the grid
        /// they use.
        /// </summary>
        private void SelectItem_Click(object sender, RoutedEventArgs e)
        {
            if (selectType == "1")
            {
                // With nothing selected, an info box is shown and the window stays open with
                // returnData unchanged.
                if (SearchGrid1.dataGrid.SelectedItems.Count == 0)
                {
                    Controls.ZENMETROMessageBox.Info("재발행 정보", "재발행할 데이터를 선택해주세요.");
                    return;
                }
                foreach (var item in SearchGrid1.dataGrid.SelectedItems)
                {
                    // Items that are not a DataRowView, such as a placeholder row, are skipped, so
                    // no row is returned for them.
                    if (item is DataRowView rowView)
                    {
                        ReceiveData(rowView.Row);
                    }
                }
            }
            else if (selectType == "2")
            {
                if (SearchGrid2.dataGrid.SelectedItems.Count == 0)
                {
                    Controls.ZENMETROMessageBox.Info("재발행 정보", "재발행할 데이터를 선택해주세요.");
                    return;
                }
                foreach (var item in SearchGrid2.dataGrid.SelectedItems)
                {
                    if (item is DataRowView rowView)
                    {
                        ReceiveData(rowView.Row);
                    }
                }
            }
            else if (selectType == "3")
            {
                if (SearchGrid3.dataGrid.SelectedItems.Count == 0)
                {
                    Controls.ZENMETROMessageBox.Info("재발행 정보", "재발행할 데이터를 선택해주세요.");
                    return;
                }
                foreach (var item in SearchGrid3.dataGrid.SelectedItems)
                {
                    if (item is DataRowView rowView)
                    {
                        ReceiveData(rowView.Row);
                    }
                }
            }
            else if (selectType == "4")
            {
                if (SearchGrid4.dataGrid.SelectedItems.Count == 0)
                {
                    Controls.ZENMETROMessageBox.Info("재발행 정보", "재발행할 데이터를 선택해주세요.");
                    return;
                }
                foreach (var item in SearchGrid4.dataGrid.SelectedItems)
                {
                    if (item is DataRowView rowView)
                    {
                        ReceiveData(rowView.Row);
                    }
                }
            }
        }
    }
}
