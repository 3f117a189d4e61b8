/*
 * A settings page for editing keypad layouts through the goods-array REST calls. GoodsCateGrid
 * lists keypads. Selecting a row fills the edit form and loads the categories of that row's type
 * into GoodsCate. Picking a category loads its items into GoodsPad, placed by location, and
 * selects the matching grid row. DragGrid shows keypad items for the seller code chosen by the
 * toggle. The fields selectedCate and useUpdateGrid carry state between these handlers, and the
 * save and delete buttons end by resetting everything through Clear_Click.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using static System.Collections.Specialized.BitVector32;
using static System.Net.Mime.MediaTypeNames;
using cyvania.ControlsSetting;
using cyvania.Controls;
using MELBELIO;
using MELBELIO.RESTAPI;

namespace cyvania.Project.Pages.SettingPages
{
    /// <summary>
    /// SettingGoodsKeyPad.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SettingGoodsKeyPad : Page
    {
        /// <summary>
        /// Holds the last picked category as (id, page count, row count, column count) so
        /// GoodspadUpdateEvt can reload the pad. The initial id of 0 makes SetupGoodsPad return
        /// without loading anything.
        /// </summary>
        private (int, int, int, int) selectedCate = (0, 0, 0, 0);

        /// <summary>
        /// When false, the next GoodsCateGrid_OnRowSelect only fills the form, instead of
        /// rebuilding GoodsCate and clearing GoodsPad.
        /// </summary>
        private bool useUpdateGrid = true;

        public SettingGoodsKeyPad()
        {
            InitializeComponent();
            Manager.Ins.cslog.EventsLog(MainForm, GetType().Name);

            SetupCombo();
            SetupGoodsCateGrid();

            // Starts in the First state, which GoodsTypeToggle_OnChangeState maps to the logged-in
            // user's SellerCD.
            GoodsTypeToggle.ToggleState = ZENMETROToggleButton.EState.First;
        }

        private void SetupCombo()
        {
            // The item data equals the display text, and Register_Click sends this data string as
            // the keypad type.
            KeypadType.AddComboBoxItem("정육", "정육");
            KeypadType.AddComboBoxItem("POS", "POS");
            KeypadType.AddComboBoxItem("KIOSK", "KIOSK");
        }

        private void SetupGoodsCateGrid()
        {
            // A star width of 0 gives these columns no share of the grid width, so the last three
            // columns split it 4:1:1.
            GoodsCateGrid.AddColumn("인덱스", "hmaIdx", new DataGridLength(0, DataGridLengthUnitType.Star), false);
            GoodsCateGrid.AddColumn("부모인덱스", "hmaParent", new DataGridLength(0, DataGridLengthUnitType.Star), false);
            GoodsCateGrid.AddColumn("셀러콛,", "SellerCD", new DataGridLength(0, DataGridLengthUnitType.Star), false);
            GoodsCateGrid.AddColumn("카테고리", "hmaCate", new DataGridLength(0, DataGridLengthUnitType.Star), false);
            GoodsCateGrid.AddColumn("가로수", "hmaWidth", new DataGridLength(0, DataGridLengthUnitType.Star), false);
            GoodsCateGrid.AddColumn("세로수", "hmaHeight", new DataGridLength(0, DataGridLengthUnitType.Star), false);
            GoodsCateGrid.AddColumn("페이지수", "hmaPage", new DataGridLength(0, DataGridLengthUnitType.Star), false);
            GoodsCateGrid.AddColumn("타입", "hmaType", new DataGridLength(0, DataGridLengthUnitType.Star), false);

            GoodsCateGrid.AddColumn("키패드명", "hmaNM", new DataGridLength(4, DataGridLengthUnitType.Star), true);
            GoodsCateGrid.AddColumn("순서", "hmaLocation", new DataGridLength(1, DataGridLengthUnitType.Star), true);
            GoodsCateGrid.AddColumn("타입", "hmaTypeValue", new DataGridLength(1, DataGridLengthUnitType.Star), true);

            UpdateGoodsCateGrid();
        }

        private void UpdateGoodsCateGrid()
        {
            // If the request returns null, ItemSource becomes null and the grid shows no rows.
            DataTable dtGoodsCate = GetGoodsArrayListAPI.Request("", "", "Y", "", "", "", "");
            GoodsCateGrid.ItemSource = dtGoodsCate?.DefaultView;
        }

        private void SetupDragGrid(string sellerCD)
        {
            DataTable dtKeypad = GetGoodsKeypadAPI.Request(sellerCD);

            // Returning before the clear calls leaves the previous DragGrid contents on screen
            // when the request fails.
            if (dtKeypad == null)
                return;

            DragGrid.ClearItems();
            DragGrid.ClearPage();

            foreach (DataRow r in dtKeypad?.Rows)
            {
                int idx = DataConverter.ToInt(r["dagIdx"]);
                string parentNm = r["dagParentNM"].ToString();  // Item1

                string nm = r["dagNM"].ToString();          // Item2

                string cd = r["dagCD"].ToString();          // Item3

                DragGrid.AddItem(idx, parentNm, nm, cd);
            }


            // Items are only collected by AddItem; RenderPage draws them once the loop is done.
            DragGrid.RenderPage();
        }

        private void GoodsTypeToggle_OnChangeState(object sender, EventArgs e)
        {
            string sellerCD = "";
            // 매장 키패드
            if (GoodsTypeToggle.ToggleState == ZENMETROToggleButton.EState.First)
            {
                sellerCD = User.SellerCD;
            }
            // 전체 키패드
            else
            {
                // A fixed seller code is used for the second toggle state instead of the user's
                // own code.
                sellerCD = "65535";
            }

            SetupDragGrid(sellerCD);
        }

        private void SetupGoodsCate(string type)
        {
            // The category type, taken from the selected grid row's hmaType, goes in the fourth
            // argument as a filter.
            DataTable dtGoodsCate = GetGoodsArrayListAPI.Request("", "", "Y", type, "", "", "");
            // The pad is cleared even when the request fails, so a failed load leaves an empty
            // rendered category pad.
            GoodsCate.ClearItems();
            GoodsCate.ClearPage();

            if (dtGoodsCate != null)
            {
                foreach (DataRow r in dtGoodsCate.Rows)
                {
                    int idx = DataConverter.ToInt(r["hmaIdx"]);
                    // hmaLocation is 1-based in the data; subtracting 1 gives a 0-based slot, e.g.
                    // 1 → 0.
                    int location = DataConverter.ToInt(r["hmaLocation"]) - 1;  // Item1
                    string nm = r["hmaNM"].ToString();          // Item2
                    int page = DataConverter.ToInt(r["hmaPage"]);                  // Item3
                    int rowCnt = DataConverter.ToInt(r["hmaHeight"]);              // Item4
                    int colCnt = DataConverter.ToInt(r["hmaWidth"]);               // Item5

                    GoodsCate.AddItem(idx, location, nm, page, rowCnt, colCnt);
                }
            }
            GoodsCate.RenderPage();

            // This runs on every grid row selection. Removing the handler before adding it keeps
            // exactly one subscription, so a pick doesn't fire GoodsCateSelectEvt several times.
            GoodsCate.OnSelectItem -= GoodsCateSelectEvt;
            GoodsCate.OnSelectItem += GoodsCateSelectEvt;
        }

        /// <summary>
        /// The pad is loaded with the picked dimensions before selectedCate is stored. The matching
        /// grid row is then selected so the form reflects the category.
        /// </summary>
        private void GoodsCateSelectEvt(int id, string nm, int pageCnt, int rowCnt, int colCnt)
        {
            padTitleLabel.Content = "> " + nm;
            SetupGoodsPad(id, pageCnt, rowCnt, colCnt);
            selectedCate = (id, pageCnt, rowCnt, colCnt);

            foreach (var item in GoodsCateGrid.dataGrid.Items)
            {
                DataRowView r = item as DataRowView;
                if (r != null)
                {
                    // Comparing as strings matches whatever type hmaIdx holds, e.g. int 7 or "7"
                    // both match id 7.
                    if (r["hmaIdx"].ToString() == id.ToString())
                    {
                        // The flag is lowered only while SelectedItem is set. A row-select handler
                        // that runs during the assignment sees false and only fills the form,
                        // without reloading GoodsCate. The flag is raised again afterwards either
                        // way.
                        useUpdateGrid = false;

                        GoodsCateGrid.dataGrid.SelectedItem = item;
                        GoodsCateGrid.dataGrid.ScrollIntoView(item);

                        useUpdateGrid = true;

                        break;
                    }
                }
            }
        }

        private void SetupGoodsPad(int id, int pageCnt, int rowCnt, int colCnt)
        {
            // An id of 0 means no category is picked; the pad is left as it is, not cleared.
            if (id == 0)
                return;

            // Passing the category id in the second argument fetches the items belonging to that
            // category.
            DataTable dtGoodsPad = GetGoodsArrayListAPI.Request("", id.ToString(), "", "", "", "", "");
            // The dimensions are set before the items are added so each row and column below falls
            // within the pad's limits.
            GoodsPad.MaxRowCount = rowCnt;
            GoodsPad.MaxColumnCount = colCnt;
            GoodsPad.MaxPage = pageCnt;
            GoodsPad.CateId = id;

            GoodsPad.ClearItems();
            GoodsPad.ClearPage();

            if (dtGoodsPad != null)
            {
                foreach (DataRow r in dtGoodsPad.Rows)
                {
                    int idx = DataConverter.ToInt(r["hmaIdx"]);
                    string nm = r["hmaNM"].ToString();
                    int page = DataConverter.ToInt(r["hmaPage"]);
                    int location = DataConverter.ToInt(r["hmaLocation"]) - 1;

                    // Turns the 1-based location into a grid cell, filling each row across before
                    // the next. With colCnt 4, hmaLocation 6 gives location 5, so row 1 and column
                    // 1. A colCnt of 0 makes this division throw.
                    int row = location / colCnt;
                    int col = location % colCnt;

                    GoodsPad.AddItem(idx, page, row, col, nm);
                }
            }
            GoodsPad.RenderPage();

            // Uses the same remove-then-add pattern as GoodsCate, because SetupGoodsPad is called
            // again on every refresh.
            GoodsPad.OnUpdateItem -= GoodspadUpdateEvt;
            GoodsPad.OnUpdateItem += GoodspadUpdateEvt;
        }

        private void GoodspadUpdateEvt(string s1, string s2)
        {
            // Both arguments are ignored; the handler always reloads the last picked category from
            // the server.
            SetupGoodsPad(selectedCate.Item1, selectedCate.Item2, selectedCate.Item3, selectedCate.Item4);
        }



        // 키패드 페이지 버튼
        private void PrevGoodsCatePage_Click(object sender, RoutedEventArgs e)
        {
            GoodsCate.PrevPage();
        }

        private void NextGoodsCatePage_Click(object sender, RoutedEventArgs e)
        {
            GoodsCate.NextPage();
        }

        private void PrevGoodsPadPage_Click(object sender, RoutedEventArgs e)
        {
            GoodsPad.PrevPage();
        }

        private void NextGoodsPadPage_Click(object sender, RoutedEventArgs e)
        {
            GoodsPad.NextPage();
        }

        private void PrevDragGridPage_Click(object sender, RoutedEventArgs e)
        {
            DragGrid.PrevPage();
        }

        private void NextDragGridPage_Click(object sender, RoutedEventArgs e)
        {
            DragGrid.NextPage();
        }


        // 드롭다운 메뉴
        private void DropdownButton_Click(object sender, RoutedEventArgs e)
        {
            if (DropdownButton.IsChecked == true)
            {
                ContextMenu contextMenu = this.Resources["DropdownMenu"] as ContextMenu;
                contextMenu.PlacementTarget = DropdownButton;
                contextMenu.Placement = PlacementMode.Bottom;
                contextMenu.IsOpen = true;
                // The menu is shared, so the handler is removed first to keep a single one attached.
                contextMenu.Closed -= DropdownMenu_Closed;
                contextMenu.Closed += DropdownMenu_Closed;
            }
        }

        private void DropdownMenu_Closed(object sender, RoutedEventArgs e) => DropdownButton.IsChecked = false;




        // --------------------------------키패드 설정 입력 부분------------------------- 

        // 숫자만 입력가능, 스페이스 입력 방지 텍스트박스 함수
        private void PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marks the input handled, which drops it, when any character is not a digit; "1a" is
            // rejected whole.
            e.Handled = !e.Text.All(char.IsDigit);
        }

        private void PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // WPF doesn't reliably send a space through PreviewTextInput, so it is blocked on key
            // down.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        // 업다운버튼
        private void UpBtn_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag holds the name of the target TextBox, which FindName resolves. Text
            // that isn't a number becomes "1".
            if (sender is Button button && button.Tag is string textBoxName)
            {
                if (FindName(textBoxName) is TextBox targetTextBox)
                {
                    if (int.TryParse(targetTextBox.Text, out int currentValue))
                    {
                        currentValue += 1;
                        targetTextBox.Text = currentValue.ToString();
                    }
                    else
                    {
                        targetTextBox.Text = "1";
                    }
                }
            }
        }

        private void DownBtn_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button button && button.Tag is string textBoxName)
            {
                if (FindName(textBoxName) is TextBox targetTextBox)
                {
                    if (int.TryParse(targetTextBox.Text, out int currentValue))
                    {
                        // Values never go below 1: 5 → 4, and 1 stays 1.
                        currentValue = Math.Max(1, currentValue - 1); // 최소값 1
                        targetTextBox.Text = currentValue.ToString();
                    }
                    else
                    {
                        targetTextBox.Text = "1";
                    }
                }
            }
        }

        // 포커스 아웃시 공백방지
        private void LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox text = sender as TextBox;

            // Normalizes the text on focus loss: text that isn't a number, or is below 1, becomes
            // "1"; other values are re-formatted, e.g. "007" → "7".
            if (!int.TryParse(text.Text, out int value) || value < 1)
            {
                text.Text = "1";
            }
            else
            {
                text.Text = value.ToString();
            }
        }

        // 저장
        private void Register_Click(object sender, RoutedEventArgs e)
        {
            // The name is checked first, then the type; the save request is sent only when both
            // are present.
            if (KepadName.Text == "")
            {
                ZENMETROMessageBox.Info("경고", "키패드명을 입력해주세요");
            }
            else
            {
                string keypadtype = "";

                if (KeypadType.GetSelectedItemData() != null)
                    keypadtype = KeypadType.GetSelectedItemData().ToString();

                if (keypadtype == "")
                {
                    ZENMETROMessageBox.Info("경고", "키패드타입을 선택해주세요");
                }
                else
                {
                    string keypadidx = KepadIdx.Text;
                    string keypadname = KepadName.Text;
                    string keypadorder = KeypadOrder.Text;
                    string keypadpage = KeypadPage.Text;
                    string keypadwidth = KeypadWidth.Text;
                    string keypadheight = KeypadHeight.Text;
                    // All form values are sent as raw text. A null result counts as failure and
                    // any dictionary counts as success.
                    Dictionary<string, string> dicResult = SetGoodsArrayAPI.Request(keypadidx, keypadname, keypadtype, keypadorder, keypadpage, keypadwidth, keypadheight);

                    if (dicResult != null)
                    {
                        ZENMETROMessageBox.Success("저장 성공", "키패드 저장에 성공했습니다");
                    }
                    else
                    {
                        ZENMETROMessageBox.Error("저장 실패", "잠시후 다시 시도해주세요.");
                    }

                    // The form is reset after both success and failure, which also reloads
                    // GoodsCateGrid.
                    Clear_Click(null, null);
                }
            }
        }

        // 키패드 삭제
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            // KepadIdx is only filled by GoodsCateGrid_OnRowSelect, so a grid row must be selected
            // before deleting.
            string idx = KepadIdx.Text;

            if (string.IsNullOrEmpty(idx))
            {
                ZENMETROMessageBox.Info("경고", "삭제할 키패드를 선택해주세요.");
                return;
            }
            else
            {
                bool result = ZENMETROMessageBox.Confirm("키패드 삭제", "삭제 하시겠습니까?");

                if (result == false)
                    return;

                Dictionary<string, string> dicResult = DelGoodsArrayAPI.Request(idx);

                if (dicResult != null)
                {
                    ZENMETROMessageBox.Success("삭제 성공", "키패드 삭제에 성공했습니다");
                }
                else
                {
                    ZENMETROMessageBox.Error("삭제 실패", "잠시후 다시 시도해주세요.");
                }

                Clear_Click(null, null);
            }
        }

        // 초기화
        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            // The numeric fields reset to 1, the lowest value the up/down buttons and LostFocus
            // allow.
            KepadIdx.Text = "";
            KepadName.Text = "";
            KeypadOrder.Text = "1";
            KeypadPage.Text = "1";
            KeypadWidth.Text = "1";
            KeypadHeight.Text = "1";

            KeypadType.SelectedClear();

            // Reloads the grid so rows that were just saved or deleted show up.
            UpdateGoodsCateGrid();

            cateTitleLabel.Content = "";
            padTitleLabel.Content = "";

            GoodsCate.ClearItems();
            GoodsCate.ClearPage();
            GoodsCate.ClearGrid();

            GoodsPad.ClearItems();
            GoodsPad.ClearPage();
            GoodsPad.ClearGrid();

            // Only GoodsPad is re-rendered here; GoodsCate is cleared but not rendered.
            GoodsPad.RenderPage();
        }
        private void DeletePadItem_Click(object sender, RoutedEventArgs e)
        {
            // A SelectedIdx of 0 is treated as "no pad item selected".
            if (GoodsPad.SelectedIdx == 0)
            {
                ZENMETROMessageBox.Info("경고", "삭제할 키패드를 선택해주세요.");
                return;
            }
            else
            {
                bool result = ZENMETROMessageBox.Confirm("키패드 삭제", "삭제 하시겠습니까?");

                if (result == false)
                    return;

                Dictionary<string, string> dicResult = DelGoodsArrayAPI.Request(GoodsPad.SelectedIdx.ToString());

                if (dicResult != null)
                {
                    ZENMETROMessageBox.Success("삭제 성공", "키패드 삭제에 성공했습니다");
                }
                else
                {
                    ZENMETROMessageBox.Error("삭제 실패", "잠시후 다시 시도해주세요.");
                }

                // The pad is reloaded from selectedCate after the request, whether it succeeded or
                // failed.
                GoodspadUpdateEvt("", "");
            }
        }

        private void GoodsCateGrid_OnRowSelect(object sender, RoutedEventArgs e)
        {
            DataGridRow r = sender as DataGridRow;
            if (r != null)
            {
                // Every form field comes from the DataRow behind the clicked grid row, including
                // columns that have zero width.
                DataRow dr = MELBELIO.DataConverter.ToDataRow(r);

                string keypadidx = dr["hmaIdx"].ToString();
                string keypadname = dr["hmaNM"].ToString();
                string keypadorder = dr["hmaLocation"].ToString();
                string keypadwidth = dr["hmaWidth"].ToString();
                string keypadpage = dr["hmaPage"].ToString();
                string keypadheight = dr["hmaHeight"].ToString();
                string keypadtype = dr["hmaTypeValue"].ToString();
                string keypadcate = dr["hmaType"].ToString();

                KepadIdx.Text = keypadidx;
                KepadName.Text = keypadname;
                KeypadOrder.Text = keypadorder;
                KeypadPage.Text = keypadpage;
                KeypadWidth.Text = keypadwidth;
                KeypadHeight.Text = keypadheight;
                KeypadType.SelectValue(keypadtype);

                // This is the path used when GoodsCateSelectEvt selected the row itself. Raising
                // the flag here makes the next user click do a full reload.
                if (!useUpdateGrid)
                {
                    useUpdateGrid = true;
                }
                else
                {
                    // The full path: load the categories of this row's hmaType, show an empty pad,
                    // and title the category area with the type value.
                    SetupGoodsCate(keypadcate);
                    GoodsPad.ClearItems();
                    GoodsPad.ClearPage();
                    GoodsPad.ClearGrid();
                    GoodsPad.RenderPage();

                    cateTitleLabel.Content = "> " + keypadtype;
                    padTitleLabel.Content = "";
                }
            }
        }


    }
}
