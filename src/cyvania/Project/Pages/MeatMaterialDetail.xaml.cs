using MELBELIO.RESTAPI;
using cyvania.Controls;
using cyvania.Project.Windows;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace cyvania.Project.Pages
{
    /// <summary>
    /// 원재료 인데스 페이지
    /// </summary>
    public partial class MeatMaterialDetail : Page
    {
        /// <summary>
        /// Holds the row that was picked, so the caller can read it after the window closes.
        /// </summary>
        public DataRow returnData = null;

        public MeatMaterialDetail()
        {
            InitializeComponent();
            Manager.Ins.cslog.EventsLog(MainForm, this.GetType().Name);
            // Setup runs on Loaded instead of in the constructor. Each Loaded adds the date and
            // combo handlers and each Unloaded removes them, so a page that is loaded more than
            // once still calls each handler once per change.
            this.Loaded += Loadede_event;
            this.Unloaded += Unloaded_event;
        }

        private void Loadede_event(object sender, RoutedEventArgs e)
        {
            // The toggle is forced back to its first state on every load.
            SearchDateType.ToggleState = ZENMETROToggleButton.EState.First;
            SetupStorageStateCombo();
            SetupKindCombo();
            // Unlike the stock page, the combos are filled before the grid columns exist, and
            // columns are cleared first so a repeated load does not duplicate them.
            SetupGrid();
            //EventHandler
            InputFromDateInput.SelectedDateChanged += new SelectionChangedEventHandler(InputFromDateInput_SelectedDateChanged);
            InputToDateInput.SelectedDateChanged += new SelectionChangedEventHandler(InputToDateInput_SelectedDateChanged);
            StorageStateCombo.SelectionChanged += new SelectionChangedEventHandler(Combo_SelectionChanged);
            KindCombo.SelectionChanged += new SelectionChangedEventHandler(Combo_SelectionChanged);
        }

        private void Unloaded_event(object sender, RoutedEventArgs e)
        {
            InputFromDateInput.SelectedDateChanged -= InputFromDateInput_SelectedDateChanged;
            InputToDateInput.SelectedDateChanged -= InputToDateInput_SelectedDateChanged;
            StorageStateCombo.SelectionChanged -= Combo_SelectionChanged;
            KindCombo.SelectionChanged -= Combo_SelectionChanged;
        }

        /// <summary>
        /// 상세 리스트 그리드를 셋업 합니다.
        /// </summary>
        void SetupGrid()
        {
            InputDetailGrid.ClearColumn();
            // A zero star width hides the index column while keeping the value on each row.
            InputDetailGrid.AddColumn("인덱스", "imiIdx", new DataGridLength(0, DataGridLengthUnitType.Star), false, System.Windows.HorizontalAlignment.Center);
            // The primary_ names come from the flattening in ConvertToDictionary, where nested object fields get
            // that prefix.
            InputDetailGrid.AddColumn("품목명/부위", "primary_sgsGoodsNM", new DataGridLength(6, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
            InputDetailGrid.AddColumn("이력번호", "primary_sgsCattleNO", new DataGridLength(15, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
            InputDetailGrid.AddColumn("보관", "primary_sgsFrozenNM", new DataGridLength(6, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
            InputDetailGrid.AddColumn("상태", "primary_sgsStateNM", new DataGridLength(6, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
            InputDetailGrid.AddColumn("중량", "imiWeightK", new DataGridLength(6, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
            InputDetailGrid.AddColumn("잔여", "imiLestWeightK", new DataGridLength(6, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
            InputDetailGrid.AddColumn("투입일", "imiDT", new DataGridLength(8, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
            InputDetailGrid.AddColumn("소비기한", "primary_sgsLimitDT", new DataGridLength(8, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
            InputDetailGrid.AddColumn("원산지", "primary_sgsOriginNM", new DataGridLength(7, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
            InputDetailGrid.AddColumn("축종", "primary_sgsKindNM", new DataGridLength(5, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
            InputDetailGrid.AddColumn("등급", "primary_sgsGradeNM", new DataGridLength(5, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
            InputDetailGrid.AddColumn("성별", "primary_sgsGenderNM", new DataGridLength(5, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
        }

        /// <summary>
        /// 상태 콤보 박스의 목록을 셋업 합니다.
        /// </summary>
		void SetupStorageStateCombo()
        {
            // Here "all" carries the text "전체" as its value, unlike the empty value on the stock
            // page. The list is cleared first so a repeated load does not append it again.
            StorageStateCombo.ClearItems();

            StorageStateCombo.AddComboBoxItem("전체", "전체");

            DataTable result = GetCodeListAPI.Request("상품보관방법");

            if (result == null)
                return;

            foreach (DataRow aData in result.Rows)
            {
                StorageStateCombo.AddComboBoxItem(aData["adcKey"].ToString(), aData["adcVal"].ToString());
            }

            StorageStateCombo.SelectIndex(0);
        }

        /// <summary>
        /// 축종 콤보 박스의 목록을 셋업 합니다.
        /// </summary>
        void SetupKindCombo()
        {
            KindCombo.ClearItems();

            KindCombo.AddComboBoxItem("전체", "전체");

            DataTable result = GetCodeListAPI.Request("축종");

            if (result == null)
                return;

            foreach (DataRow aData in result.Rows)
            {
                KindCombo.AddComboBoxItem(aData["adcKey"].ToString(), aData["adcVal"].ToString());
            }

            KindCombo.SelectIndex(0);
        }

        /// <summary>
        /// 입력된 검색 조건에 맞는 투입 상세 내역을 조회 합니다.
        /// </summary>
        void UpdateInputDetailGrid()
        {
            Dispatcher.Invoke(() => { PageLoadingModal.Visibility = Visibility.Visible; }); //로딩이미지 보이기

            string fromDateInput = InputFromDateInput.GetDateBy_yyyy_MM_dd();// 날짜

            string toDateInput = InputToDateInput.GetDateBy_yyyy_MM_dd();// 날짜

            string dateType = SearchDateType.GetValue().ToString();// 날짜 타입
            if (dateType == "날짜미적용")
            {
                fromDateInput = "";
                toDateInput = "";
            }

            string partName = PartNameTextBox.Text;
            // The first entry of each combo is "전체", which narrows nothing.
            string storage = StorageStateCombo.GetSelectedIndex() > 0 ? StorageStateCombo.GetSelectedItemText() : null; // 보관방법
            string kind = KindCombo.GetSelectedIndex() > 0 ? KindCombo.GetSelectedItemText() : null;                    // 축종

            // The input list takes no storage or species argument, so the server narrows by the
            // dates and part-name text, and the rows are narrowed below by the names the combos show.
            var inputList = GetMaterialInputListAPI.Request(fromDateInput, toDateInput, "", partName);
            // A null or empty response becomes an empty table, and the grid and count are cleared.
            DataTable result = ParsingGridData(inputList) ?? new DataTable();

            string Field(DataRow row, string column) => result.Columns.Contains(column) ? row[column].ToString() : "";
            foreach (DataRow row in result.Select())
            {
                if ((storage != null && Field(row, "primary_sgsFrozenNM") != storage) || (kind != null && Field(row, "primary_sgsKindNM") != kind))
                    result.Rows.Remove(row);
            }

            InputDetailGrid.ItemSource = result?.DefaultView;

            TotalEALabel.Content = result?.Rows.Count.ToString("N0");

            // Nothing wraps the request, so an exception leaves the loading overlay visible.
            Dispatcher.Invoke(() => { PageLoadingModal.Visibility = Visibility.Hidden; }); //로딩이미지 숨기기
        }

        /// <summary>
        /// 파싱!
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <param name="prefix"></param>
        static internal void ConvertToDictionary(object source, Dictionary<string, string> target, string prefix = "")
        {
            // A null value still records its key, with an empty string. A null nested object
            // records only its own key, not the primary_ fields its siblings have.
            if (source == null)
            {
                target[prefix] = "";
                return;
            }

            if (source is JObject jObject)
            {
                foreach (var property in jObject.Properties())
                {
                    // 접두사가 비어있으면 필드 이름만, 있으면 primary_ 형태로 조합
                    string newPrefix = string.IsNullOrEmpty(prefix) ? property.Name : $"primary_{property.Name}";
                    ConvertToDictionary(property.Value, target, newPrefix);
                }
            }
            else if (source is JValue jValue)
            {
                // JValue is handled before the IEnumerable branch because JToken types are
                // enumerable themselves.
                target[prefix] = jValue.ToString();
            }
            else if (source is IDictionary dictionary)
            {
                foreach (DictionaryEntry entry in dictionary)
                {
                    string key = entry.Key.ToString();
                    // Plain dictionary keys are joined with dots. Example: a nested b under a
                    // becomes a.b.
                    string nestedPrefix = string.IsNullOrEmpty(prefix) ? key : $"{prefix}.{key}";
                    ConvertToDictionary(entry.Value, target, nestedPrefix);
                }
            }
            else if (source is IEnumerable enumerable && !(source is string))
            {
                int index = 0;
                foreach (var item in enumerable)
                {
                    // List items get bracketed indexes. Example: list[0], list[1].
                    string nestedPrefix = $"{prefix}[{index}]";
                    ConvertToDictionary(item, target, nestedPrefix);
                    index++;
                }
            }
            else
            {
                // 최종 노드: Dictionary에 값을 안전하게 추가/갱신
                target[prefix] = source.ToString();
            }
        }

        //파싱
        private System.Data.DataTable ParsingGridData(List<Dictionary<string, object>> result)
        {
            // content가 null인 경우 빈 DataTable 반환
            if (result == null) return new DataTable();

            List<Dictionary<string, string>> Dit = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, object> aIndexDic in result)
            {
                Dictionary<string, string> aDit = new Dictionary<string, string>();
                // Each response row is flattened into its own string-to-string map.
                ConvertToDictionary(aIndexDic, aDit);
                Dit.Add(aDit);
            }

            DataTable DataTable = new DataTable();

            // 데이터가 없는 경우 빈 DataTable 반환
            if (Dit.Count == 0 || Dit == null) return DataTable;

            // 열 동적 생성 (모든 행의 키 기준, 첫 행에 없는 키도 포함)
            foreach (string anyData in Dit.SelectMany(aDit => aDit.Keys).Distinct())
            {
                DataTable.Columns.Add(anyData, typeof(string));
            }

            // 행 데이터 추가 (열 이름에 맞게 매핑)
            foreach (Dictionary<string, string> GridRowData in Dit)
            {
                DataRow Row = DataTable.NewRow();

                foreach (var dicData in GridRowData)
                {
                    if (DataTable.Columns.Contains(dicData.Key))
                    {
                        // Values that are never null are stored as strings; columns missing from a
                        // row stay DBNull.
                        Row[dicData.Key] = (object)dicData.Value ?? DBNull.Value; // null 값 처리
                    }
                }
                DataTable.Rows.Add(Row);
            }

            return DataTable;
        }

        /// <summary>
        /// 이전 페이지
        /// </summary>
        void PrevInputGridPage_Click(Object sender, RoutedEventArgs e) => InputDetailGrid.PrevPage();

        /// <summary>
        /// 다음 페이지
        /// </summary>
        void NextInputGridPage_Click(Object sender, RoutedEventArgs e) => InputDetailGrid.NextPage();

        /// <summary>
        /// 검색창 엔터 -> 검색 결과 업데이트
        /// </summary>
        void TextBox_KeyDown(Object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != System.Windows.Input.Key.Return) return;

            UpdateInputDetailGrid();
        }

        /// <summary>
        /// 콤보박스 변경 -> 검색 결과 업데이트
        /// </summary>
        void Combo_SelectionChanged(Object sender, SelectionChangedEventArgs e) => UpdateInputDetailGrid();

        /// <summary>
        /// 날짜상태 변경 -> 검색 결과 업데이트
        /// </summary>
		void MaterialDateType_OnChangeState(Object sender, EventArgs e)
        {
            string dateType = SearchDateType.GetValue().ToString();// 날짜 타입

            if (dateType == "날짜미적용")
            {
                InputFromDateInput.SetIsEnabled(false);
                InputToDateInput.SetIsEnabled(false);
            }
            else if (dateType == "날짜적용")
            {
                InputFromDateInput.SetIsEnabled(true);
                InputToDateInput.SetIsEnabled(true);
            }
            
            UpdateInputDetailGrid();
        }
 
        /// <summary>
        /// 날짜 변경 -> 검색 결과 업데이트
        /// </summary>
		void InputFromDateInput_SelectedDateChanged(Object sender, SelectionChangedEventArgs e)
        {
            if(InputFromDateInput.GetSelectedDate() > InputToDateInput.GetSelectedDate()){
                InputToDateInput.SelectDate(InputFromDateInput.GetSelectedDate(), true);
            } else UpdateInputDetailGrid();
        }

        /// <summary>
        /// 날짜 변경 -> 검색 결과 업데이트
        /// </summary>
		void InputToDateInput_SelectedDateChanged(Object sender, SelectionChangedEventArgs e) => UpdateInputDetailGrid();

        /// <summary>
        /// 선택 버튼
        /// </summary>
		void Select_Click(Object sender, RoutedEventArgs e)
        {
            // Needs at least one row. With several rows selected, only the first DataRowView in
            // selection order is returned.
            if (!(InputDetailGrid.dataGrid.SelectedItems.Count > 0))
            {
                ZENMETROMessageBox.Info("정보", "생산을 진행 하실 원료육 정보를 하나만 선택 하시기 바랍니다!!");
                return;
            }
            foreach (var item in InputDetailGrid.dataGrid.SelectedItems)
            {
                if (item is DataRowView dr)
                {
                    returnData = dr.Row;
                    // 현재 Page의 부모 Window 찾기
                    var parentWindow = Window.GetWindow(this);
                    // The window is closed before the data is passed on, and then Close is called
                    // again below, so MaterialSearch receives the row after closing has begun.
                    parentWindow?.Close(); // 기존 창 닫기

                    if (parentWindow == null)
                        return;

                    switch (parentWindow)
                    {
                        // Only a MaterialSearch host receives the row; under any other window
                        // returnData is the only way to read the choice.
                        case MaterialSearch aWindow:
                            aWindow.ReceiveData(returnData);
                            break;
                    }
                    parentWindow.Close();
                    break;
                }
            }
        }

        /// <summary>
        /// 콤보박스 초기화
        /// </summary>
		void ClearCombo()
        {
            StorageStateCombo.SelectIndex(0);
            KindCombo.SelectIndex(0);
        }
	}
}
