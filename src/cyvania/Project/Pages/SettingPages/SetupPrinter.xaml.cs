/*
 * Manages up to three printer entries from SettingPrinterDB in a grid that is built and loaded
 * when the page loads. Selecting a row caches its ID and fields in private strings. Save then
 * opens PrintSettingModal with those cached values. When the modal closes, the grid reloads and
 * the cache is cleared. Delete uses the cached ID, reloads the grid and clears the cache, so each
 * action needs a fresh row selection.
 */
using cyvania.Controls;
using cyvania.Project.DBControl;
using cyvania.Project.Windows;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace cyvania.Project.Pages.SettingPages
{
    /// <summary>
    /// SetupPrinter.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SetupPrinter : Page
    {

        private readonly TORMENIX.Database.DBControl.DefaultSettingDB defaultSettingDB = new TORMENIX.Database.DBControl.DefaultSettingDB();
        private SettingPrinterDB settingPrinterDB { get; set; } = new SettingPrinterDB(false);
        private readonly MELBELIO.Scripts.Common.CommonFunc commonFunc = new MELBELIO.Scripts.Common.CommonFunc();

        public SetupPrinter()
        {
            InitializeComponent();



            Manager.Ins.cslog.EventsLog(this.MainForm, this.GetType().Name);




        }

        /// <summary>
        /// The columns are added and the data bound in the Loaded handler, not in the constructor.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
           
            SettingPrinterGrid.AddColumn("인덱스", "_id", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            SettingPrinterGrid.AddColumn("순서", "printer_number", new DataGridLength(2, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SettingPrinterGrid.AddColumn("타입", "printer_type", new DataGridLength(2, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SettingPrinterGrid.AddColumn("프린터명", "printer_name", new DataGridLength(5, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SettingPrinterGrid.AddColumn("프린터장비", "printer_device", new DataGridLength(5, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SettingPrinterGrid.AddColumn("라벨명", "printer_label_name", new DataGridLength(5, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SettingPrinterGrid.AddColumn("라벨인덱스", "printer_label", new DataGridLength(5, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);

            DataTable update = settingPrinterDB.GetItems();
            SettingPrinterGrid.ItemSource = update.DefaultView;
        }
        private void DeletePrinterButton_Click(object sender, RoutedEventArgs e)
        {
          

            // An empty INDEX means no row has been selected since the page loaded or since the
            // last save or delete cleared the cache.
            if (INDEX == "")
            {
                ZENMETROMessageBox.Info("데이터 오류", "삭제할 데이터를 선택해주세요");
            }
            else
            {
                // Deletion and reload go through a newly created SettingPrinterDB rather than the
                // settingPrinterDB field.
                SettingPrinterDB db = new SettingPrinterDB(false);
                db.DeleteItem(INDEX);
                DataTable update = db.GetItems();
                SettingPrinterGrid.ItemSource = update.DefaultView;

                // Clearing the cache makes the next Save count as a new registration and makes
                // Delete require a new selection.
                INDEX = "";
                PRINTER_NAME = "";
                PRINTER_DEVICE = "";
                PRINTER_LABEL = "";
                PRINTER_NUMBER = "";
                PRINTER_TYPE = "";
            }
            
        }

        /// <summary>
        /// These row values are null until the first row is selected. Without a selection the modal
        /// gets INDEX "" and nulls for these fields.
        /// </summary>
        private string PRINTER_NAME;
        private string PRINTER_DEVICE;
        private string PRINTER_LABEL;
        private string PRINTER_NUMBER;
        private string PRINTER_TYPE;


        private void Save_PrinterDefault(object sender, RoutedEventArgs e)
        {
            try
            {
                // The limit is checked only for a new entry. With 3 rows in the table it stops at
                // 3, with 2 rows the modal opens, and editing a selected row skips the check.
                if (string.IsNullOrEmpty(INDEX))
                {
                    DataTable update = settingPrinterDB.GetItems();
                    if (update.Rows.Count == 3)
                    {
                        ZENMETROMessageBox.Error("등록실패", "프린터는 최대 3개까지 등록가능합니다.");
                        return;
                    }
                }
             
                PrintSettingModal print = new PrintSettingModal(INDEX, PRINTER_NUMBER, PRINTER_NAME, PRINTER_DEVICE, PRINTER_LABEL, PRINTER_TYPE) { Owner = MainWindow.Instance };
                // The handler is attached before ShowDialog, which blocks until the window closes.
                // It runs on every close, whether or not anything was saved.
                print.Closed +=  
                     (object s, EventArgs args) =>
                    {
                        DataTable update = settingPrinterDB.GetItems();
                        SettingPrinterGrid.ItemSource = update.DefaultView;

                        INDEX = "";
                        PRINTER_NAME = "";
                        PRINTER_DEVICE = "";
                        PRINTER_LABEL = "";
                        PRINTER_NUMBER = "";
                        PRINTER_TYPE = "";

                    };
                print.ShowDialog();
            }
            catch (Exception ex)
            {
                ZENMETROMessageBox.Error("저장실패", "문제가 발생했습니다. "+ex.Message);

            }
        }

        

        /// <summary>
        /// INDEX starts as "" so that both Save and Delete see "no selection" before any row is
        /// clicked.
        /// </summary>
        private string INDEX = "";

        /// <summary>
        /// Row values are taken from the DataRowView behind the clicked DataGridRow, using the
        /// grid's column names.
        /// </summary>
        private void SettingPrinterGrid_OnRowSelect(object sender, RoutedEventArgs e)
        {
            var row = sender as DataGridRow;

            var data = row.Item as DataRowView;

            INDEX = data["_id"].ToString();
            PRINTER_NAME = data["printer_name"].ToString();
            PRINTER_DEVICE = data["printer_device"].ToString();
            PRINTER_LABEL = data["printer_label"].ToString();
            PRINTER_NUMBER = data["printer_number"].ToString();
            PRINTER_TYPE = data["printer_type"].ToString();
        }
    }
}
