/*
 * Edits the list of pack weights kept by settingPackDB in a grid with hidden-ID, weight and order
 * columns. The add and edit path reads the first selected row and passes its values to
 * PackSettingModal, or empty strings if no row is selected. The grid reloads only when the modal
 * reports an update. Delete removes the first selected row by _id. Clear rebinds the grid, which
 * also drops the selection.
 */
using cyvania.Controls;
using cyvania.Project.DBControl;
using cyvania.Project.Windows;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace cyvania.Project.Pages.SettingPages
{
    /// <summary>
    /// SetupPackWeight.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SetupPackWeight : Page
    {

        private readonly TORMENIX.Database.DBControl.DefaultSettingDB defaultSettingDB = new TORMENIX.Database.DBControl.DefaultSettingDB();
        private readonly MELBELIO.Scripts.Common.CommonFunc commonFunc = new MELBELIO.Scripts.Common.CommonFunc();

        private readonly SettingPackDB settingPackDB = new SettingPackDB(false);

        public SetupPackWeight()
        {
            InitializeComponent();



            Manager.Ins.cslog.EventsLog(this.MainForm, this.GetType().Name);

            SetupPackGrid();
        }

        private void SetupPackGrid()
        {
            // The zero-star width hides the _id column, but the column stays in the row view so
            // its ID can be read for edit and delete.
            SettingPackGrid.AddColumn("인덱스", "_id", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            SettingPackGrid.AddColumn("박스중량", "pack_weight", new DataGridLength(7, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SettingPackGrid.AddColumn("순서", "pack_order", new DataGridLength(3, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);

            UpdatePackGrid();
        }

        private void UpdatePackGrid()
        {
            // Replacing ItemSource with a new view also clears the grid's selection.
            // ClearPackSelect_Click relies on this.
            DataTable update = settingPackDB.GetItems();
            SettingPackGrid.ItemSource = update.DefaultView;
          
        }

        private void Save_PackDefault(object sender, RoutedEventArgs e)
        {
            try
            {
               var selected = SettingPackGrid.dataGrid.SelectedItems;

                string INDEX ="";
                string pack_order="";
                string pack_weight = "";
                
                // Only the first selected row is used. With no selection, all three values stay
                // empty strings when they reach the modal.
                if(selected.Count > 0){
                    var drv = (DataRowView)selected[0];
                    INDEX = drv["_id"].ToString();
                    pack_order = drv["pack_order"].ToString();
                    pack_weight = drv["pack_weight"].ToString();
                }

              
                PackSettingModal pack = new PackSettingModal(INDEX,pack_order,pack_weight) { Owner = MainWindow.Instance };
                pack.ShowDialog();
                // If the modal closes without IsUpdate, the grid is not refreshed and no message
                // is shown.
                if (pack.IsUpdate)
                {
                    UpdatePackGrid();
                    ZENMETROMessageBox.Success("저장성공", "성공적으로 저장되었습니다.");
                }
            }
            catch (Exception ex)
            {
                // This also catches exceptions thrown while the modal is being built or shown.
                ZENMETROMessageBox.Error("저장실패", "문제가 발생했습니다. " + ex.Message);

            }
        }

        private void DeletePackButton_Click(object sender, RoutedEventArgs e)
        {
            var selected = SettingPackGrid.dataGrid.SelectedItems;



            // An empty selection only shows a notice and nothing is deleted.
            if (selected.Count <=0)
            {
                ZENMETROMessageBox.Info("데이터 오류", "삭제할 데이터를 선택해주세요");
            }
            else
            {
                var drv = (DataRowView)selected[0];
                string INDEX = drv["_id"].ToString();
                // The row is removed by _id from the first selected row, and the grid is then
                // reloaded from the database.
                settingPackDB.DeleteItem(INDEX);
                UpdatePackGrid();
            }
        }

        private void ClearPackSelect_Click(object sender, RoutedEventArgs e)
        {
            UpdatePackGrid();
        }
    }
}
