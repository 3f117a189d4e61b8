using MELBELIO.Library.DataValidation;
using MELBELIO.RESTAPI;
using cyvania.Controls;
using cyvania.Project.Windows;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace cyvania.Project.Pages.SettingPages
{
    /// <summary>
    /// SettingLabelPage.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SettingLabelPage : Page
    {
        /// <summary>
        /// hmllIdx of the label whose fields FieldGrid shows; empty while no label is selected.
        /// </summary>
        string labelIdx = "";

        /// <summary>
        /// Labels are the rows under parent "0"; a label's fields are the rows under its hmllIdx.
        /// SettingPage rebuilds this page on every tab selection, so it loads its own data.
        /// </summary>
        public SettingLabelPage()
        {
            InitializeComponent();
            Manager.Ins.cslog.EventsLog(MainForm, GetType().Name);

            foreach (TextBox box in new[] { XposTextBox, YposTextBox, FontSizeTextBox, BarWidthTextBox, BarHeightTextBox })
                ValueValidator.RegisterValidOnlyInteger(box);

            SetupGrid();
            UpdateLabelGrid();
        }

        private void SetupGrid()
        {
            LabelGrid.AddColumn("인덱스", "hmllIdx", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            LabelGrid.AddColumn("라벨명", "hmllTitle", new DataGridLength(1, DataGridLengthUnitType.Star), true, HorizontalAlignment.Left);

            FieldGrid.AddColumn("인덱스", "hmllIdx", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            FieldGrid.AddColumn("유형", "hmllFiledType", new DataGridLength(3, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            FieldGrid.AddColumn("항목값", "hmllValueNM", new DataGridLength(4, DataGridLengthUnitType.Star), true, HorizontalAlignment.Left);
            FieldGrid.AddColumn("샘플값", "hmllSample", new DataGridLength(4, DataGridLengthUnitType.Star), true, HorizontalAlignment.Left);
            FieldGrid.AddColumn("X", "hmllXpos", new DataGridLength(1, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            FieldGrid.AddColumn("Y", "hmllYpos", new DataGridLength(1, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            FieldGrid.AddColumn("글자크기", "hmllFontSize", new DataGridLength(2, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            FieldGrid.AddColumn("바코드 너비", "hmllBarWidth", new DataGridLength(2, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            FieldGrid.AddColumn("바코드 높이", "hmllBarHeight", new DataGridLength(2, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
        }

        /// <summary>
        /// Reloading the labels drops the selection, so the field list is cleared with it.
        /// </summary>
        private void UpdateLabelGrid()
        {
            LabelGrid.ItemSource = GetLabelListAPI.Request("", "0", "", "")?.DefaultView;
            labelIdx = "";
            FieldGrid.ItemSource = null;
        }

        private void UpdateFieldGrid()
        {
            FieldGrid.ItemSource = GetLabelListAPI.Request("", labelIdx, "", "")?.DefaultView;
        }

        /// <summary>
        /// The first selected row of a grid, or null.
        /// </summary>
        static DataRowView Selected(ZENMETRODataGrid grid)
        {
            return grid.dataGrid.SelectedItems.Count > 0 ? grid.dataGrid.SelectedItems[0] as DataRowView : null;
        }

        /// <summary>
        /// A column the list does not carry reads as empty, so it is sent back empty.
        /// </summary>
        static string Cell(DataRowView row, string column)
        {
            return row.Row.Table.Columns.Contains(column) ? row[column].ToString() : "";
        }

        private void LabelGrid_OnRowSelect(object sender, RoutedEventArgs e)
        {
            DataRowView label = Selected(LabelGrid);
            if (label == null) return;

            labelIdx = label["hmllIdx"].ToString();
            UpdateFieldGrid();
        }

        private void FieldGrid_OnRowSelect(object sender, RoutedEventArgs e)
        {
            DataRowView field = Selected(FieldGrid);
            if (field == null) return;

            XposTextBox.Text = Cell(field, "hmllXpos");
            YposTextBox.Text = Cell(field, "hmllYpos");
            FontSizeTextBox.Text = Cell(field, "hmllFontSize");
            BarWidthTextBox.Text = Cell(field, "hmllBarWidth");
            BarHeightTextBox.Text = Cell(field, "hmllBarHeight");
        }

        /// <summary>
        /// LabelSettingModal saves and closes without a result, so the list is reloaded after it
        /// closes, saved or not.
        /// </summary>
        private void ShowLabelModal(string hmllIdx, string title, string type)
        {
            // The modal only knows 라벨 and 영수증; any other type would leave its combo empty.
            new LabelSettingModal(hmllIdx, title, type == "영수증" ? type : "라벨") { Owner = MainWindow.Instance }.ShowDialog();
            UpdateLabelGrid();
        }

        private void AddLabelButton_Click(object sender, RoutedEventArgs e)
        {
            ShowLabelModal("", "", "라벨");
        }

        private void EditLabelButton_Click(object sender, RoutedEventArgs e)
        {
            DataRowView label = Selected(LabelGrid);
            if (label == null)
            {
                ZENMETROMessageBox.Info("데이터 오류", "수정할 라벨을 선택해주세요");
                return;
            }
            ShowLabelModal(label["hmllIdx"].ToString(), label["hmllTitle"].ToString(), Cell(label, "hmllType"));
        }

        private void DeleteLabelButton_Click(object sender, RoutedEventArgs e)
        {
            DataRowView label = Selected(LabelGrid);
            if (label == null)
            {
                ZENMETROMessageBox.Info("데이터 오류", "삭제할 라벨을 선택해주세요");
                return;
            }
            if (!ZENMETROMessageBox.Confirm("라벨 삭제", label["hmllTitle"] + " 라벨과 그 항목을 삭제하시겠습니까?")) return;

            if (DeleteLabelInfo.Request(label["hmllIdx"].ToString()) == null)
                ZENMETROMessageBox.Error("삭제실패", "잠시 후 다시 시도해주세요.");
            UpdateLabelGrid();
        }

        /// <summary>
        /// The picked template becomes a field of the selected label at position 0,0: its title,
        /// sample and field type as they are, its type number (1 to 4) as hmllValue and its field
        /// name as hmllVal, from which the server keeps hmllValueNM, and its separator as hmllSplit.
        /// </summary>
        private void AddFieldButton_Click(object sender, RoutedEventArgs e)
        {
            if (labelIdx == "")
            {
                ZENMETROMessageBox.Info("데이터 오류", "항목을 추가할 라벨을 선택해주세요");
                return;
            }
            LabelSearch search = new LabelSearch() { Owner = MainWindow.Instance };
            search.ShowDialog();
            DataRow row = search.returnData;
            if (row == null) return;

            DataTable result = SetLabelInfo.Request(hmllIdx: "", hmllTitle: row["dblTitle"].ToString(), hmllSample: row["dblSample"].ToString(),
                hmllXpos: "0", hmllYpos: "0", hmllFiledType: row["dblFiledType"].ToString(), hmllVal: row["dblValueNM"].ToString(),
                hmllSplit: row["dblSplit"].ToString(), hmllCate: "N", hmllValue: row["dblValue"].ToString(), hmllParent: labelIdx);
            if (result == null)
                ZENMETROMessageBox.Error("저장실패", "잠시 후 다시 시도해주세요.");
            UpdateFieldGrid();
        }

        /// <summary>
        /// Saves the position and size boxes into the selected field; every other value of the row
        /// is sent back as it was listed.
        /// </summary>
        private void SaveFieldButton_Click(object sender, RoutedEventArgs e)
        {
            DataRowView f = Selected(FieldGrid);
            if (f == null)
            {
                ZENMETROMessageBox.Info("데이터 오류", "수정할 항목을 선택해주세요");
                return;
            }

            DataTable result = SetLabelInfo.Request(Cell(f, "hmllIdx"), Cell(f, "hmllTitle"), Cell(f, "hmllSample"),
                BarWidthTextBox.Text, BarHeightTextBox.Text, XposTextBox.Text, YposTextBox.Text, FontSizeTextBox.Text,
                Cell(f, "hmllFontWeight"), Cell(f, "hmllFiledType"), Cell(f, "hmllValueNM"), Cell(f, "hmllBarType"),
                Cell(f, "hmllBarTextUse"), Cell(f, "hmllQRsize"), Cell(f, "hmllImagePath"), Cell(f, "hmlColor"),
                Cell(f, "hmllSplit"), Cell(f, "hmllAngle"), Cell(f, "hmllFont"), Cell(f, "hmllSplit"), Cell(f, "hmllType"),
                "N", Cell(f, "hmllItemCode"), Cell(f, "hmllValue"), labelIdx);
            if (result == null)
                ZENMETROMessageBox.Error("저장실패", "잠시 후 다시 시도해주세요.");
            UpdateFieldGrid();
        }

        private void DeleteFieldButton_Click(object sender, RoutedEventArgs e)
        {
            DataRowView field = Selected(FieldGrid);
            if (field == null)
            {
                ZENMETROMessageBox.Info("데이터 오류", "삭제할 항목을 선택해주세요");
                return;
            }
            if (!ZENMETROMessageBox.Confirm("항목 삭제", "선택한 항목을 삭제하시겠습니까?")) return;

            if (DeleteLabelInfo.Request(field["hmllIdx"].ToString()) == null)
                ZENMETROMessageBox.Error("삭제실패", "잠시 후 다시 시도해주세요.");
            UpdateFieldGrid();
        }
    }
}
