/*
 * Shows three log tables when the page is built: system start times, system end times and click
 * records. Each is fetched once from Manager.Ins.cslog and bound to its own grid. The constructor
 * first records the page visit through EventsLog, then defines the columns, then assigns the data,
 * so the bound field names "time", "target_page", "target_name" and "target_time" must match what
 * the three getters return.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MELBELIO.Scripts.Common;
using cyvania.Project.DBControl;
using cyvania.Controls;

namespace cyvania.Project.Pages.SettingPages
{
    /// <summary>
    /// LogPage.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LogPage : Page
    {
        public LogPage()
        {
            InitializeComponent();
            Manager.Ins.cslog.EventsLog(this.MainForm, this.GetType().Name);

            // Columns are added before any ItemSource is set, so each grid has its bindings ready
            // when rows arrive.
            SetupGrid();

            UpdataStartGrid();
            UpdataEndGrid();
            UpdataClickGrid();
        }

        private void SetupGrid()
        {
            StartGrid.AddColumn("시작일자", "time", new DataGridLength(1, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            EndGrid.AddColumn("종료일자", "time", new DataGridLength(1, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);

            ClickGrid.AddColumn("선택페이지", "target_page", new DataGridLength(1, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            ClickGrid.AddColumn("선택이름", "target_name", new DataGridLength(1, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            ClickGrid.AddColumn("선택일자", "target_time", new DataGridLength(1, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
        }

        private void UpdataStartGrid()
        {
            this.StartGrid.ItemSource = Manager.Ins.cslog.GetDBSystenON();
        }

        private void UpdataEndGrid()
        {
            this.EndGrid.ItemSource = Manager.Ins.cslog.GetDBSystemOFF();
        }

        private void UpdataClickGrid()
        {
            this.ClickGrid.ItemSource = Manager.Ins.cslog.GetDBClickLogData();
        }
    }
}
