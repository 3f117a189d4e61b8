/*
 * Backs a settings page. The constructor fills each section's controls from stored defaults, and
 * each Save_ handler copies control values back: plain defaults go to DefaultSettingDB properties,
 * and two toggles go through the setup-string API keyed by their Tag. The pack and printer grids
 * load rows from SettingPackDB and SettingPrinterDB, are edited through modal dialogs, and are
 * reloaded after every change. Stored toggle strings are turned back into toggle states by
 * GetStateByToggleText or GetStateByToggleValue, and anything unmatched becomes the third state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using TORMENIX.Database.DBControl;
using MELBELIO.Library.DataValidation;
using MELBELIO.RESTAPI;
using MELBELIO.Scripts.Common;
using cyvania.Controls;
using cyvania.Project.DBControl;
using cyvania.Project.Windows;

namespace cyvania.Project.Pages.SettingPages {
    public partial class DefaultPage : Page {
        /// <summary>
        /// The page creates these helper instances once, and every load, save and grid handler
        /// below reuses them.
        /// </summary>
        private readonly DefaultSettingDB defaultSettingDB = new DefaultSettingDB();
        private readonly SettingPrinterDB settingPrinterDB = new SettingPrinterDB(false);
        private readonly SettingPackDB settingPackDB = new SettingPackDB(false);
        private readonly CommonFunc commonFunc = new CommonFunc();

        public DefaultPage() {
            InitializeComponent();
            System.Manager.Ins.cslog.EventsLog(MainForm, GetType().Name);

            // Input validators are registered first, and then each section is filled from stored
            // values. The two grid setups add their columns before loading any rows.
            RegisterInputValid();
            SetupColumnPackGrid();
            SetMeatDefaultItem();
            SetProductDefault();
            SetKeypadDefault();
            SetupPrintGrid();
            SetupPackGrid();
            GetAddrs();
        }

        /// <summary>
        /// 텍스트박스 입력 검증을 설정합니다.
        /// </summary>
        private void RegisterInputValid() {
            // Counts and day fields accept only integers, while minimum weight and time tick also
            // accept decimals.
            ValueValidator.RegisterValidOnlyInteger(ProductEATextBox);
            ValueValidator.RegisterValidOnlyInteger(DuplicationEATextBox);
            ValueValidator.RegisterValidOnlyInteger(ExpiryDayTextBox);
            ValueValidator.RegisterValidOnlyNumber(MinWightTextBox);
            ValueValidator.RegisterValidOnlyNumber(TimeTicTextBox);
        }

        /// <summary>
        /// 정육 상품 기본 설정을 저장합니다.
        /// </summary>
        private void Save_MeatDefaultItem(object sender, RoutedEventArgs e) {
            try {
                // Toggle values are stored as strings. SetMeatDefaultItem later compares those
                // strings with each toggle's texts to restore its state.
                defaultSettingDB.WeightUnit = WeightUnitToggle.GetValue().ToString();
                defaultSettingDB.PriceUnit = PriceUnitToggle.GetValue().ToString();
                defaultSettingDB.DiscountUnit = DiscountUnitToggle.GetValue().ToString();
                // Spaces are stripped before storing, so "1 .5" is saved as "1.5".
                defaultSettingDB.MinWight = MinWightTextBox.Text.Replace(" ", "");
                // The box value is multiplied by 1000 before it is stored. For example, 1.5 is
                // saved as "1500", and SetMeatDefaultItem divides by 1000 to show 1.5 again.
                defaultSettingDB.TimeTic = (commonFunc.DoubleParse(TimeTicTextBox.Text) * 1000).ToString();
                ZENMETROMessageBox.Success("저장성공", "성공적으로 저장되었습니다");
            }
            catch {
                ZENMETROMessageBox.Error("저장실패", "문제가 발생했습니다.");
            }
        }

        /// <summary>
        /// 정육 상품 기본 설정을 설정합니다.
        /// </summary>
        private void SetMeatDefaultItem() {
            // A stored string matching neither the first nor the second toggle text puts the
            // toggle in its third state.
            WeightUnitToggle.ToggleState = GetStateByToggleText(defaultSettingDB.WeightUnit, WeightUnitToggle);
            PriceUnitToggle.ToggleState = GetStateByToggleText(defaultSettingDB.PriceUnit, PriceUnitToggle);
            DiscountUnitToggle.ToggleState = GetStateByToggleText(defaultSettingDB.DiscountUnit, DiscountUnitToggle);
            MinWightTextBox.Text = defaultSettingDB.MinWight;
            // This reverses the scaling in Save_MeatDefaultItem, so a stored "1500" is shown as
            // 1.5.
            TimeTicTextBox.Text = (commonFunc.DoubleParse(defaultSettingDB.TimeTic) / 1000).ToString();
        }

        /// <summary>
        /// 상품 기본 설정을 설정합니다.
        /// </summary>
        private void SetProductDefault() {
            ProductEATextBox.Text = defaultSettingDB.ProductEA;
            DuplicationEATextBox.Text = defaultSettingDB.DuplicationEA;
            ExpiryDayTextBox.Text = defaultSettingDB.ExpiryDay;
            ExpiryDayTextBox_Frozen.Text = defaultSettingDB.ExpiryDay_Frozen;
            ExpiryDateToggle.ToggleState = GetStateByToggleText(defaultSettingDB.ExpiryDate, ExpiryDateToggle);
            // These two settings come from the setup-string API rather than DefaultSettingDB. Each
            // control's Tag is the key, and the reply is matched against the toggle values, not
            // the texts.
            OverWeightProduce.ToggleState =
                GetStateByToggleValue(GetSetupStringAPI.Request(OverWeightProduce.Tag.ToString()), OverWeightProduce);
            UseAutoRunout.ToggleState =
                GetStateByToggleValue(GetSetupStringAPI.Request(UseAutoRunout.Tag.ToString()), UseAutoRunout);
        }

        /// <summary>
        /// 상품 기본 설정을 저장합니다.
        /// </summary>
        private void Save_ProductDefault(object sender, RoutedEventArgs e) {
            try {
                // PackGrid's source is the DataView built in SetupColumnPackGrid, so the cast
                // yields that table, including any rows edited in the grid.
                var dataTable = ((DataView) PackGrid.ItemsSource).Table;
                var packList = "";
                foreach (DataRow row in dataTable.Rows) {
                    var value = row["hmwcValue"];
                    // Empty cells hold DBNull and are left out. Every kept value gets a trailing
                    // '|', so values 1.5 and 2 produce "1.5|2|".
                    if (value != DBNull.Value) {
                        packList += value + "|";
                    }
                }

                // Spaces are stripped from each text field before it is assigned.
                defaultSettingDB.ProductEA = ProductEATextBox.Text.Replace(" ", "");
                defaultSettingDB.DuplicationEA = DuplicationEATextBox.Text.Replace(" ", "");
                defaultSettingDB.ExpiryDay = ExpiryDayTextBox.Text.Replace(" ", "");
                defaultSettingDB.ExpiryDay_Frozen = ExpiryDayTextBox_Frozen.Text.Replace(" ", "");
                defaultSettingDB.ExpiryDate = ExpiryDateToggle.GetValue().ToString();
                defaultSettingDB.PackList = packList;

                // The keys and values lists are matched by position, so both must list the
                // controls in the same order.
                var keys = new List<string> {OverWeightProduce.Tag.ToString(), UseAutoRunout.Tag.ToString()};
                var values = new List<string> {OverWeightProduce.GetValue().ToString(), UseAutoRunout.GetValue().ToString()};
                // If this request throws, the DefaultSettingDB properties above have already been
                // assigned, and only the error message is shown.
                SetSetupStringAPI.Request(values, keys);

                ZENMETROMessageBox.Success("저장성공", "성공적으로 저장되었습니다");
            }
            catch {
                ZENMETROMessageBox.Error("저장실패", "문제가 발생했습니다.");
            }
        }

        /// <summary>
        /// 포장 설정 Grid 컬럼을 설정합니다.
        /// </summary>
        private void SetupColumnPackGrid() {
            // Splitting "1.5|2|" gives "1.5", "2" and a trailing empty string. TryParse rejects
            // the empty string and any other non-number, so those tokens add no row.
            var strings = defaultSettingDB.PackList.Split('|');
            var dataTable = new DataTable();
            // Typing the column as double makes every value read back in Save_ProductDefault
            // either a number or DBNull.
            dataTable.Columns.Add("hmwcValue", typeof(double));
            foreach (var s in strings) {
                if (double.TryParse(s, out var parseNumber)) {
                    dataTable.Rows.Add(parseNumber);
                }
            }

            PackGrid.ItemsSource = dataTable.DefaultView;
        }

        /// <summary>
        /// 키패드 기본 설정을 설정합니다.
        /// </summary>
        private void SetKeypadDefault() {
            SaleWeightModeToggle.ToggleState = GetStateByToggleText(defaultSettingDB.SaleWeightMode, SaleWeightModeToggle);
            FrozenToggle.ToggleState = GetStateByToggleText(defaultSettingDB.Frozen, FrozenToggle);
            PrintToggle.ToggleState = GetStateByToggleText(defaultSettingDB.Print, PrintToggle);
            WightToggle.ToggleState = GetStateByToggleText(defaultSettingDB.Wight, WightToggle);
        }

        /// <summary>
        /// 키패드 기본 설정을 저장합니다.
        /// </summary>
        private void Save_KeypadDefault(object sender, RoutedEventArgs e) {
            try {
                defaultSettingDB.SaleWeightMode = SaleWeightModeToggle.GetValue().ToString();
                defaultSettingDB.Frozen = FrozenToggle.GetValue().ToString();
                defaultSettingDB.Print = PrintToggle.GetValue().ToString();
                defaultSettingDB.Wight = WightToggle.GetValue().ToString();
                ZENMETROMessageBox.Success("저장성공", "성공적으로 저장되었습니다");
            }
            catch {
                ZENMETROMessageBox.Error("저장실패", "문제가 발생했습니다.");
            }
        }

        /// <summary>
        /// 기본설정의 박스 그리드를 설정합니다.
        /// </summary>
        private void SetupPackGrid() {
            // The _id column has zero width, so it is not visible, but its value can still be read
            // from a selected row for edits and deletes.
            SettingPackGrid.AddColumn("인덱스", "_id", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            SettingPackGrid.AddColumn("박스중량", "pack_weight", new DataGridLength(7, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SettingPackGrid.AddColumn("순서", "pack_order", new DataGridLength(3, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            UpdatePackGrid();
        }

        /// <summary>
        /// 기본설정의 박스 그리드 데이터를 가져옵니다.
        /// </summary>
        private void UpdatePackGrid() {
            var items = settingPackDB.GetItems();
            SettingPackGrid.ItemSource = items.DefaultView;
        }

        /// <summary>
        /// 박스 정보를 저장합니다.
        /// </summary>
        private void Save_PackDefault(object sender, RoutedEventArgs e) {
            try {
                // Only the first selected row is used. With no selection, empty strings are passed
                // to the modal.
                var selectedItems = SettingPackGrid.dataGrid.SelectedItems;
                var selectedIdx = "";
                var selectedOrder = "";
                var selectedWeight = "";
                if (selectedItems.Count > 0) {
                    var dataRowView = (DataRowView) selectedItems[0];
                    selectedIdx = dataRowView["_id"].ToString();
                    selectedOrder = dataRowView["pack_order"].ToString();
                    selectedWeight = dataRowView["pack_weight"].ToString();
                }

                var packSettingModal = new PackSettingModal(selectedIdx, selectedOrder, selectedWeight) {Owner = MainWindow.Instance};
                packSettingModal.ShowDialog();

                // The grid is reloaded and success is shown only when the modal reports IsUpdate.
                // Otherwise nothing changes on the page.
                if (packSettingModal.IsUpdate) {
                    UpdatePackGrid();
                    ZENMETROMessageBox.Success("저장성공", "성공적으로 저장되었습니다.");
                }
            }
            catch (Exception exception) {
                // Unlike the other save handlers, this one adds the exception message to the error
                // text.
                ZENMETROMessageBox.Error("저장실패", "문제가 발생했습니다. " + exception.Message);
            }
        }

        /// <summary>
        /// 선택된 박스 정보를 삭제합니다.
        /// </summary>
        private void DeletePackButton_Click(object sender, RoutedEventArgs e) {
            var selectedItems = SettingPackGrid.dataGrid.SelectedItems;
            // Without a selection there is no _id to delete, so the user is told to select a row
            // and the method returns.
            if (selectedItems.Count <= 0) {
                ZENMETROMessageBox.Info("데이터 오류", "삭제할 데이터를 선택해주세요");
                return;
            }

            var dataRowView = (DataRowView) selectedItems[0];
            var idx = dataRowView["_id"].ToString();
            // The row is deleted by its hidden _id, and the grid is then reloaded so it matches
            // the table.
            settingPackDB.DeleteItem(idx);
            UpdatePackGrid();
        }

        /// <summary>
        /// 클릭된 박스 정보를 초기화합니다.
        /// </summary>
        private void ClearPackSelect_Click(object sender, RoutedEventArgs e) {
            // Reloading binds a freshly loaded table, which drops the current selection. The next
            // Save_PackDefault then opens the modal with empty values.
            UpdatePackGrid();
        }

        /// <summary>
        /// 프린터 설정 Grid를 초기화합니다.
        /// </summary>
        private void SetupPrintGrid() {
            SettingPrinterGrid.AddColumn("인덱스", "_id", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            // The printer_label column has zero width. Only its label name is shown, but the value
            // stays available to the selected row.
            SettingPrinterGrid.AddColumn("순서", "printer_number", new DataGridLength(2, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SettingPrinterGrid.AddColumn("타입", "printer_type", new DataGridLength(2, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SettingPrinterGrid.AddColumn("프린터명", "printer_name", new DataGridLength(5, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SettingPrinterGrid.AddColumn("프린터장비", "printer_device", new DataGridLength(5, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SettingPrinterGrid.AddColumn("라벨명", "printer_label_name", new DataGridLength(5, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SettingPrinterGrid.AddColumn("라벨인덱스", "printer_label", new DataGridLength(5, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);

            UpdatePrintGrid();
        }

        /// <summary>
        /// 프린터 Grid 아이템을 갱신합니다
        /// </summary>
        private void UpdatePrintGrid() {
            var items = settingPrinterDB.GetItems();
            SettingPrinterGrid.ItemSource = items.DefaultView;
        }

        /// <summary>
        /// 프린터 Grid 선택 취소
        /// </summary>
        private void ClearPrinterSelect_Click(object sender, RoutedEventArgs e) {
            UpdatePrintGrid();
        }

        /// <summary>
        /// 클릭된 프린터 정보를 저장합니다.
        /// </summary>
        private void Save_PrinterDefault(object sender, RoutedEventArgs e) {
            try {
                var selectedItems = SettingPrinterGrid.dataGrid.SelectedItems;
                var selectedIdx = "";
                var selectedNumber = "";
                var selectedType = "";
                var selectedName = "";
                var selectedDevice = "";
                var selectedLabel = "";
                var selectedLabelName = "";
                // Only the first selected row is read. With no selection, every field stays an
                // empty string.
                if (selectedItems.Count > 0) {
                    var dataRowView = (DataRowView) selectedItems[0];
                    selectedIdx = dataRowView["_id"].ToString();
                    selectedNumber = dataRowView["printer_number"].ToString();
                    selectedType = dataRowView["printer_type"].ToString();
                    selectedName = dataRowView["printer_name"].ToString();
                    selectedDevice = dataRowView["printer_device"].ToString();
                    selectedLabelName = dataRowView["printer_label_name"].ToString();
                    selectedLabel = dataRowView["printer_label"].ToString();
                }

                // The grid is reloaded after the dialog closes, whatever happened in it.
                var printSettingModal = new PrintSettingModal(selectedIdx, selectedNumber, selectedName, selectedDevice, selectedLabel, selectedType) {Owner = MainWindow.Instance};
                printSettingModal.ShowDialog();

                UpdatePrintGrid();
            }
            catch (Exception exception) {
                ZENMETROMessageBox.Error("저장실패", "문제가 발생했습니다. " + exception.Message);
            }
        }

        /// <summary>
        /// 선택된 프린터 정보를 삭제 합니다.
        /// </summary>
        private void DeletePrinterButton_Click(object sender, RoutedEventArgs e) {
            // Like DeletePackButton_Click, this requires a selected row and deletes by the hidden
            // _id before reloading.
            var selectedItems = SettingPrinterGrid.dataGrid.SelectedItems;
            if (selectedItems.Count <= 0) {
                ZENMETROMessageBox.Info("데이터 오류", "삭제할 데이터를 선택해주세요");
                return;
            }

            var dataRowView = (DataRowView) selectedItems[0];
            var idx = dataRowView["_id"].ToString();
            settingPrinterDB.DeleteItem(idx);
            UpdatePrintGrid();
        }

        /// <summary>
        /// Compares a stored string with the toggle's first and second texts. Any other value,
        /// including null or an empty string, maps to Third.
        /// </summary>
        private ZENMETROToggleButton.EState GetStateByToggleText(string comparisonTarget, ZENMETROToggleButton toggleButton) {
            if (comparisonTarget == toggleButton.FirstToggleText) return ZENMETROToggleButton.EState.First;
            return comparisonTarget == toggleButton.SecondToggleText ? ZENMETROToggleButton.EState.Second : ZENMETROToggleButton.EState.Third;
        }

        /// <summary>
        /// Compares against the string form of the toggle's first and second values, which suits
        /// values read back through the setup-string API. Anything else maps to Third.
        /// </summary>
        private ZENMETROToggleButton.EState GetStateByToggleValue(string comparisonTarget, ZENMETROToggleButton toggleButton) {
            if (comparisonTarget == toggleButton.FirstToggleValue.ToString()) return ZENMETROToggleButton.EState.First;
            return comparisonTarget == toggleButton.SecondToggleValue.ToString() ? ZENMETROToggleButton.EState.Second : ZENMETROToggleButton.EState.Third;
        }

        /// <summary>
        /// 해당 기기의 MAC 주소와 IP 주소를 텍스트박스에 출력합니다.
        /// </summary>
        private void GetAddrs() {
            // The MAC and IP boxes are filled once, when the page is constructed.
            MACTextBox.Text = commonFunc.GetMacAddr();
            IPTextBox.Text = commonFunc.GetIP();
        }

        /// <summary>
        /// 상품 설정 - 유통기한  토글 값에 따른 유동기한 입력 활성화 여부 설정
        /// </summary>
        private void ExpiryDateToggle_OnChangeState(object sender, EventArgs e) {
            var value = ExpiryDateToggle.GetValue().ToString();

            // Only the value "수동" makes both expiry-day boxes editable. Any other toggle value
            // makes them read-only.
            if (value != "수동") {
                ExpiryDayTextBox.IsReadOnly = true;
                ExpiryDayTextBox_Frozen.IsReadOnly = true;
            }
            else {
                ExpiryDayTextBox.IsReadOnly = false;
                ExpiryDayTextBox_Frozen.IsReadOnly = false;
            }
        }
    }
}
