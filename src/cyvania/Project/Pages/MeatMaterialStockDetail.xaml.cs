/*
 * Lists stock rows that can be put into production and sends the selected rows to the input API.
 * The constructor builds the grid, sets both toggles to their first state, fills the storage and
 * species combos, and only then attaches the change handlers. Each date, search-text, search-type
 * or combo change calls UpdataGrid. UpdataGrid reads every filter, asks GetInputTargetListAPI for
 * the rows and binds them to InputTargetGrid. The two input buttons send the selected rows' sgsIdx
 * values to SetMaterialInputAPI in single or bundle mode, then reload the list.
 */
using MELBELIO.RESTAPI;
using cyvania.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace cyvania.Project.Pages
{
    /// <summary>
    /// 원재료 인데스 페이지
    /// </summary>
    public partial class MeatMaterialStockDetail : Page
    {
        readonly FrameworkElement modalParent; // 모달을 추가할 오브젝트

        public MeatMaterialStockDetail(FrameworkElement modalParent)
        {
            InitializeComponent();

            this.modalParent = modalParent;

            Manager.Ins.cslog.EventsLog(MainForm, this.GetType().Name);
            SetupGrid();
            SearchDateType.ToggleState = ZENMETROToggleButton.EState.First;
            SearchType.ToggleState = ZENMETROToggleButton.EState.First;
            // The combos are filled before any SelectionChanged handler is attached below, so the
            // SelectIndex(0) each setup makes cannot reach UpdataGrid.
            SetupStorageStateCombo();
            SetupKindCombo();

            //EventHandler
            InputFromDateInput.SelectedDateChanged += new SelectionChangedEventHandler(InputFromDateInput_SelectedDateChanged);
            InputToDateInput.SelectedDateChanged += new SelectionChangedEventHandler(InputToDateInput_SelectedDateChanged);
            SearchType.OnChangeState += new EventHandler(SearchType_OnChangeState);
            StorageStateCombo.SelectionChanged += new SelectionChangedEventHandler(Combo_SelectionChanged);
            KindCombo.SelectionChanged += new SelectionChangedEventHandler(Combo_SelectionChanged);
        }

        /// <summary>
        /// 상세 리스트 그리드를 셋업 합니다.
        /// </summary>
        void SetupGrid()
        {
            // Star widths are shares of the total of 15 units. The goods-name and trace-number
            // columns get 3 each, about 20% of the width, and every other column gets 1. The
            // sgsIdx field must exist in the result table, because both input buttons read it from
            // each selected row.
            InputTargetGrid.AddColumn("인덱스", "sgsIdx", new DataGridLength(1, DataGridLengthUnitType.Star), false, System.Windows.HorizontalAlignment.Center);
            InputTargetGrid.AddColumn("축종", "sgsKind", new DataGridLength(1, DataGridLengthUnitType.Star), false, System.Windows.HorizontalAlignment.Center);
            InputTargetGrid.AddColumn("재고유형", "sgsTypeNM", new DataGridLength(1, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
            InputTargetGrid.AddColumn("축종", "sgsKindNM", new DataGridLength(1, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
            InputTargetGrid.AddColumn("품목명", "sgsGoodsNM", new DataGridLength(3, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
            InputTargetGrid.AddColumn("이력번호", "sgsCattleNO", new DataGridLength(3, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
            InputTargetGrid.AddColumn("수량", "sgsEA", new DataGridLength(1, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
            InputTargetGrid.AddColumn("중량", "sgsLestWeightK", new DataGridLength(1, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
            InputTargetGrid.AddColumn("입고일", "sgsStoreDT", new DataGridLength(1, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
            InputTargetGrid.AddColumn("소비기한", "sgsLimitDT", new DataGridLength(1, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
            InputTargetGrid.AddColumn("보관", "sgsFrozenNM", new DataGridLength(1, DataGridLengthUnitType.Star), true, System.Windows.HorizontalAlignment.Center);
        }

        /// <summary>
        /// 상태 콤보 박스의 목록을 셋업 합니다.
        /// </summary>
        void SetupStorageStateCombo()
        {
            // The storage list is not cleared first, so this setup runs once, from the
            // constructor. "전체" carries an empty value, so choosing it sends an empty string as
            // the storage argument.
            StorageStateCombo.AddComboBoxItem("전체", "");

            DataTable result = GetCodeListAPI.Request("상품보관방법");

            // If the code list request fails, the method returns before SelectIndex(0), leaving
            // only "전체" in the list and nothing selected.
            if (result == null)
                return;

            foreach (DataRow aData in result.Rows)
            {
                // adcKey is the text shown in the list and adcVal is the data UpdataGrid sends to
                // the server.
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

            // The species list is cleared first; its "전체" entry also sends an empty string.
            KindCombo.AddComboBoxItem("전체", "");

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
        /// 입고 대상 그리드 삽입
        /// </summary>
        void UpdataGrid()
        {
            // The list request runs synchronously between the show and the hide below. If it
            // throws, the hide line is not reached.
            Dispatcher.Invoke(() => { PageLoadingModal.Visibility = Visibility.Visible; }); //로딩이미지 보이기

            string fromDateInput = InputFromDateInput.GetDateBy_yyyy_MM_dd();// 날짜
            string toDateInput = InputToDateInput.GetDateBy_yyyy_MM_dd();// 날짜
            string dateType = SearchDateType.GetValue().ToString();// 날짜 타입
            // In "날짜미적용" mode both dates are sent as empty strings; otherwise each is a yyyy-MM-dd
            // string.
            if (dateType == "날짜미적용")
            {
                fromDateInput = "";
                toDateInput = "";
            }

            string totalSearchText = TotalSearchTextBox.Text;                       //검색창
            // The null-conditional yields null when no item is selected, for example after a
            // failed code list request left the combo unselected.
            string productManagement = StorageStateCombo.GetSelectedItemData()?.ToString(); // 상품관리
            string kind = KindCombo.GetSelectedItemData()?.ToString();              // 축종
            string searchType = SearchType.GetValue()?.ToString();                  //검색타입

            // A null reply becomes an empty table, so the grid clears and the count reads "0".
            // Because of this, result is never null in the two lines below.
            DataTable result = GetInputTargetListAPI.Request(fromDateInput, toDateInput, totalSearchText, searchType, kind, productManagement) ?? new DataTable();

            InputTargetGrid.ItemSource = result?.DefaultView;
            // N0 groups digits by the current culture, e.g. 1234 rows shows as "1,234".
            TotalEALabel.Content = result?.Rows.Count.ToString("N0");

            Dispatcher.Invoke(() => { PageLoadingModal.Visibility = Visibility.Hidden; }); //로딩이미지 숨기기
        }
 
        /// <summary>
        /// 이전 페이지
        /// </summary>
		void PrevInputGridPage_Click(Object sender, RoutedEventArgs e) => InputTargetGrid.PrevPage();

		/// <summary>
		/// 다음 페이지
		/// </summary>
		void NextInputGridPage_Click(Object sender, RoutedEventArgs e) => InputTargetGrid.NextPage();

        /// <summary>
        /// 투입 버튼 클릭
        /// </summary>
		void AddInputButton_Click(Object sender, RoutedEventArgs e)
        {
            // At least one row must be selected; the bundle button below checks the same.
            if (InputTargetGrid.dataGrid.SelectedItems.Count < 1)
            {
                ZENMETROMessageBox.Info("경고", "추가  구성할 내역을 선택해주세요!");
                return;
            }

            // Every selected row's sgsIdx goes into one request, in the order the grid reports the
            // selection.
            List<string> indexs = new List<string>();
            // The grid is bound to a DataView, so each selected item is cast to DataRowView here.
            foreach (DataRowView dr in InputTargetGrid.dataGrid.SelectedItems)
            {
                indexs.Add(dr["sgsIdx"].ToString());
            }

            Dictionary<string, string> results = SetMaterialInputAPI.Request(indexs, "단일");

            // Only a reply whose msg is exactly "REGIST-COMPLETE" counts as success; any other
            // reply, or none, shows the failure box and keeps the list as it is.
            if (results == null || results["msg"] != "REGIST-COMPLETE")
            {
                ZENMETROMessageBox.Error("투입실패", "잠시 후 다시 시도해주세요.");
                return;
            }

            ZENMETROMessageBox.Success("투입성공", "투입 성공하셨습니다.");
            // Reloading with the current filters shows the server's state after the input.
            UpdataGrid();
        }

		/// <summary>
		/// 묶음투입 버튼 클릭
		/// </summary>
		void GroupInputButton_Click(Object sender, RoutedEventArgs e)
        {
            if (InputTargetGrid.dataGrid.SelectedItems.Count < 1)
            {
                ZENMETROMessageBox.Info("경고", "묶음 구성할 내역을 선택해주세요!");
                return;
            }

            List<string> indexs = new List<string>();
            foreach (DataRowView dr in InputTargetGrid.dataGrid.SelectedItems)
            {
                indexs.Add(dr["sgsIdx"].ToString());
            }

            // Same as the single input, but "묶음" asks the server to put the whole selection in as
            // one bundle.
            Dictionary<string, string> results = SetMaterialInputAPI.Request(indexs, "묶음");

            if (results == null || results["msg"] != "REGIST-COMPLETE")
            {
                ZENMETROMessageBox.Error("투입실패", "잠시 후 다시 시도해주세요.");
                return;
            }

            ZENMETROMessageBox.Success("투입성공", "투입 성공하셨습니다.");
            UpdataGrid();
        }

        /// <summary>
        /// 입고날짜 선택창 변경 이벤트 -> 그리드 변경
        /// </summary>
		void InputFromDateInput_SelectedDateChanged(Object sender, SelectionChangedEventArgs e)
        {
            // When From moves past To, To is moved to the From date. For example, From 10th with
            // To 5th makes To the 10th. No query runs in this branch; UpdataGrid is reached
            // through InputToDateInput_SelectedDateChanged if moving To raises that event.
            if (InputFromDateInput.GetSelectedDate() > InputToDateInput.GetSelectedDate())
            {
                InputToDateInput.SelectDate(InputFromDateInput.GetSelectedDate(), true);
                return;
            }
            UpdataGrid();
        }

        /// <summary>
        /// 입고날짜 선택창 변경 이벤트 -> 그리드 변경
        /// </summary>
        void InputToDateInput_SelectedDateChanged(Object sender, SelectionChangedEventArgs e) => UpdataGrid();

        /// <summary>
        /// 검색어 텍스트박스 변경 이벤트 -> 그리드 변경
        /// </summary>
        void TotalSearchTextBox_KeyDown(Object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Enter starts a search, so typing alone sends no request.
            if (e.Key != System.Windows.Input.Key.Return) return;

            UpdataGrid();
        }
           
        /// <summary>
        /// 상태 변경 -> 데이터 그리드 변경
        /// </summary>
		void MaterialDateType_OnChangeState(Object sender, EventArgs e)
		{
			// Any toggle value other than the two named ones leaves the pickers' enabled state as
			// it is, but still reloads the grid.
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
            
            UpdataGrid();
        }

        /// <summary>
        /// 검색타입 변경 -> 데이터 그리드 변경
        /// </summary>
		void SearchType_OnChangeState(Object sender, EventArgs e) => UpdataGrid();

        /// <summary>
        /// 축종및 보관방법 콤보 변경 -> 데이터 그리드 변경
        /// </summary>
		void Combo_SelectionChanged(Object sender, SelectionChangedEventArgs e) => UpdataGrid();
	}
}
