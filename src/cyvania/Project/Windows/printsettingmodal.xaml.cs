/*
 * Edits one printer assignment: a number, a name, an installed device, a label and a type. The
 * constructor fills all four combo boxes first and only then selects the values passed in. The
 * save handler reads each control, refuses to save if any value is empty, and then inserts or
 * updates through SettingPrinterDB, depending on whether a device index was given.
 */
using MELBELIO.RESTAPI;
using cyvania.Controls;
using cyvania.Project.DBControl;
using System;
using System.Data;
using System.Drawing.Printing;
using System.Windows;

namespace cyvania.Project.Windows
{
    /// <summary>
    /// PrintSettingModal.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PrintSettingModal : Window
    {

        /// <summary>
        /// Taken from deviceIdx; an empty value sends the save to InsertItem, and any other value
        /// sends it to UpdateItem.
        /// </summary>
        private readonly string Idx = "";

        public PrintSettingModal(string deviceIdx, string deviceNumber, string printerName, string printerDevice, string printerLabel, string printerType)
        {
            InitializeComponent();
            Manager.Ins.cslog.EventsLog(MainForm, this.GetType().Name);

            // The lists must already hold their items before the SelectValue calls below can match
            // the passed-in values.
            GetPrinterList();
            GetLabelList();
            GetNumberList();
            GetPrinterTypeList();

            Idx = deviceIdx;

            PrinterNumberCombo.SelectValue(deviceNumber);
            PrinterTextBox.Text = printerName;
            PrinterDeviceCombo.SelectValue(printerDevice);
            LabelCombo.SelectValue(printerLabel);
            PrinterTypeCombo.SelectValue(printerType);
        }

        private void ColseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void GetNumberList()
        {
            PrinterNumberCombo.AddComboBoxItem("1번", "1번");
            PrinterNumberCombo.AddComboBoxItem("2번", "2번");
            PrinterNumberCombo.AddComboBoxItem("3번", "3번");
        }

        private void GetLabelList()
        {
            // The placeholder uses non-empty text and data, so choosing it still passes the
            // empty-value check at save time.
            LabelCombo.AddComboBoxItem("선택없음", "선택없음");
            var LabelData = GetLabelListAPI.Request("", "0", "", "");
            foreach (DataRow row in LabelData.Rows)
            {
                // Each row shows its hmllTitle and stores its hmllIdx as item data; at save time
                // both are read back, as the label id and the label name.
                LabelCombo.AddComboBoxItem(row["hmllTitle"].ToString(), row["hmllIdx"].ToString());
            }
        }

        private void GetPrinterTypeList()
        {
            PrinterTypeCombo.AddComboBoxItem("생산라벨", "생산라벨");
            PrinterTypeCombo.AddComboBoxItem("박스라벨", "박스라벨");
        }

        private void GetPrinterList()
        {
            PrinterDeviceCombo.AddComboBoxItem("선택없음", "선택없음");
            // Lists the printer names installed on this machine, using each name as both the
            // display text and the stored data.
            foreach (String printerName in PrinterSettings.InstalledPrinters)
            {
                PrinterDeviceCombo.AddComboBoxItem(printerName, printerName);
            }
        }

        private void SaveLineNameButton_Click(object sender, RoutedEventArgs e)
        {
            SettingPrinterDB settingPrinterDB = new SettingPrinterDB(false);
            string printerName = PrinterTextBox.Text;
            // Device and label are read from item data, while number and type are read from
            // display text; for the number and type items these two are the same strings.
            string printerDevice = PrinterDeviceCombo.GetSelectedItemData()?.ToString() ?? "";
            string printerLabel = LabelCombo.GetSelectedItemData()?.ToString() ?? "";
            string printerLabelName = LabelCombo.GetSelectedItemText() ?? "";
            string printerNumber = PrinterNumberCombo.GetSelectedItemText() ?? "";
            string printerType = PrinterTypeCombo.GetSelectedItemText() ?? "";

            // All six values are required; the label needs both its data (the index) and its text
            // (the title).
            if (String.IsNullOrEmpty(printerName) || String.IsNullOrEmpty(printerDevice) || String.IsNullOrEmpty(printerLabel) || String.IsNullOrEmpty(printerLabelName) || String.IsNullOrEmpty(printerNumber) || String.IsNullOrEmpty(printerType))
            {
                ZENMETROMessageBox.Error("저장 실패", "데이터를 입력해주세요.");
                return;
            }

            if (string.IsNullOrEmpty(Idx))
            {
                settingPrinterDB.InsertItem(printerNumber, printerName, printerDevice, printerLabel, printerLabelName, printerType);
            }
            else
            {
                // This call takes printerNumber before the index, unlike the argument order of
                // InsertItem.
                settingPrinterDB.UpdateItem(printerNumber, Idx, printerName, printerDevice, printerLabel, printerLabelName, printerType);
            }
            Close();
        }
    }
}
