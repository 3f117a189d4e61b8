/*
 * Runs a WPF page that produces labelled goods from a selected material input. It reads weights
 * from a serial scale and barcodes from a serial scanner, lets the operator pick goods from
 * category and goods pads, and computes the sale price and expiry date. It prints through up to
 * three printer slots, and its grid supports reprint, deletion and box packing of produced items.
 * Goods picks fill productContainer, and material input picks, whether from InputNoCombo, a scan
 * or the search dialog, fill inputContainer; printing reads both. Scale frames arrive off the UI
 * thread, pass through the Dispatcher into WeightTextBox and on to SaleTextBox and Amouncal, and
 * can call PrintLabelBtn_Click automatically. The Loaded handler fills the combos and pads and
 * opens the ports, and only then attaches the text handlers.
 */
using MELBELIO;
using MELBELIO.DataContainer;
using MELBELIO.Library.DataValidation;
using MELBELIO.RESTAPI;
using MELBELIO.Scripts.Common;
using cyvania.Controls;
using cyvania.Project.DBControl;
using cyvania.Project.Windows;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace cyvania.Project.Pages
{

    public partial class MeatLabel : Page
    {
        /// <summary>
        /// Text of the selected pack weight. The scale handler and Amouncal both refresh it from
        /// PackWeightCategory.Tag.
        /// </summary>
        private string 공중량 = "";

        /// <summary>
        /// Counts stable scale frames, but it means different things on the two scale paths. The
        /// ST-prefixed path increments it on every stable frame above MinWight and wraps it. The
        /// SWII-6CS path increments it while consecutive readings stay within tolerance and resets
        /// it to 0 on any larger change.
        /// </summary>
        private int stableFrameCount = 0;
        /// <summary>
        /// Value of stableFrameCount at the last auto print on the ST path. The next auto print
        /// waits until the counter is at least 10 higher.
        /// </summary>
        private int stableFrameCountAtPrint = 0;
        /// <summary>
        /// Set to 1 when an auto print starts and back to 0 on the next stable ST frame that does
        /// not print. While it is nonzero, the ST path cannot print.
        /// </summary>
        private int autoLabelCount = 0;
        /// <summary>
        /// Previous SWII-6CS reading, without the pack weight. Each new reading is compared with it
        /// to judge stability and to rearm printing once the load comes off.
        /// </summary>
        private double lastWeight = 0.0;
        /// <summary>
        /// isStable and isPrinted are used only by the SWII-6CS path. isStable reflects the latest
        /// frame. isPrinted holds printing to one label per load until the previous reading falls
        /// to MinWight or a print attempt fails validation.
        /// </summary>
        private bool isStable = false;
        private bool isPrinted = false;

        /// <summary>
        /// Created on the first grid row selection and reused for every later one; see
        /// ProduceGrid_OnRowSelect.
        /// </summary>
        private DispatcherTimer debounceTimer;
        /// <summary>
        /// Row most recently passed to ProduceGrid_OnRowSelect. Only this row is loaded when the
        /// debounce timer fires.
        /// </summary>
        private object lastSender;

        private string scannerState = "해제";
        private readonly bool isRemainingWeight = true;

        private readonly ProductContainer productContainer = new ProductContainer();
        private readonly InputContainer inputContainer = new InputContainer();
        private BoxContainer boxContainer = new BoxContainer();
        private readonly CommonFunc commonFunc = new CommonFunc();
        /// <summary>
        /// Connect_ScaleSerial and Connect_ScanSerial open these ports and attach their
        /// DataReceived handlers. The toggles, communication failures and Unloaded_event close
        /// them.
        /// </summary>
        private readonly SerialPort sp_Scale = new SerialPort();
        private readonly SerialPort sp_Scan = new SerialPort();
        /// <summary>
        /// Both counters start at 1, which makes the matching toggle handler ignore the next state
        /// change and count up. Code that sets a toggle back by itself resets the counter to 1
        /// first, so the change event from that revert is ignored as well.
        /// </summary>
        private int FirstScanToggle = 1;
        private int FirstWeightToggle = 1;
        /// <summary>
        /// Device selected for each printer slot during SetupPrinter, or "선택없음" when the slot's
        /// stored device is empty.
        /// </summary>
        private string printerName1 = "선택없음";
        private string printerName2 = "선택없음";
        private string printerName3 = "선택없음";
        /// <summary>
        /// Label index preselected for each printer slot, read by SetupLabelCategory from the local
        /// printer rows.
        /// </summary>
        private string labelTitle1 = "선택없음";
        private string labelTitle2 = "선택없음";
        private string labelTitle3 = "선택없음";

        /// <summary>
        /// Weight state for the ST auto-print path. It is "DOWN" below MinWight, becomes "READY"
        /// once the load reaches MinWight, and is set to "UP" after an auto print, which blocks
        /// further auto prints until the weight drops below MinWight again.
        /// </summary>
        private string WeightStatus = "DOWN";

        public MeatLabel()
        {
            InitializeComponent();
            Manager.Ins.cslog.EventsLog(MainForm, GetType().Name);

            this.Loaded += async (object sender, RoutedEventArgs e) =>
            {
                // The awaited delay yields to the dispatcher, so the loading overlay can render
                // before the setup calls below run synchronously on the UI thread.
                PageLoadingModal.Visibility = Visibility.Visible;
                await System.Threading.Tasks.Task.Delay(100);
                ScannerState.Tag = "false";
                RegisterInputValid();
                SetupGrid();
                SetupGoodsCate();
                Setup_ScaleSerial();
                Setup_ScanSerial();
                SetupPrinter();
                SetupLabelCategory();
                SetupHmdLabUse();
                SetMinusWeightCategory();
                // The unit, price and discount combos are filled here, before SetupDefaultData
                // selects the saved values in them; selecting a value in an empty combo would find
                // nothing.
                SetupWeightModeCombo();
                SetupMoneyModeCombo();
                SetupDiscountModeCombo();
                SetupDefaultData();
                // Today's material inputs are loaded into InputNoCombo with nothing preselected.
                DateTime currentDate = DateTime.Now;
                string currentDateString = currentDate.ToString("yyyy-MM-dd");
                SetupInputNoCombo(currentDateString);

                // These handlers are attached only after the setup calls, so text written during
                // setup does not reach Amouncal through them. Focus empties a money box, and each
                // text change recomputes the amount.
                WeightTextBox.TextChanged += WeightTextBox_TextChanged;
                SaleTextBox.GotFocus += this.Amouncal_FocusOn;
                SaleTextBox.TextChanged += this.Amouncal_TextChanged;
                AmountTextBox.GotFocus += this.Amouncal_FocusOn;
                AmountTextBox.TextChanged += this.Amouncal_TextChanged;
                CostTextBox.GotFocus += this.Amouncal_FocusOn;
                CostTextBox.TextChanged += this.Amouncal_TextChanged;
                DiscountTextBox.GotFocus += this.Amouncal_FocusOn;
                DiscountTextBox.TextChanged += this.Amouncal_TextChanged;

                // The product filter starts with only "전체", which UpdateProduceGrid turns into an
                // empty name filter.
                ProductSearchCombo.ClearItems();
                ProductSearchCombo.AddComboBoxItem("전체", "전체");
                ProductSearchCombo.SelectIndex(0);

                UpdateProduceGrid();
                PageLoadingModal.Visibility = Visibility.Hidden;
            };
            // Unloaded_event closes both serial ports when the page leaves the frame.
            this.Unloaded += Unloaded_event;
        }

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

        private void SetupGoodsCate()
        {
            // Loads the goods categories. A null result leaves both the category list and its
            // pages empty, and no selection handler is attached.
            DataTable? result = GetGoodsArrayListAPI.Request("", "", "Y", "1", "", "", "");
            GoodsCate.ClearItems();
            GoodsCate.ClearPage();
            if (result == null)
            {
                return;
            }
            foreach (DataRow row in result.Rows)
            {
                int cateId = DataConverter.ToInt(row["hmaIdx"]);
                // hmaLocation is 1-based in the data and is converted to a 0-based slot here.
                int location = DataConverter.ToInt(row["hmaLocation"]) - 1;
                string cateNM = row["hmaNM"].ToString()!;
                int pageCnt = DataConverter.ToInt(row["hmaPage"]);
                int rowCnt = DataConverter.ToInt(row["hmaHeight"]);
                int colCnt = DataConverter.ToInt(row["hmaWidth"]);
                GoodsCate.AddItem(cateId, location, cateNM, pageCnt, rowCnt, colCnt);
            }
            GoodsCate.RenderPage();
            // Removing the handler before adding it keeps one subscription when the categories are
            // set up again.
            GoodsCate.OnSelectItem -= GoodsCateSelectEvt;
            GoodsCate.OnSelectItem += GoodsCateSelectEvt;
            GoodsCate.SelectFirstItem();
        }

        private void GoodsCateSelectEvt(int id, string goodsName, int pageCnt, int rowCnt, int colCnt)
        {
            // An id of 0 carries no category and is ignored.
            if (id == 0)
            {
                return;
            }
            DataTable? result = GetGoodsArrayListAPI.Request("", id.ToString(), "", "", "", "", "");
            // The pad takes its row count, column count and page count from the chosen category
            // before the items are placed.
            GoodsPad.MaxRowCount = rowCnt;
            GoodsPad.MaxColumnCount = colCnt;
            GoodsPad.MaxPage = pageCnt;
            GoodsPad.CateId = id;
            GoodsPad.ClearItems();
            GoodsPad.ClearPage();
            // A null result (e.g. a network error) leaves the pad empty.
            foreach (DataRow row in result?.Rows ?? new DataTable().Rows)
            {
                int rowId = DataConverter.ToInt(row["hmaIdx"]);
                string gNM = row["hmaNM"].ToString()!;
                int page = DataConverter.ToInt(row["hmaPage"]);
                int location = DataConverter.ToInt(row["hmaLocation"]) - 1;
                string gIdx = row["hmaGoodsIdx"].ToString()!;
                // The 0-based slot is split into row and column by the category width. For
                // example, with colCnt 4, hmaLocation 7 gives slot 6, which is row 1, column 2.
                // colCnt must be positive for this division.
                int actualRow = location / colCnt;
                int actualColumn = location % colCnt;
                GoodsPad.AddItem(rowId, page, actualRow, actualColumn, gNM, gIdx);
            }
            GoodsPad.RenderPage();
            // As with categories, the handler is removed first, so reloading a category does not
            // subscribe twice.
            GoodsPad.OnSelectItem -= GoodsPadSelectEvt;
            GoodsPad.OnSelectItem += GoodsPadSelectEvt;
        }

        private void GoodsPadSelectEvt(int id, string goodsIndex, string name)
        {
            // The goods index is stored before the lookup. SetProduceGoodsInfo sets it again from
            // the loaded row, and SetLimitDT then recomputes the expiry, which in "품목" mode loads
            // the item's own day count.
            productContainer.품목인덱스 = goodsIndex;
            SetProduceGoodsInfo(goodsIndex);
            SetLimitDT();
        }

        private void ClearL2()
        {
            // The date handlers are detached while both dates are reset to today, so
            // ValidateDateRange and the product combo rebuild do not run for these programmatic
            // changes.
            ProduceStartDateInput.SelectedDateChanged -= ProduceStartDateInput_SelectedDateChanged;
            ProduceStartDateInput.SelectToday();
            ProduceStartDateInput.SelectedDateChanged += ProduceStartDateInput_SelectedDateChanged;
            ProduceEndDateInput.SelectedDateChanged -= ProduceEndDateInput_SelectedDateChanged;
            ProduceEndDateInput.SelectToday();
            ProduceEndDateInput.SelectedDateChanged += ProduceEndDateInput_SelectedDateChanged;
            // The grid source is cleared before the filter is reset to "전체" and the grid is
            // reloaded for today.
            ProduceGrid.ItemSource = "";
            ProductSearchCombo.ClearItems();
            ProductSearchCombo.AddComboBoxItem("전체", "전체");
            ProductSearchCombo.SelectIndex(0);
            UpdateProduceGrid();
            AmountTextBox.Text = "0";
            CostTextBox.Text = "0";
            SaleTextBox.Text = "0";
        }

        private void SetupDefaultData()
        {
            // Saved settings are stored as toggle text. GetStateByToggleText turns each one into a
            // toggle state.
            SaleWeightToggle.ToggleState = GetStateByToggleText(Manager.Ins.setting.SaleWeightMode, SaleWeightToggle);
            SettingManualPrintToggle.ToggleState = GetStateByToggleText(Manager.Ins.setting.Print, SettingManualPrintToggle);
            LimitDTModeToggle.ToggleState = GetStateByToggleText(Manager.Ins.setting.ExpiryDate, LimitDTModeToggle);
            WeightModeCombo.SelectedClear();
            WeightModeCombo.SelectValue(Manager.Ins.setting.WeightUnit);
            MoneyModeCombo.SelectedClear();
            MoneyModeCombo.SelectValue(Manager.Ins.setting.PriceUnit);
            DiscountModeCombo.SelectedClear();
            DiscountModeCombo.SelectValue(Manager.Ins.setting.DiscountUnit);
            ProduceCountTextBox.Text = Manager.Ins.setting.ProductEA;
            DupPrintCountTextBox.Text = Manager.Ins.setting.DuplicationEA;
            ExpiryDayTextBox.Text = Manager.Ins.setting.ExpiryDay;
            // The production date starts as today and is the base from which SetLimitDT counts
            // expiry days.
            productContainer.생산일 = DateTime.Now.ToString("yyyy-MM-dd");
            productContainer.보관상태 = Manager.Ins.setting.Frozen;
            // With "연결", scale frames update the weight. Lib_serialPort_DataReceived drops frames
            // while WEIGHT_TYPE holds any other value.
            productContainer.WEIGHT_TYPE = "연결";
        }

        private ZENMETROToggleButton.EState GetStateByToggleText(string comparisonTarget, ZENMETROToggleButton toggleButton)
        {
            // Compares the text with the first toggle value, then with the second. Any text
            // matching neither, including an empty setting, gives the third state.
            if (comparisonTarget == toggleButton.FirstToggleValue.ToString())
            {
                return ZENMETROToggleButton.EState.First;
            }
            else if (comparisonTarget == toggleButton.SecondToggleValue.ToString())
            {
                return ZENMETROToggleButton.EState.Second;
            }
            return ZENMETROToggleButton.EState.Third;
        }

        private void SetMinusWeightCategory()
        {
            // Each saved pack weight becomes a category button. packWeight is declared inside the
            // loop, so each button's handler keeps its own weight. A click stores that weight in
            // PackWeightCategory.Tag, which the scale handler adds to the shown weight, and then
            // recomputes the amount.
            DataTable dataTable = Manager.Ins.settingPack.GetItems();

            foreach (DataRow row in dataTable.Rows)
            {
                string? packWeight = row["pack_weight"].ToString();
                PackWeightCategory.AddCategoryItem(packWeight, (object sender, RoutedEventArgs args) =>
                {
                    PackWeightCategory.Tag = packWeight;
                    Amouncal();
                });
            }
            PackWeightCategory.RenderCategory(0);
        }

        private void SetupGrid()
        {
            SetGridColumnColor();
            // The first seven columns have zero star width, so they take no space. The five
            // visible columns share the width in the ratio 45:65:30:30:30.
            ProduceGrid.AddColumn("인덱스", "prbIdx", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            ProduceGrid.AddColumn("인덱스", "dagKindNM", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            ProduceGrid.AddColumn("인덱스", "prbWeight", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            ProduceGrid.AddColumn("인덱스", "prbFrozenNM", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            ProduceGrid.AddColumn("인덱스", "prbOriginNM", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            ProduceGrid.AddColumn("인덱스", "prbGradeNM", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            ProduceGrid.AddColumn("인덱스", "prbCattleNO", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            ProduceGrid.AddColumn("품명", "prbFullNM", new DataGridLength(45, DataGridLengthUnitType.Star), true, HorizontalAlignment.Left);
            ProduceGrid.AddColumn("이력/LOT번호", "prbCattleNO", new DataGridLength(65, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            ProduceGrid.AddColumn("실중량", "prbOrgWeightK", new DataGridLength(30, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            ProduceGrid.AddColumn("판매중량", "prbWeightK", new DataGridLength(30, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            ProduceGrid.AddColumn("박스", "prbBoxIdx", new DataGridLength(30, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
        }

        private void SetGridColumnColor()
        {
            // Each style's condition accepts every value, so its colours apply to every cell of
            // the column.
            ProduceGrid.SetColumnColor("prbNM", new ColumnStyle[]
            {
                new ColumnStyle()
                {
                    background = new SolidColorBrush(Constant.info),
                    foreground = new SolidColorBrush(Colors.White),
                    condition = v => true
                }
            });
            ProduceGrid.SetColumnColor("prbWeightK", new ColumnStyle[]
            {
                new ColumnStyle()
                {
                    background = new SolidColorBrush(Constant.indigo),
                    foreground = new SolidColorBrush(Colors.White),
                    condition = v => true
                }
            });
        }

        private void ValidateDateRange(bool isStartChanged)
        {
            // Both pickers return yyyy-MM-dd text, which is parsed with the invariant culture so
            // the parse does not depend on the machine's locale.
            string format = "yyyy-MM-dd";
            string startDateString = ProduceStartDateInput.GetDateBy_yyyy_MM_dd();
            string endDateString = ProduceEndDateInput.GetDateBy_yyyy_MM_dd();
            DateTime startDate = DateTime.ParseExact(startDateString, format, System.Globalization.CultureInfo.InvariantCulture);
            DateTime endDate = DateTime.ParseExact(endDateString, format, System.Globalization.CultureInfo.InvariantCulture);

            // When the range is reversed, the date just changed is moved onto the other one. For
            // example, start day 10 with end day 8 after a start change sets the start to day 8;
            // after an end change, the end is set to day 10.
            if (endDate < startDate)
            {
                if (isStartChanged)
                {
                    ZENMETROMessageBox.Error("시작 날짜가 잘못됐습니다.", "시작 날짜를 다시 선택해주세요.");
                    ProduceStartDateInput.SelectDate(endDate, true);
                }
                else
                {
                    ZENMETROMessageBox.Error("종료 날짜가 잘못됐습니다.", "종료 날짜를 다시 선택해주세요.");
                    ProduceEndDateInput.SelectDate(startDate, true);
                }
            }
            // The product filter is rebuilt for the range whether or not a date was moved.
            SetupProductCombo();
        }

        private void ProduceStartDateInput_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            ValidateDateRange(true);
        }

        private void ProduceEndDateInput_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            ValidateDateRange(false);
        }

        private void ProduceGrid_OnRowSelect(object sender, RoutedEventArgs e)
        {
            // Row selections are debounced. Each call records the row and restarts a 100 ms timer,
            // so a burst of selections loads only the last row, once 100 ms pass without another
            // one.
            if (debounceTimer == null)
            {
                debounceTimer = new DispatcherTimer
                {
                    Interval = TimeSpan.FromMilliseconds(100)
                };
                debounceTimer.Tick += (object? s, EventArgs args) =>
                {
                    debounceTimer.Stop();
                    if (lastSender is DataGridRow row)
                    {
                        // Both panels are cleared before the row's goods and material input are
                        // loaded. The row's prbProduceDT picks which day's inputs fill
                        // InputNoCombo, and prbInputIdx picks the preselected entry.
                        ClearInputForm();
                        ClearProductForm();
                        DataRow productData = DataConverter.ToDataRow(row);
                        string idx = productData["prbInputIdx"].ToString()!;
                        string dt = productData["prbProduceDT"].ToString()!;

                        SetProduceGoodsInfo(productData["dagIdx"].ToString()!);
                        SetupInputNoCombo(dt, idx);
                    }
                    // With lastSender cleared, a later tick without a new selection does nothing.
                    lastSender = null;
                };
            }
            lastSender = sender;
            debounceTimer.Stop();
            debounceTimer.Start();
        }

        private void ProductSearchCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateProduceGrid();
        }

        private void UpdateProduceGrid()
        {
            string startDate = ProduceStartDateInput.GetDateBy_yyyy_MM_dd();
            string endDate = ProduceEndDateInput.GetDateBy_yyyy_MM_dd();
            // The selected item data is a goods name. "전체" becomes an empty name, which the
            // request treats as no name filter.
            string? goodsName = ProductSearchCombo.GetSelectedItemData()?.ToString();
            if (goodsName == "전체")
            {
                goodsName = "";
            }
            DataTable? dt = GetProductListAPI.Request(startDate, endDate, goodsName!, "");
            // A failed request shows an empty grid instead of keeping the old rows.
            dt ??= new DataTable();
            ProduceGrid.ItemSource = dt?.DefaultView;
        }

        private void SetupProductCombo()
        {
            ProductSearchCombo.ClearItems();
            ProductSearchCombo.AddComboBoxItem("전체", "전체");
            string startDate = ProduceStartDateInput.GetDateBy_yyyy_MM_dd();
            string endDate = ProduceEndDateInput.GetDateBy_yyyy_MM_dd();
            // Queries the same date range as the grid, with no name filter. Each goods name is
            // added once, in the order first seen.
            DataTable dt = GetProductListAPI.Request(startDate, endDate, "", "")!;
            List<string> produceNames = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                string produceName = row["prbGoodsNM"].ToString()!;
                if (!produceNames.Contains(produceName))
                {
                    ProductSearchCombo.AddComboBoxItem(produceName, produceName);
                    produceNames.Add(produceName);
                }
            }
            ProductSearchCombo.SelectIndex(0);
        }
        #region 스캔 시리얼 포트
        private void Setup_ScanSerial()
        {
            // Only the first "스캐너" row of the serial settings is used. Without one, the scanner is
            // shown as released and its port is never opened.
            DataTable serialRows = Manager.Ins.settingSerial.GetItem("", "스캐너");
            if (serialRows == null || serialRows.Rows.Count == 0)
            {
                ScannerState.ToggleState = GetStateByToggleText("해제", ScannerState);
                ScannerStatus.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/PImages/MeatInput/스캔OFF.png"));
            }
            else
            {
                DataRow serialSetting = serialRows.Rows[0];
                // 스캐너에 대한 SerialPort 객체 연결
                sp_Scan.PortName = serialSetting["port"].ToString();
                sp_Scan.BaudRate = int.Parse(serialSetting["rate"].ToString());
                sp_Scan.DataBits = int.Parse(serialSetting["bit"].ToString());
                sp_Scan.Parity = commonFunc.GetParityByString(serialSetting["parity"].ToString());
                sp_Scan.StopBits = commonFunc.GetStopBitByString(serialSetting["stop_bit"].ToString());
                // The 1000 ms read timeout is what ScanDataReceivedHandler catches as
                // TimeoutException.
                sp_Scan.ReadTimeout = 1000;
                Connect_ScanSerial();
            }
        }

        private void Connect_ScanSerial()
        {
            // 스캐너에 대한 SerialPort 객체 개방
            try
            {
                // The receive handler is attached only after Open succeeds. On failure the handler
                // is detached, which does nothing if it was never attached. FirstScanToggle is
                // reset before the toggle is set back to "해제", so ScannerState_OnChangeState
                // ignores that change.
                sp_Scan.Open();
                sp_Scan.DataReceived += new SerialDataReceivedEventHandler(ScanDataReceivedHandler);
                ScannerStatus.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/PImages/MeatInput/스캔ON.png"));
                ScannerState.ToggleState = GetStateByToggleText("연결", ScannerState);
            }
            catch
            {
                ZENMETROMessageBox.Error("스캐너 연결실패", "스캐너 연결 상태를 확인해주세요.");
                sp_Scan.Close();
                sp_Scan.DataReceived -= ScanDataReceivedHandler;
                ScannerStatus.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/PImages/MeatInput/스캔OFF.png"));
                FirstScanToggle = 1;
                ScannerState.ToggleState = GetStateByToggleText("해제", ScannerState);
            }
        }
        #endregion
        #region 스캐너 핸들러

        private void ScanDataReceivedHandler(object sender, SerialDataReceivedEventArgs e)
        {
            // SerialPort raises DataReceived on a thread other than the UI thread, so every
            // control access goes through the Dispatcher. The overlay is shown synchronously
            // before the port is read.
            this.Dispatcher.Invoke(new Action(() =>
            {
                PageLoadingModal.Visibility = Visibility.Visible;
            }));

            try
            {
                if (sp_Scan.IsOpen)
                {
                    try
                    {
                        MemoryStream ms = new MemoryStream();
                        byte[] buffer = new byte[1024];

                        // A single Read takes whatever bytes are buffered, up to 1024, and decodes
                        // them as ASCII. A barcode split across two events is handled as two
                        // separate strings.
                        int read = sp_Scan.Read(buffer, 0, 1024);
                        ms.Write(buffer, 0, read);

                        string data = Encoding.ASCII.GetString(ms.ToArray());

                        // The stock lookup and any dialogs run queued on the UI thread after the
                        // bytes are read.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (!string.IsNullOrEmpty(data))
                            {
                                Console.WriteLine(data);
                                (string checkStock, string failType, string? orgParentIdx, List<Dictionary<string, object>> inputInfo) = CheckStockAvailableAPI.Request(data);
                                if (checkStock == "false")
                                {
                                    // "STOCK-OUT" means the item was not received. The handler
                                    // stays detached while the modal import dialog, which gets the
                                    // port and the barcode, is open, so this page does not react
                                    // to scans until the dialog closes.
                                    if (failType == "STOCK-OUT")
                                    {
                                        if (ZENMETROMessageBox.Confirm("입고처리 되지 않음 제품입니다.", "입고하시겠습니까?"))
                                        {
                                            sp_Scan.DataReceived -= ScanDataReceivedHandler;
                                            MeatImport importForm = new MeatImport(sp_Scan, data) { Owner = MainWindow.Instance };
                                            CommonLib.SetPositionToControl(importForm, Back4In6LeftBlockFrame);
                                            importForm.ShowDialog();
                                            sp_Scan.DataReceived += ScanDataReceivedHandler;
                                        }
                                    }
                                    // "INPUT-OUT" means the item was not put in. The parent index
                                    // from the check is sent as a single input, and on success the
                                    // operator must scan again because this scan goes no further.
                                    if (failType == "INPUT-OUT")
                                    {
                                        if (ZENMETROMessageBox.Confirm("투입처리가 되지 않은 제품입니다.", "투입하시겠습니까?"))
                                        {
                                            List<string> idxList = new List<string>()
                                            {
                                                orgParentIdx!
                                            };

                                            Dictionary<string, string>? inputResult = SetMaterialInputAPI.Request(idxList, "단일");
                                            // A null response, or any msg other than
                                            // "REGIST-COMPLETE", counts as a failure.
                                            if (inputResult == null || inputResult["msg"] != "REGIST-COMPLETE")
                                            {
                                                ZENMETROMessageBox.Error("투입실패", "잠시 후 다시 시도해주세요.");
                                                return;
                                            }
                                            ZENMETROMessageBox.Success("투입 성공하셨습니다.", "바코드를 다시 스캔해주세요.");
                                            return;
                                        }
                                    }
                                }
                                else
                                {
                                    // A usable barcode loads the inputs of the first returned
                                    // row's imiDT into InputNoCombo, with that row's imiIdx
                                    // preselected.
                                    DataTable dataTable = ParsingGridData(inputInfo);
                                    DataRow row = dataTable.Rows[0];
                                    SetupInputNoCombo(row["imiDT"].ToString()!, row["imiIdx"].ToString());

                                }
                            }

                        }));
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                }
                else
                {
                    // A port found closed here is released, and the handler stops receiving.
                    sp_Scan.DataReceived -= ScanDataReceivedHandler;
                    sp_Scan.Close();
                }
            }
            catch (TimeoutException)
            {
                // A read timeout shows an error, detaches the handler and closes the scanner port.
                ZENMETROMessageBox.Error("검색 실패", "내역 검색에 실패 하였습니다. 바코드를 확인 하여주세요.");
                sp_Scan.DataReceived -= ScanDataReceivedHandler;
                sp_Scan.Close();
            }

            this.Dispatcher.Invoke(new Action(() =>
            {
                PageLoadingModal.Visibility = Visibility.Hidden;
            }));
        }

        #endregion

        #region 저울 시리얼 포트
        private void Setup_ScaleSerial()
        {
            // The scale is set up the same way as the scanner: the first "저울" row is used, and
            // without one the scale is shown as released.
            DataTable serialRows = Manager.Ins.settingSerial.GetItem("", "저울");
            if (serialRows == null || serialRows.Rows.Count == 0)
            {
                ScaleState.ToggleState = GetStateByToggleText("해제", ScaleState);
                WeightScaleStatus.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/PImages/MeatInput/스캔OFF.png"));
            }
            else
            {
                DataRow serialSetting = serialRows.Rows[0];
                // The toggle is set to "연결" before connecting. A bad setting value, such as a
                // non-numeric rate, lands in the catch and the scale is shown as released.
                try
                {
                    sp_Scale.PortName = serialSetting["port"].ToString();
                    sp_Scale.BaudRate = int.Parse(serialSetting["rate"].ToString());
                    sp_Scale.DataBits = int.Parse(serialSetting["bit"].ToString());
                    sp_Scale.Parity = commonFunc.GetParityByString(serialSetting["parity"].ToString());
                    sp_Scale.StopBits = commonFunc.GetStopBitByString(serialSetting["stop_bit"].ToString());
                    sp_Scale.ReadTimeout = 1000;
                    ScaleState.ToggleState = GetStateByToggleText("연결", ScaleState);
                    Connect_ScaleSerial();
                }
                catch
                {
                    sp_Scale.Close();
                    ScaleState.ToggleState = GetStateByToggleText("해제", ScaleState);
                    WeightScaleStatus.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/PImages/MeatInput/스캔OFF.png"));
                }
            }
        }

        private void Connect_ScaleSerial()
        {
            try
            {
                // On failure, the handler is detached, and FirstWeightToggle is reset before the
                // toggle moves to its second state, so ScaleState_OnChangeState ignores that
                // change.
                sp_Scale.Open();
                sp_Scale.DataReceived += new SerialDataReceivedEventHandler(Lib_serialPort_DataReceived);
                WeightScaleStatus.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/PImages/MeatInput/스캔ON.png"));
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                ZENMETROMessageBox.Error("저울 연결실패", "저울연결 상태를 확인해주세요.");
                sp_Scale.Close();
                sp_Scale.DataReceived -= Lib_serialPort_DataReceived;
                FirstWeightToggle = 1;
                ScaleState.ToggleState = ZENMETROToggleButton.EState.Second;
                WeightScaleStatus.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/PImages/MeatInput/스캔OFF.png"));
            }
        }

        private void Lib_serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // Reads one line per event and removes null characters. NewLine is not set here,
                // so with the default \n terminator a line ending in \r\n keeps its \r, which the
                // filter below expects. A read error drops the event silently.
                string result = "";
                if (sp_Scale.IsOpen)
                {
                    try
                    {
                        result = sp_Scale.ReadLine().Replace("\0", "");
                    }
                    catch
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
                // Only a line other than "", "\r" and "ERROR\r" is processed. Any of those three
                // goes to the else branch below, which closes the port and reports a communication
                // failure.
                if (!result.Equals("") && !result.Equals("\r") && !result.Equals("ERROR\r"))
                {
                    SerialPort lib_sp = (sender as SerialPort)!;
                    // Frames are dropped while the weight type is not "연결", which is the case
                    // after the toggle switches to manual weight.
                    if (!lib_sp.IsOpen || !(productContainer.WEIGHT_TYPE == "연결"))
                    {
                        return;
                    }
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The model name is read from the first scale settings row on every frame.
                        // It decides how GetScaleWeight parses the frame and which auto-print
                        // scheme applies.
                        DataTable models = Manager.Ins.settingSerial.GetItem("", "저울");
                        DataRow model = models.Rows[0];
                        string modelNM = model["add_data"].ToString()!;
                        double weight = 0.0d;
                        weight = GetScaleWeight(result, modelNM);
                        try
                        {
                            // A "-" at index 9 marks a negative reading and forces the weight to
                            // 0. A frame shorter than 10 characters throws here and is also
                            // treated as 0.
                            if (result.Substring(9, 1).Equals("-"))
                            {
                                weight = 0.0d;
                            }
                        }
                        catch
                        {
                            weight = 0.0d;
                        }
                        // The shown weight is the scale weight plus the pack weight: 1.25 from the
                        // scale with pack button 0.05 shows 1.3. Writing WeightTextBox runs
                        // WeightTextBox_TextChanged, which copies the value to the sale weight
                        // while that toggle is in its first state.
                        string? packWeightText = "0";
                        double packWeight = 0.0d;
                        packWeightText = PackWeightCategory.Tag as string;
                        공중량 = packWeightText;
                        packWeight = commonFunc.DoubleParse(packWeightText);
                        WeightTextBox.Text = (weight + packWeight).ToString();
                        // There are two auto-print schemes. Every model except SWII-6CS uses
                        // WeightStatus and ST-prefixed stable frames. SWII-6CS judges stability by
                        // comparing successive readings.
                        if (!modelNM.Equals("SWII-6CS"))
                        {
                            // Below MinWight the status drops to "DOWN". At or above MinWight,
                            // "DOWN" and "READY" become "READY", while "UP" stays "UP". As a
                            // result, only one auto print happens per load.
                            if (weight < commonFunc.DoubleParse(Manager.Ins.setting.MinWight))
                            {
                                WeightStatus = "DOWN";
                            }
                            else
                            {
                                if (WeightStatus == "DOWN" || WeightStatus == "READY")
                                {
                                    WeightStatus = "READY";
                                }
                                else
                                {
                                    WeightStatus = "UP";
                                }
                            }
                            // Auto print needs all of the following: a stable frame, above
                            // MinWight, auto mode, at least 10 stable frames since the last auto
                            // print (stableFrameCount minus stableFrameCountAtPrint), no print already flagged, and READY
                            // status.
                            if ((weight > commonFunc.DoubleParse(Manager.Ins.setting.MinWight)) && result.StartsWith("ST"))
                            {
                                if (SettingManualPrintToggle.GetValue().ToString() == "자동발행"
                                    && stableFrameCount >= stableFrameCountAtPrint + 10
                                    && autoLabelCount == 0
                                    && WeightStatus == "READY")
                                {
                                    // stableFrameCountAtPrint records the frame counter at this print. The next
                                    // auto print therefore needs at least 10 more stable frames.
                                    stableFrameCountAtPrint = stableFrameCount;
                                    // The sign is read from the shown text, which already includes
                                    // the pack weight, so a negative total stops the auto print
                                    // with an error.
                                    string scaleSign = WeightTextBox.Text.Substring(0, 1);
                                    if (scaleSign.Equals("-"))
                                    {
                                        ZENMETROMessageBox.Error("저울 중량", "중량 값이 - (음수) 입니다.\n실측이 아니라면 수동중량 옵션을 선택 바랍니다!!");
                                        return;
                                    }
                                    // Without both a selected material input and a goods item,
                                    // automatic printing is switched off through the toggle and
                                    // nothing is printed.
                                    if (string.IsNullOrEmpty(inputContainer.투입부모인덱스) || string.IsNullOrEmpty(productContainer.품목인덱스))
                                    {
                                        SettingManualPrintToggle.ToggleState = ZENMETROToggleButton.EState.Second;
                                        ZENMETROMessageBox.Error("개체 또는 품목 필요", "라벨 자동 발행을 실행 전에 개체 조회 및 품목 선택이 필요 합니다.");
                                        return;
                                    }
                                    autoLabelCount = 1;
                                    PrintLabelBtn_Click(PrintLabelBtn, null!);
                                    // "UP" keeps later stable frames from printing again until the
                                    // load comes off and the status passes through "DOWN".
                                    WeightStatus = "UP";
                                }
                                else
                                {
                                    autoLabelCount = 0;
                                }
                                // stableFrameCount counts stable frames and wraps to 0 after 10,000,000 so
                                // the int cannot overflow. Right after the wrap, the stableFrameCount >=
                                // stableFrameCountAtPrint + 10 test stays false until stableFrameCountAtPrint is passed again.
                                stableFrameCount++;
                                if (stableFrameCount > 10000000)
                                    stableFrameCount = 0;
                            }
                        }
                        else
                        {
                            // Once the previous reading is at or below MinWight, the load counts
                            // as removed and printing is rearmed for the next load.
                            if (lastWeight <= commonFunc.DoubleParse(Manager.Ins.setting.MinWight))
                            {
                                isPrinted = false;
                            }

                            // Tolerance between consecutive readings is 5 in g mode and 0.004 in
                            // kg mode, that is, 5 g against 4 g.
                            double stableTolerance = 0.0;
                            if (WeightModeCombo.GetSelectedItemData().ToString() == "g")
                            {
                                stableTolerance = 5;
                            }
                            else
                            {
                                stableTolerance = 0.004;
                            }


                            // A reading is stable when the previous one was above MinWight and the
                            // change is within tolerance. In kg mode, 1.250 after 1.248 is stable,
                            // but 1.260 after 1.250 resets the count. After more than 25 stable
                            // readings in a row, CheckStability is called on each further one, and
                            // isPrinted limits this to one print.
                            if (lastWeight <= commonFunc.DoubleParse(Manager.Ins.setting.MinWight) ||
                                Math.Abs(weight - lastWeight) > stableTolerance)
                            {
                                isStable = false;
                                stableFrameCount = 0;
                            }
                            else
                            {
                                stableFrameCount++;

                                isStable = true;
                                if (stableFrameCount > 25) CheckStability();
                            }
                            Console.WriteLine(Math.Abs(weight - lastWeight));
                            lastWeight = weight;
                        }
                    }));
                }
                else
                {
                    // Reached for an empty, "\r" or "ERROR\r" line. The handler is removed, the
                    // port is closed, and the scale is shown as released with an error.
                    sp_Scale.DataReceived -= new SerialDataReceivedEventHandler(Lib_serialPort_DataReceived);
                    sp_Scale.Close();
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ScaleState.ToggleState = GetStateByToggleText("해제", ScaleState);
                        WeightScaleStatus.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/PImages/MeatInput/스캔OFF.png"));
                        ZENMETROMessageBox.Error("저울 통신 실패", "저울 연결에 문제가 생겼습니다");
                    }));
                    return;
                }
            }
            catch (Exception)
            {
                // Any other exception in this handler also closes the scale port and reports a
                // serial failure on the UI thread.
                sp_Scale.DataReceived -= new SerialDataReceivedEventHandler(Lib_serialPort_DataReceived);
                sp_Scale.Close();
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ScaleState.ToggleState = GetStateByToggleText("해제", ScaleState);
                    WeightScaleStatus.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/PImages/MeatInput/스캔OFF.png"));
                    ZENMETROMessageBox.Error("저울 통신 실패", "저울 시리얼 연결에 실패하였습니다.\n관리자에게 문의하여 주시기 바랍니다.");
                }));
            }
        }

        /// <summary>
        /// Parses one scale frame by model into a weight in the unit selected in WeightModeCombo. A
        /// parse exception is swallowed and returns whatever was parsed so far, and an unknown
        /// model returns 0.
        /// </summary>
        public double GetScaleWeight(string Result, string modelNM)
        {
            double weight = 0.0d;
            try
            {
                switch (modelNM)
                {
                    case "EC-D":
                        // Frames shorter than 17 characters keep the weight currently shown, so a
                        // partial line does not reset the display. The shown weight includes the
                        // pack weight, which the caller adds again, so it is taken off here.
                        if (Result.Length < 17)
                        {
                            return commonFunc.DoubleParse(WeightTextBox.Text) - commonFunc.DoubleParse(PackWeightCategory.Tag as string);
                        }
                        // EC-D carries five characters from index 10, counted as grams. For
                        // example, "01250" is 1250, giving 1.25 in kg mode or 1250 in g mode,
                        // rounded to 2 places.
                        double.TryParse(Result.Substring(10, 5), out weight);
                        if (WeightModeCombo.GetSelectedItemData().ToString().ToLower() == "kg")
                        {
                            weight = commonFunc.RoundParse(weight * 0.001, 2);
                        }
                        else if (WeightModeCombo.GetSelectedItemData().ToString().ToLower() == "g")
                        {
                            weight = commonFunc.RoundParse(weight, 2);
                        }
                        break;
                    case "SWII-6CS":
                        // SWII-6CS sends the value followed by "g\r". "1250g\r" gives 1250, or
                        // 1.25 in kg mode.
                        double.TryParse(Result.Replace("g\r", ""), out weight);
                        if (WeightModeCombo.GetSelectedItemData().ToString().ToLower() == "kg")
                        {
                            weight /= 1000;
                        }
                        break;
                    case "육가공저울":
                    case "CL5200":
                    case "CL5100":
                    case "CAS플랫폼저울":
                        if (Result.Length < 17)
                        {
                            return commonFunc.DoubleParse(WeightTextBox.Text) - commonFunc.DoubleParse(PackWeightCategory.Tag as string);
                        }
                        // These models carry seven characters from index 10. CL5200 and CL5100
                        // values are read as grams and divided by 1000 for kg. The others are read
                        // as kilograms and multiplied by 1000 for g. For example, "  1.250" from a
                        // platform scale gives 1250 in g mode.
                        double.TryParse(Result.Substring(10, 7), out weight);
                        if (WeightModeCombo.GetSelectedItemData().ToString().ToLower() == "kg")
                        {
                            if (modelNM.Equals("CL5200") || modelNM.Equals("CL5100"))
                            {
                                weight = commonFunc.RoundParse(weight / 1000, 2);
                            }
                        }
                        else if (WeightModeCombo.GetSelectedItemData().ToString().ToLower() == "g")
                        {
                            if (!modelNM.Equals("CL5200") && !modelNM.Equals("CL5100"))
                            {
                                weight = commonFunc.RoundParse(weight * 1000, 2);
                            }
                        }
                        break;
                    // With an unknown model name the scale contributes nothing, so the page shows
                    // only the pack weight.
                    default: weight = 0; return 0.0;
                }
            }
            catch (Exception)
            {
            }
            return weight;
        }

        /// <summary>
        /// Runs only for the SWII-6CS path. isPrinted is checked first, checked again inside the
        /// queued callback and set before the print, so the repeated stable frames queued on the
        /// Dispatcher cannot print the same load twice.
        /// </summary>
        private void CheckStability()
        {
            if (isPrinted) return;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The queued check runs later, so it tests again that nothing has printed, the
                // reading is still stable, and automatic mode is still on.
                if (!isPrinted && isStable && SettingManualPrintToggle.GetValue().ToString() == "자동발행")
                {
                    if (string.IsNullOrEmpty(inputContainer.투입부모인덱스) || string.IsNullOrEmpty(productContainer.품목인덱스))
                    {
                        SettingManualPrintToggle.ToggleState = ZENMETROToggleButton.EState.Second;
                        ZENMETROMessageBox.Error("개체 또는 품목 필요", "라벨 자동 발행을 실행 전에 개체 조회 및 품목 선택이 필요 합니다.");
                        return;
                    };
                    autoLabelCount = 1;
                    isPrinted = true;
                    PrintLabelBtn_Click(PrintLabelBtn, null!);
                }
            }));
        }
        #endregion

        /// <summary>
        /// 페이지 언로드 이벤트
        /// </summary>
        private void Unloaded_event(object sender, RoutedEventArgs e)
        {
            // Both ports are closed and their handlers removed. Removing with a new delegate works
            // because delegates to the same method on the same object compare equal.
            sp_Scale.Close();
            sp_Scale.DataReceived -= new SerialDataReceivedEventHandler(Lib_serialPort_DataReceived);
            sp_Scan.Close();
            sp_Scan.DataReceived -= new SerialDataReceivedEventHandler(ScanDataReceivedHandler);
        }

        /// <summary>
        /// 라벨 주 용도 용도 설정
        /// </summary>
        private void SetupHmdLabUse()
        {
            // Each usage code becomes a category button. A click stores the code in the category
            // Tag, which SetNewGoods copies into the product, and also sets productContainer.용도 at
            // once. "선택필요" is selected first.
            DataTable dt = GetCodeListAPI.Request("품목용도")!;
            if (dt == null)
            {
                return;
            }
            foreach (DataRow row in dt.Rows)
            {
                HmdLabNMCategory.AddCategoryItem(row["adcKey"].ToString(), (object sender, RoutedEventArgs args) =>
                {
                    HmdLabNMCategory.Tag = row["adcKey"].ToString();
                    productContainer.용도 = row["adcKey"].ToString();
                }, row["adcKey"].ToString());
            }
            HmdLabNMCategory.RenderCategory(0);
            HmdLabNMCategory.SelectItem("선택필요");
        }

        /// <summary>
        ///  라벨정보Combo
        /// </summary>
        private void SetupLabelCategory()
        {
            // All three label combos get the same list: "선택없음" first, then every label with
            // hmllTitle shown and hmllIdx as its value.
            LabelInfo1.AddComboBoxItem("선택없음", "선택없음");
            LabelInfo2.AddComboBoxItem("선택없음", "선택없음");
            LabelInfo3.AddComboBoxItem("선택없음", "선택없음");
            DataTable dt = GetLabelListAPI.Request("", "0", "", "") ?? new DataTable();
            foreach (DataRow row in dt.Rows)
            {
                string labelName = row["hmllTitle"].ToString()!;
                string labelValue = row["hmllIdx"].ToString()!;
                LabelInfo1.AddComboBoxItem(labelName, labelValue);
                LabelInfo2.AddComboBoxItem(labelName, labelValue);
                LabelInfo3.AddComboBoxItem(labelName, labelValue);
            }
            // The local printer rows set each slot's preselected label. A slot whose
            // printer_label_name is "선택없음" stays unselected, and when several rows name the same
            // slot, the last one wins.
            SettingPrinterDB sdb = new(false);
            DataTable printerRows = sdb.GetItems() ?? new DataTable();

            for (int i = 0; i < printerRows.Rows.Count; i++)
            {
                DataRow row = printerRows.Rows[i];
                string printer_label_name = row["printer_label_name"].ToString()!; // 프린터 라벨 이름 (선택 값)
                string printer_number = row["printer_number"].ToString()!; // 1번, 2번, 3번 구분
                string printer_label = row["printer_label"].ToString()!; // 실제 라벨 값

                if (printer_number == "1번")
                {
                    labelTitle1 = (printer_label_name != "선택없음") ? printer_label : "선택없음";
                }
                else if (printer_number == "2번")
                {
                    labelTitle2 = (printer_label_name != "선택없음") ? printer_label : "선택없음";
                }
                else if (printer_number == "3번")
                {
                    labelTitle3 = (printer_label_name != "선택없음") ? printer_label : "선택없음";
                }
            }

            LabelInfo1.SelectValue(labelTitle1);
            LabelInfo2.SelectValue(labelTitle2);
            LabelInfo3.SelectValue(labelTitle3);
        }

        #region WeightMode 콤보박스 세팅, CostMode 콤보박스 세팅, DiscountMode 콤보박스 세팅 계산식

        private void SetupWeightModeCombo()
        {
            // Item data equals the display text. The unit string is appended to the sale weight
            // and compared in GetScaleWeight, Amouncal and PrintLabelBtn_Click.
            WeightModeCombo.AddComboBoxItem("kg", "kg");
            WeightModeCombo.AddComboBoxItem("g", "g");
            WeightModeCombo.SelectIndex(0);
        }
        private void SetupMoneyModeCombo()
        {
            MoneyModeCombo.AddComboBoxItem("중량", "중량");
            MoneyModeCombo.AddComboBoxItem("고정", "고정");
            MoneyModeCombo.SelectIndex(0); // 기본값은 중량
        }

        private void SetupDiscountModeCombo()
        {
            DiscountModeCombo.AddComboBoxItem("%", "%");
            // The two discount modes are a percentage and a flat amount. Amouncal treats any mode
            // other than "%" as flat.
            DiscountModeCombo.AddComboBoxItem("\\", "\\");
            DiscountModeCombo.SelectIndex(0);
        }



        private void SetupInputNoCombo(string pmiDT, string selectedIdx = "")
        {
            // Lists one day's material inputs. Each entry shows primary_sgsCattleNO /
            // primary_sgsGoodsNM / imiLestWeightK, and its item data is an anonymous object with
            // the index, code, cattle number and weight. The entry whose imiIdx equals selectedIdx
            // is selected; with the default empty selectedIdx, none is.
            InputNoCombo.ClearItems();
            List<Dictionary<string, object>>? result = GetMaterialInputListAPI.Request(pmiDT, pmiDT, "", "");
            DataTable dataTable = ParsingGridData(result!);
            // With no rows, the combo stays empty after the clear above and nothing is selected.
            if (dataTable.Rows.Count <= 0)
            {
                return;
            }
            foreach (DataRow row in dataTable.Rows)
            {
                string name = row["primary_sgsCattleNO"].ToString() + " / " + row["primary_sgsGoodsNM"].ToString() + " / " + row["imiLestWeightK"].ToString();
                var data = new
                {
                    Name = name,
                    Idx = row["imiIdx"].ToString()!,
                    CD = row["imiCD"].ToString()!,
                    CattleNo = row["primary_sgsCattleNO"].ToString()!,
                    Weight = row["imiLestWeightK"].ToString()!,
                };
                InputNoCombo.AddComboBoxItem(name, data);
                if (selectedIdx.Equals(row["imiIdx"].ToString()))
                {
                    InputNoCombo.SelectValue(data);
                }
            }
        }

        private void InputNoCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The item data is the anonymous object built in SetupInputNoCombo, read through
            // dynamic. Its Idx becomes the parent input index, and the input's details are fetched
            // again by that index to fill inputContainer and the labels.
            dynamic selectedData = InputNoCombo.GetSelectedItemData();
            inputContainer.투입부모인덱스 = selectedData.Idx;
            DataTable dataTable = ParsingGridData(GetMaterialInputListAPI.Request("", "", inputContainer.투입부모인덱스,"")!);
            if (dataTable.Rows.Count <= 0)
            {
                return;
            }
            DataRow row = dataTable.Rows[0];
            inputContainer.투입인덱스 = row["imiIdx"].ToString()!;
            inputContainer.축종 = row["primary_sgsKindNM"].ToString()!;
            inputContainer.부위명 = row["primary_sgsGoodsNM"].ToString()!;
            inputContainer.원산지 = row["primary_sgsOriginNM"].ToString()!;
            inputContainer.등급 = row["primary_sgsGradeNM"].ToString()!;
            inputContainer.성별 = row["primary_sgsGenderNM"].ToString()!;
            ImportAgencyLabel.Content = row["primary_sgsImportAgencyNM"].ToString()!;
            LestWeightLabel.Content = row["imiLestWeightK"];
            InputWeightLabel.Content = row["imiWeightK"];
            AdditionalInfoLabel.Content = row["imiTypeNM"].ToString()!;
            // The first ten characters of the raw meat's limit date are its date part.
            // "0001-01-01", the minimum DateTime, is shown as "0000-00-00".
            string limitDT = row["primary_sgsLimitDT"].ToString()!.Substring(0, 10);
            if (limitDT.Equals("0001-01-01"))
            {
                limitDT = "0000-00-00";
            }
            productContainer.원료육유통기한 = limitDT;

            // The expiry is recomputed because the selected input changed; it is based on the
            // goods item and the production date.
            SetLimitDT();

            KindLabel.Content = inputContainer.축종;
            OriginLabel.Content = inputContainer.원산지;
            GradeLabel.Content = inputContainer.등급;
            GenderLabel.Content = inputContainer.성별;
            MaterialPartNameLabel.Content = inputContainer.부위명;
        }

        private DataTable ParsingGridData(List<Dictionary<string, object>> result)
        {
            // Converts the API's list of dictionaries into a DataTable of string columns. Each
            // entry is flattened by ConvertToDictionary. Columns come only from the first entry's
            // keys, so keys that appear only in later entries are dropped, and keys missing from a
            // later entry leave that cell DBNull.
            if (result == null) return new DataTable();

            List<Dictionary<string, string>> dicList = new List<Dictionary<string, string>>();

            foreach (var list in result)
            {
                var dic = new Dictionary<string, string>();
                ConvertToDictionary(list, dic);
                dicList.Add(dic);
            }

            var dataTable = new DataTable();
            if (dicList.Count == 0 || dicList == null) return dataTable;

            foreach (var key in dicList[0].Keys)
            {
                // Every column is typed string, so numeric fields such as imiLestWeightK stay as
                // text.
                dataTable.Columns.Add(key, typeof(string));
            }

            foreach (var row in dicList)
            {
                var dataRow = dataTable.NewRow();
                foreach (var item in row)
                {
                    if (dataTable.Columns.Contains(item.Key))
                    {
                        dataRow[item.Key] = item.Value ?? DBNull.Value as object;
                    }
                }
                dataTable.Rows.Add(dataRow);
            }
            return dataTable;
        }

        /// <summary>
        /// Flattens nested values into target. Dictionary entries join keys with ".", and list
        /// items add "[index]". A JSON object nested under any key names its properties "primary_"
        /// plus the property name, dropping the outer key. So {"imiIdx": 1, "primary":
        /// {"sgsCattleNO": "X"}} gives imiIdx and primary_sgsCattleNO. A null value stores "", and
        /// an equal key later overwrites the earlier value.
        /// </summary>
        internal static void ConvertToDictionary(object source, Dictionary<string, string> target, string prefix = "")
        {
            if (source == null)
            {
                target[prefix] = "";
                return;
            }
            if (source is JObject jObject)
            {
                foreach (JProperty property in jObject.Properties())
                {
                    string key = string.IsNullOrEmpty(prefix) ? property.Name : "primary_" + property.Name;
                    ConvertToDictionary(property.Value, target, key);
                }
            }
            else if (source is JValue jValue)
            {
                target[prefix] = jValue.ToString();
            }
            else if (source is IDictionary dictionary)
            {
                foreach (DictionaryEntry entry in dictionary)
                {
                    string entryKey = entry.Key.ToString();
                    string key = string.IsNullOrEmpty(prefix) ? entryKey : prefix + "." + entryKey;
                    ConvertToDictionary(entry.Value, target, key);
                }
            }
            else if (source is IEnumerable enumerable && !(source is string))
            {
                int index = 0;
                foreach (object item in enumerable)
                {
                    ConvertToDictionary(item, target, string.Format("{0}[{1}]", prefix, index));
                    index++;
                }
            }
            else
            {
                target[prefix] = source.ToString();
            }
        }
        #endregion

        #region validation
        private void RegisterInputValid()
        {
            // The weight box accepts any number. The money and count boxes accept integers only.
            ValueValidator.RegisterValidOnlyNumber(WeightTextBox);
            ValueValidator.RegisterValidOnlyInteger(AmountTextBox);
            ValueValidator.RegisterValidOnlyInteger(CostTextBox);
            ValueValidator.RegisterValidOnlyInteger(DiscountTextBox);
            ValueValidator.RegisterValidOnlyInteger(ProduceCountTextBox);
            ValueValidator.RegisterValidOnlyInteger(DupPrintCountTextBox);
            ValueValidator.RegisterValidOnlyInteger(ExpiryDayTextBox);
        }
        #endregion
        #region 그리드 패이징
        private void PrevProduceGridPage_Click(object sender, RoutedEventArgs e)
        {
            ProduceGrid.PrevPage();
        }

        private void NextProduceGridPage_Click(object sender, RoutedEventArgs e)
        {
            ProduceGrid.NextPage();
        }
        #endregion

        #region 이벤트 핸들러

        private void ClosePage_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.MovePage(new DashboardPage());
        }

        private void SearchInputListButton_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                PageLoadingModal.Visibility = Visibility.Visible;
            }));
            // Scanner events are detached while the modal search dialog is open, so a scan cannot
            // start a lookup behind it. A row picked in the search selects its input in
            // InputNoCombo.
            sp_Scan.DataReceived -= ScanDataReceivedHandler;
            MaterialSearch materialSearch = new MaterialSearch(BackAllInBlockFrame) { Owner = MainWindow.Instance };
            CommonLib.SetPositionToControl(materialSearch, Back4In6RightBlockFrame);
            materialSearch.ShowDialog();
            DataRow result = materialSearch.returnData!;
            if (result != null)
            {
                SetupInputNoCombo(result["imiDT"].ToString()!, result["imiIdx"].ToString());
            }
            sp_Scan.DataReceived += ScanDataReceivedHandler;
            this.Dispatcher.Invoke(new Action(() =>
            {
                PageLoadingModal.Visibility = Visibility.Hidden;
            }));
        }

        private void ShowProductDetail_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                PageLoadingModal.Visibility = Visibility.Visible;
            }));
            // The detail dialog gets the shared product state and the three selected printer
            // names, and the grid is reloaded after the dialog closes.
            MeatProductDetail meatProduct = new MeatProductDetail(productContainer, LabelPrinter1.GetSelectedValue().ToString()!, LabelPrinter2.GetSelectedValue().ToString()!, LabelPrinter3.GetSelectedValue().ToString()!) { Owner = MainWindow.Instance };
            CommonLib.SetPositionToControl(meatProduct, Back4In6RightBlockFrame);
            meatProduct.ShowDialog();
            DataRow result = meatProduct.returnData!;
            UpdateProduceGrid();
            this.Dispatcher.Invoke(new Action(() =>
            {
                PageLoadingModal.Visibility = Visibility.Hidden;
            }));
        }

        private void RunOutButton_Click(object sender, RoutedEventArgs e)
        {
            // A material input must be selected. The run-out request uses its 투입인덱스; on success
            // the input panel is cleared and today's inputs are reloaded.
            if (InputNoCombo.GetSelectedIndex() < 0)
            {
                ZENMETROMessageBox.Info("원료육 선택 필요", "원료육을 선택해주세요.");
                return;
            }
            Dictionary<string, string>? parseResult = SetMaterialRunOutAPI.Request(inputContainer.투입인덱스!);
            if (parseResult == null || parseResult["msg"] != "REGIST-COMPLETE")
            {
                ZENMETROMessageBox.Error("소진실패", "소진에 실패하였습니다.");
                return;
            }
            ZENMETROMessageBox.Error("소진성공", "성공적으로 소진되었습니다.");
            ClearInputForm();
            DateTime currentDate = DateTime.Now;
            string currentDateString = currentDate.ToString("yyyy-MM-dd");
            SetupInputNoCombo(currentDateString);
        }

        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                PageLoadingModal.Visibility = Visibility.Visible;
            }));
            // Unlike the scan path, the import dialog gets no port and an empty barcode.
            MeatImport storageInput = new MeatImport(null!, "")
            {
                Owner = MainWindow.Instance
            };
            CommonLib.SetPositionToControl(storageInput, Back4In6LeftBlockFrame);
            storageInput.ShowDialog();
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                PageLoadingModal.Visibility = Visibility.Hidden;
            }));
        }

        private void WeightModeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The Tag keeps the unit for the weight conversion in PrintLabelBtn_Click.
                // Changing the unit resets the sale weight to 0 with the new unit appended, for
                // example "0g".
                WeightModeCombo.Tag = WeightModeCombo.GetSelectedItemData()?.ToString();
                productContainer.중량단위 = WeightModeCombo.GetSelectedItemData()?.ToString()!;
                string selectedMode = WeightModeCombo.GetSelectedItemData()?.ToString() ?? "";
                SaleTextBox.Text = "0" + selectedMode;
                Amouncal();
            }
            catch (Exception)
            {
            }
        }
        private void DiscountModeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Amouncal();
        }

        private void MoneyModeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Amouncal();
        }

        private void Amouncal()
        {
            if (string.IsNullOrEmpty(CostTextBox.Text))
            {
                return;
            }
            // The cost must parse as a number. When Amouncal is called from Amouncal_TextChanged,
            // a parse error is handled by that method's catch.
            double cost = double.Parse(CostTextBox.Text);
            // The discount box is cleared when it gets focus; an empty discount counts as 0.
            double discount = string.IsNullOrEmpty(DiscountTextBox.Text) ? 0 : double.Parse(DiscountTextBox.Text);
            공중량 = PackWeightCategory.Tag as string;
            productContainer.판매중량 = SaleTextBox.Text;
            string selectedWeightMode = WeightModeCombo.GetSelectedItemData()?.ToString() ?? "";
            // The unit is stripped before parsing, so "1.25kg" gives 1.25.
            double saleTextBoxWeightAmount = DataConverter.ToDouble(SaleTextBox.Text.Replace(selectedWeightMode, "").Trim());
            if (saleTextBoxWeightAmount > 0)
            {
                double amount = 0;
                // In "중량" mode, price = weight × cost in kg, or (weight / 100) × cost in g, so
                // cost is per 100 g. For example, 1.25 kg at 20000 gives 25000, and 250 g at 3000
                // gives 7500. "고정" uses the cost as a fixed price. Results are rounded to 2
                // places.
                if (MoneyModeCombo.GetSelectedItemData() != null && MoneyModeCombo.GetSelectedItemData().ToString().Equals("중량"))
                {
                    if (WeightModeCombo.GetSelectedItemData().ToString().Equals("kg"))
                        amount = commonFunc.RoundParse(saleTextBoxWeightAmount * cost, 2);
                    else
                        amount = commonFunc.RoundParse((saleTextBoxWeightAmount / 100) * cost, 2);
                }
                else if (MoneyModeCombo.GetSelectedItemData() != null && MoneyModeCombo.GetSelectedItemData().ToString().Equals("고정"))
                {
                    amount = cost;
                }
                else
                    amount = 0;

                // A "%" discount takes that share off, rounded: 25000 with 10 gives 22500. Any
                // other mode subtracts the discount as a flat amount.
                if (discount > 0)
                {
                    if (DiscountModeCombo.GetSelectedItemData().ToString().Equals("%"))
                    {
                        double result = commonFunc.RoundParse((amount * discount) / 100, 2);
                        amount -= result;
                    }
                    else
                    {
                        amount -= discount;
                    }
                }
                AmountTextBox.Text = amount.ToString();
            }
            else
            {
                // A sale weight of 0 or less always gives amount 0, even in "고정" mode.
                AmountTextBox.Text = "0";
            }
        }

        private void Amouncal_FocusOn(object sender, EventArgs e)
        {
            // Focusing a money box empties it so typing replaces the value. The resulting empty
            // text returns early in Amouncal_TextChanged.
            TextBox? txtBox = sender as TextBox;
            txtBox!.Text = "";
        }

        private void Amouncal_TextChanged(object sender, EventArgs e)
        {
            try
            {
                TextBox? txtBox = sender as TextBox;
                if (txtBox!.Text.Equals("")) { return; };
                // A lone "." becomes "0." with the caret at the end, so typing continues with the
                // decimals.
                if (txtBox.Text.Equals("."))
                {
                    txtBox.Text = "0.";
                    txtBox.SelectionStart = txtBox.Text.Length;
                    txtBox.SelectionLength = 0;
                    txtBox.Focus();
                }
                Amouncal();
            }
            catch (Exception ex)
            {
                // Runs on a parse error. If the sale text is not a plain number, both weights
                // reset to 0. Otherwise each empty or negative field among sale weight, cost and
                // discount is set to 0 and named in one message; an empty cost and discount, for
                // example, produce "단가 할인".
                string NullMessage = "";
                System.Text.RegularExpressions.Regex numberCheck = new System.Text.RegularExpressions.Regex(@"^[0-9]*(\.[0-9]+)?$");
                if (!numberCheck.IsMatch(SaleTextBox.Text))
                {
                    ZENMETROMessageBox.Error("유효하지 않은 값", "올바른 중량값을 입력해주세요.");
                    WeightTextBox.Text = "0";
                    SaleTextBox.Text = "0" + WeightModeCombo.GetSelectedItemData().ToString();
                    productContainer.판매중량 = "0";
                }
                else
                {
                    if (SaleTextBox.Text == "" || SaleTextBox.Text.Contains("-"))
                    {
                        NullMessage += "중량 ";
                        SaleTextBox.Text = "0";
                    }
                    if (CostTextBox.Text == "" || CostTextBox.Text.Contains("-"))
                    {
                        NullMessage += "단가 ";
                        CostTextBox.Text = "0";
                    }
                    if (DiscountTextBox.Text == "" || DiscountTextBox.Text.Contains("-"))
                    {
                        NullMessage += "할인";
                        DiscountTextBox.Text = "0";
                    }
                    if (NullMessage == "") return;
                    ZENMETROMessageBox.Error("유효하지 않은 값", "올바른 " + NullMessage + "을 입력해주세요.");
                }
            }
        }

        private void SaleTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            SaleTextBox.Text = "";
        }

        private void WeightTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The sale weight follows the measured weight only while SaleWeightToggle is in its
            // first state; in other states it is edited by hand.
            if (SaleWeightToggle.ToggleState != ZENMETROToggleButton.EState.First) { return; }
            string selectedWeightMode = WeightModeCombo.GetSelectedItemData()?.ToString() ?? "";
            string inputFromScale = WeightTextBox.Text;
            SaleTextBox.Text = inputFromScale + selectedWeightMode;
            Amouncal();
        }

        private void SaleTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Runs on every key press, so the box is normalised to digits, the dot and the current
            // unit, and the amount is recomputed each time.
            string selectedWeightMode = WeightModeCombo.GetSelectedItemData()?.ToString() ?? "";
            string fullSaleText = SaleTextBox.Text;

            // Every character except digits and the decimal point is removed, so "1.25kg" becomes
            // "1.25" plus the unit.
            string numericOnly = new string(fullSaleText.Where(c => char.IsDigit(c) || c == '.').ToArray());

            SaleTextBox.Text = numericOnly + selectedWeightMode;
            Amouncal();
        }

        private void ExpiryDayTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Typing passes TextMode true, so SetLimitDT uses the typed count instead of reloading
            // the item's count.
            SetLimitDT(true);
        }

        private void ExpiryDayTextBox_TextInput(object sender, TextCompositionEventArgs e)
        {
            // Typing a day count moves the expiry mode toggle to its second state.
            LimitDTModeToggle.ToggleState = ZENMETROToggleButton.EState.Second;
        }

        private void LimitDTModeToggle_OnChangeState(object sender, EventArgs e)
        {
            SetLimitDT();
        }

        /// <summary>
        /// Sets the expiry date from the production date and a number of days. The production date
        /// counts as day 1, so 10 days gives the production date plus 9. In "품목" mode, when the
        /// goods item is known and the call is not triggered by typing, the day count is first
        /// loaded from the item's hgsLimitDT; otherwise the typed day count is used.
        /// </summary>
        private void SetLimitDT(bool TextMode = false)
        {
            // 생산일 is parsed with Convert.ToDateTime; when it is null, today is used.
            DateTime prodDT;

            if (productContainer.생산일 is not null)
                prodDT = Convert.ToDateTime(productContainer.생산일);
            else
                prodDT = DateTime.Now;

            // The item's day count is loaded only when TextMode is false, an item is selected and
            // the toggle reads "품목"; every other case uses the typed count.
            if (!(!TextMode && !string.IsNullOrEmpty(productContainer.품목인덱스)) || !LimitDTModeToggle.GetValue().Equals("품목"))
            {
                productContainer.유통기한 = prodDT.AddDays(commonFunc.DoubleParse(ExpiryDayTextBox.Text) - 1).ToString("yyyy-MM-dd");
                LimitDateLabel.Content = productContainer.유통기한;
            }
            else
            {
                // A goods item that cannot be loaded (null or no rows) keeps the typed day count.
                DataTable dt = GetGoodsListAPI.Request(productContainer.품목인덱스, "", "", "", "");
                string expDate = (dt == null || dt.Rows.Count < 1) ? ExpiryDayTextBox.Text : dt.Rows[0]["hgsLimitDT"].ToString()!;

                // When this write raises ExpiryDayTextBox_TextChanged, that handler calls back
                // with TextMode true, so the nested call takes the typed branch instead of
                // fetching again.
                ExpiryDayTextBox.Text = expDate;

                productContainer.유통기한 = prodDT.AddDays(commonFunc.DoubleParse(ExpiryDayTextBox.Text) - 1).ToString("yyyy-MM-dd");
                LimitDateLabel.Content = productContainer.유통기한;
            }
        }

        private void ScaleState_OnChangeState(object sender, EventArgs e)
        {
            // The first change after setup, or after a revert made by code, is ignored; see
            // FirstWeightToggle.
            if (FirstWeightToggle == 1)
            {
                FirstWeightToggle++;
                return;
            }
            // A real toggle change resets both weights to 0 and copies the toggle text into
            // WEIGHT_TYPE, which gates incoming scale frames.
            WeightTextBox.Text = "0";
            string selectedWeightMode = WeightModeCombo.GetSelectedItemData().ToString();
            SaleTextBox.Text = "0" + selectedWeightMode;
            productContainer.판매중량 = "0";
            productContainer.WEIGHT_TYPE = ScaleState.GetValue().ToString();
            if (productContainer.WEIGHT_TYPE == "연결")
            {
                // If the operator declines to connect, the toggle goes back to its second state
                // and the weight type stays "해제". FirstWeightToggle is reset first, so that revert
                // is ignored.
                if (!ZENMETROMessageBox.Confirm("저울 연결", "저울을 연결하시겠습니까?"))
                {
                    FirstWeightToggle = 1;
                    ScaleState.ToggleState = ZENMETROToggleButton.EState.Second;
                    productContainer.WEIGHT_TYPE = "해제";
                    WeightTextBox.Focus();
                    return;
                }

                Connect_ScaleSerial();
            }
            else
            {
                // If the operator declines to disconnect, the scale is reconnected. The port is
                // closed and the handler removed before Connect_ScaleSerial, so the handler is not
                // attached twice.
                if (!ZENMETROMessageBox.Confirm("저울 연결해제", "저울 연결 해제하시겠습니까?"))
                {
                    FirstWeightToggle = 1;
                    sp_Scale.Close();
                    sp_Scale.DataReceived -= new SerialDataReceivedEventHandler(Lib_serialPort_DataReceived);
                    ScaleState.ToggleState = ZENMETROToggleButton.EState.First;
                    productContainer.WEIGHT_TYPE = "연결";
                    Connect_ScaleSerial();
                    return;
                }
                // A confirmed disconnect closes the port and moves focus to the weight box for
                // manual entry.
                sp_Scale.Close();
                WeightTextBox.Focus();
                sp_Scale.DataReceived -= new SerialDataReceivedEventHandler(Lib_serialPort_DataReceived);
                WeightScaleStatus.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/PImages/MeatInput/스캔OFF.png"));
            }
        }

        private void ScannerState_OnChangeState(object sender, EventArgs e)
        {
            if (FirstScanToggle == 1)
            {
                FirstScanToggle++;
                return;
            }
            // Follows the same pattern as the scale toggle. scannerState only records the toggle
            // text.
            scannerState = ScannerState.GetValue().ToString();
            if (scannerState.Equals("연결"))
            {
                if (!ZENMETROMessageBox.Confirm("스캐너 연결", "스캐너를 연결하시겠습니까?"))
                {
                    FirstScanToggle = 1;
                    ScannerState.ToggleState = ZENMETROToggleButton.EState.Second;
                    return;
                }
                Connect_ScanSerial();
            }
            else
            {
                if (!ZENMETROMessageBox.Confirm("스캐너 연결해제", "스캐너 연결 해제하시겠습니까?"))
                {
                    FirstScanToggle = 1;
                    ScannerState.ToggleState = ZENMETROToggleButton.EState.First;
                    return;
                }
                sp_Scan.Close();
                sp_Scan.DataReceived -= new SerialDataReceivedEventHandler(ScanDataReceivedHandler);
                ScannerStatus.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/PImages/MeatInput/스캔OFF.png"));

            }
        }

        private void DeleteProductButton_Click(object sender, RoutedEventArgs e)
        {
            int selectedRowCount = ProduceGrid.dataGrid.SelectedItems.Count;
            // A copy of the selection, because DoEvents in the loop below lets a grid click change
            // the live collection while it is enumerated.
            IList selectedRow = new ArrayList(ProduceGrid.dataGrid.SelectedItems);
            if (selectedRowCount <= 0)
            {
                ZENMETROMessageBox.Info("정보", "삭제 하실 생산내역을 선택 바랍니다.");
                return;
            }
            if (!ZENMETROMessageBox.Confirm("데이터 삭제", "선택하신 생산내역을 삭제 하시겠습니까?"))
            {
                return;
            }
            ZENMETROProgressBox proBox = new ZENMETROProgressBox();
            proBox.ProgressLB.Content = "생산 데이터 삭제 중입니다.";
            proBox.ProductProgressPB.Maximum = selectedRowCount;
            proBox.ProductProgressPB.Value = 0;
            proBox.Show();
            proBox.ProduceState = ZENMETROProgressBox.EProduceState.IDLE;
            int count = 0;
            int sucCnt = 0;
            int errCnt = 0;
            // Rows are deleted one request at a time. While the progress box is paused, DoEvents
            // keeps the UI responsive until it resumes or stops. STOP skips the remaining rows.
            foreach (var item in selectedRow)
            {
                while (proBox.ProduceState.Equals(ZENMETROProgressBox.EProduceState.PAUSE))
                {
                    System.Windows.Forms.Application.DoEvents();
                }
                if (proBox.ProduceState.Equals(ZENMETROProgressBox.EProduceState.STOP))
                {
                    break;
                }
                DataRowView row = (DataRowView)item;
                string prbIdx = row["prbIdx"].ToString()!;
                Dictionary<string, string>? parseResult = DeleteProductListAPI.Request(prbIdx);
                // A null response counts as one error; otherwise the server's own success and
                // error counts are added.
                if (parseResult == null)
                {
                    errCnt += 1;
                }
                else
                {
                    sucCnt += DataConverter.ToInt(parseResult["sucCnt"]);
                    errCnt += DataConverter.ToInt(parseResult["errCnt"]);
                }
                proBox.ProgressLB.Content = "삭제중(" + (count + 1) + "/" + selectedRowCount + ")";
                proBox.ProductProgressPB.Value = count + 1;
                System.Windows.Forms.Application.DoEvents();
                count += 1;
            }
            proBox.Hide();
            // Deleting products changes the material's remaining weight, so the weight is reloaded
            // before the grid.
            ChangeLestWeight();
            UpdateProduceGrid();
        }
        #endregion
        #region 투입물정보에서 사용
        public bool VaildPrintData(string Layout, string Mode)
        {
            // Checks one rule, chosen by joining layout and mode with "_". Any combination not
            // listed returns false.
            switch (Layout + "_" + Mode)
            {
                case "L1_원료육":
                    if (string.IsNullOrEmpty(inputContainer.투입부모인덱스))
                    {
                        ZENMETROMessageBox.Info("정보", "원료육이 선택되지 않았습니다.");
                        return false;
                    }
                    break;
                case "L1_유통기한":
                    if (DataConverter.ToInt(ExpiryDayTextBox.Text) <= 0)
                    {
                        ZENMETROMessageBox.Info("정보", "소비기한이 올바르지 않습니다.");
                        return false;
                    }
                    break;
                case "L2_중량":
                    // productContainer.중량 holds the weight text set in PrintLabelBtn_Click and
                    // must be above 0.
                    if (double.Parse(productContainer.중량) <= 0)
                    {
                        ZENMETROMessageBox.Info("경고", "중량 값이 0 보다 큰 경우에만 생산하실 수 있습니다!!");
                        return false;
                    }
                    break;
                case "L4_품목":
                    if (string.IsNullOrEmpty(productContainer.품목인덱스))
                    {
                        ZENMETROMessageBox.Info("정보", "품목명이 선택되지 않았습니다.");
                        // A missing goods item also switches the print toggle to "수동발행", which
                        // stops further auto prints.
                        SettingManualPrintToggle.ToggleState = GetStateByToggleText("수동발행", SettingManualPrintToggle);
                        return false;
                    };
                    break;
                default:
                    return false;
            }
            return true;
        }
        #endregion

        private void SetProduceGoodsInfo(string goodsIndex)
        {
            // Fills the goods panel from the first row for the index, showing DBNull fields as
            // empty text. On failure, the panel and productContainer keep their previous values.
            DataTable dt = GetGoodsListAPI.Request(goodsIndex, "", "", "", "")!;
            if (dt == null || dt.Rows.Count < 1)
            {
                ZENMETROMessageBox.Error("품목 정보 조회 실패", "품목을 불러오지 못했습니다.\n다시 시도해주시거나 품목이 존재하는지 확인해주세요!");
                return;
            }
            DataRow row = dt.Rows[0];
            GoodsNameLabel.Content = row["dagNM"].ToString()!;
            FrozenModeLabel.Content = (row["dagFrozenNM"] != DBNull.Value) ? row["dagFrozenNM"].ToString()! : string.Empty; // 유통 방식
            GoodsType.Content = (row["dagKindNM"] != DBNull.Value) ? row["dagKindNM"].ToString()! : string.Empty; // 축종
            productContainer.GoodsType = (row["dagKindNM"] != DBNull.Value) ? row["dagKindNM"].ToString()! : string.Empty; // 축종
            dagGeneralNM.Content = (row["dagGeneralNM"] != DBNull.Value) ? row["dagGeneralNM"].ToString()! : string.Empty; // 주원료사용 여부
            dagFoodNum.Content = (row["hgsFoodNum"] != DBNull.Value) ? row["hgsFoodNum"].ToString()! : string.Empty; // 식품코드
            productContainer.품목인덱스 = row["dagIdx"].ToString()!;
        }

        private void ClearInputForm()
        {
            KindLabel.Content = "";
            OriginLabel.Content = "";
            InputWeightLabel.Content = "";
            LestWeightLabel.Content = "";
            GradeLabel.Content = "";
            GenderLabel.Content = "";
            ImportAgencyLabel.Content = "";
            MaterialPartNameLabel.Content = "";
            AdditionalInfoLabel.Content = "";
        }

        private void ClearProductForm()
        {
            GoodsNameLabel.Content = "";
            GoodsType.Content = "";
            dagGeneralNM.Content = "";
            LimitDateLabel.Content = "";
            FrozenModeLabel.Content = "";
            dagFoodNum.Content = "";
            // The expiry day count and mode return to the saved defaults, not to empty values.
            ExpiryDayTextBox.Text = Manager.Ins.setting.ExpiryDay;
            LimitDTModeToggle.ToggleState = GetStateByToggleText(Manager.Ins.setting.ExpiryDate, LimitDTModeToggle);
        }

        #region 생산 서브 메뉴 버튼
        private void RefreshPageBtn_Click(object sender, RoutedEventArgs e)
        {
            // Refreshing creates a new page instance, so the whole Loaded setup, including opening
            // the ports, runs again.
            MainWindow.MovePage(new MeatLabel());
        }

        private void SetttingSerial_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.MovePage(new SettingSerial());
        }

        private void SetttingPrinter_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.MovePage(new SettingPrinter());
        }

        private void SetttingWeight_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.MovePage(new SettingEmptyWeight());
        }
        #endregion

        #region 라벨 발행 시작
        #region 프린터 연결 확인 및 변경 이벤트
        public void SetupPrinter()
        {
            // Each printer row's device is added to all three printer combos, and the row's slot
            // number selects it in that slot's combo. An empty device leaves the slot at "선택없음"
            // with printer type "없음". Each row's device is then checked for a connection, and its
            // slot icon is updated.
            SettingPrinterDB sdb = new SettingPrinterDB(false);
            DataTable dt = sdb.GetItems();

            LabelPrinter1.AddComboBoxItem("선택없음", "선택없음");
            LabelPrinter2.AddComboBoxItem("선택없음", "선택없음");
            LabelPrinter3.AddComboBoxItem("선택없음", "선택없음");
            productContainer.프린터타입1 = "없음";
            productContainer.프린터타입2 = "없음";
            productContainer.프린터타입3 = "없음";
            LabelPrinter1.SelectValue("선택없음");
            LabelPrinter2.SelectValue("선택없음");
            LabelPrinter3.SelectValue("선택없음");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                string printer_device = row["printer_device"].ToString()!;
                string printer_number = row["printer_number"].ToString()!;
                string printer_type = row["printer_type"].ToString()!;

                LabelPrinter1.AddComboBoxItem(printer_device, printer_device);
                LabelPrinter2.AddComboBoxItem(printer_device, printer_device);
                LabelPrinter3.AddComboBoxItem(printer_device, printer_device);

                string binding = string.IsNullOrEmpty(printer_device) ? "선택없음" : printer_device;

                switch (printer_number)
                {
                    case "1번":
                        printerName1 = binding;
                        LabelPrinter1.SelectValue(printerName1);
                        if(printer_device != "") productContainer.프린터타입1 = printer_type;
                        break;
                    case "2번":
                        printerName2 = binding;
                        LabelPrinter2.SelectValue(printerName2);
                        if (printer_device != "") productContainer.프린터타입2 = printer_type;
                        break;
                    case "3번":
                        printerName3 = binding;
                        LabelPrinter3.SelectValue(printerName3);
                        if (printer_device != "") productContainer.프린터타입3 = printer_type;
                        break;
                }
                UpdatePrinterStatusImage(printer_number, IsPrinterConnected(printer_device));
            }

        }

        private static bool IsPrinterConnected(string printerName)
        {
            // A printer counts as connected when Windows reports it as a valid printer and some
            // Plug and Play device whose caption contains the name has a DeviceID. The name is
            // escaped for the WQL string and its LIKE wildcards, so "Label_1" matches as
            // "Label[_]1". "선택없음" is not a valid printer and returns false.
            PrinterSettings ps = new PrinterSettings { PrinterName = printerName };
            if (ps.IsValid)
            {
                string escapedName = printerName.Replace("\\", "\\\\").Replace("'", "\\'")
                    .Replace("[", "[[]").Replace("_", "[_]").Replace("%", "[%]");
                string query = $"SELECT * FROM Win32_PnPEntity WHERE Caption LIKE '%{escapedName}%'";
                ManagementObjectSearcher searcher = new(query);
                ManagementObjectCollection devices = searcher.Get();
                foreach (ManagementObject device in devices.Cast<ManagementObject>())
                {
                    string? deviceId = device["DeviceID"]?.ToString();
                    if (deviceId != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        private void UpdatePrinterStatusImage(string number, bool isConnected)
        {
            // The ON and OFF images are the same ones used for the scanner and scale icons.
            string imagePath = isConnected
                ? "pack://application:,,,/Resources/PImages/MeatInput/스캔ON.png"
                : "pack://application:,,,/Resources/PImages/MeatInput/스캔OFF.png";
            var statusImages = new Dictionary<string, Image>
    {
        { "1번", PrinterStatus1 }, { "2번", PrinterStatus2 }, { "3번", PrinterStatus3 }
    };
            var printerCombos = new Dictionary<string, ZENMETROComboBox>
    {
        { "1번", LabelPrinter1 }, { "2번", LabelPrinter2 }, { "3번", LabelPrinter3 }
    };
            var info = new Dictionary<string, ZENMETROComboBox>
    {
        { "1번", LabelInfo1 }, { "2번", LabelInfo2 }, { "3번", LabelInfo3 }
    };
            var action = new Dictionary<string, Action>
    {
        { "1번", () => productContainer.프린터타입1 = "없음" },
        { "2번", () => productContainer.프린터타입2 = "없음" },
        { "3번", () => productContainer.프린터타입3 = "없음" }
    };
            if (statusImages.ContainsKey(number))
                statusImages[number].Source = new BitmapImage(new Uri(imagePath));

            // Indexing printerCombos, info and action assumes a known slot number. Any other number throws
            // here even though the icon lookup above is guarded.
            if (!isConnected && printerCombos[number].GetSelectedValue().ToString() != "선택없음")
            {
                // An unreachable printer is cleared from its slot together with its label, and the
                // slot's printer type becomes "없음".
                printerCombos[number].SelectValue("선택없음");
                info[number].SelectValue("선택없음");
                ZENMETROMessageBox.Info($"사용할 수 없는 {number} 프린터입니다.", "프린터 연결을 확인해주세요.");
                action[number]();
            }
        }


        private void PrinterCombo1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Choosing "선택없음" clears the slot's label and printer type. Choosing a device takes
            // the label and type from the printer rows for that device, and the last matching row
            // wins. The connection check afterwards may clear the slot again.
            string selectValue = LabelPrinter1.GetSelectedValue().ToString() ?? "";
            if (selectValue == "선택없음")
            {
                LabelInfo1.SelectValue("선택없음");
                productContainer.프린터타입1 = "없음";
            }
            else
            {
                SettingPrinterDB sdb = new SettingPrinterDB(false);
                DataTable dt = sdb.GetItems();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow row = dt.Rows[i];
                    if (selectValue == row["printer_device"].ToString())
                    {
                        string printer_value = row["printer_label"].ToString()!;
                        string printer_type = row["printer_type"].ToString()!;
                        LabelInfo1.SelectValue(printer_value);
                        productContainer.프린터타입1 = printer_type;
                    }
                }
            }

            UpdatePrinterStatusImage("1번", IsPrinterConnected(selectValue));
        }

        private void PrinterCombo2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same as PrinterCombo1_SelectionChanged, for slot 2.
            string selectValue = LabelPrinter2.GetSelectedValue().ToString() ?? "";
            if (selectValue == "선택없음")
            {
                LabelInfo2.SelectValue("선택없음");
                productContainer.프린터타입2 = "없음";
            }
            else
            {
                SettingPrinterDB sdb = new SettingPrinterDB(false);
                DataTable dt = sdb.GetItems();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow row = dt.Rows[i];
                    if (selectValue == row["printer_device"].ToString())
                    {
                        string printer_value = row["printer_label"].ToString()!;
                        string printer_type = row["printer_type"].ToString()!;
                        LabelInfo2.SelectValue(printer_value);
                        productContainer.프린터타입2 = printer_type;
                    }
                }
            }
            UpdatePrinterStatusImage("2번", IsPrinterConnected(selectValue));
        }

        private void PrinterCombo3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same as PrinterCombo1_SelectionChanged, for slot 3.
            string selectValue = LabelPrinter3.GetSelectedValue().ToString()!;
            if (selectValue == "선택없음")
            {
                LabelInfo3.SelectValue("선택없음");
                productContainer.프린터타입3 = "없음";
            }
            else
            {
                SettingPrinterDB sdb = new SettingPrinterDB(false);
                DataTable dt = sdb.GetItems();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow row = dt.Rows[i];
                    if (selectValue == row["printer_device"].ToString())
                    {
                        string printer_value = row["printer_label"].ToString()!;
                        string printer_type = row["printer_type"].ToString()!;
                        LabelInfo3.SelectValue(printer_value);
                        productContainer.프린터타입3 = printer_type;
                    }
                }
            }
            UpdatePrinterStatusImage("3번", IsPrinterConnected(selectValue));
        }

        private void LabelCombo1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Slot 1's label index; SetNewGoods, reprint and packing read the three slots' indexes
            // in order.
            string selectValue = LabelInfo1.GetSelectedItemData().ToString()!;
            productContainer.라벨인덱스 = selectValue;
        }

        private void LabelCombo2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string selectValue = LabelInfo2.GetSelectedItemData().ToString()!;
            productContainer.라벨인덱스2 = selectValue;
        }

        private void LabelCombo3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string selectValue = LabelInfo3.GetSelectedItemData().ToString()!;
            productContainer.라벨인덱스3 = selectValue;
        }
        #endregion
        /// <summary>
        /// 생산처리 API
        /// </summary>
        private void SetNewGoods(bool isData)
        {
            // Produce and duplicate counts below 1 are raised to 1 before printing.
            if (DataConverter.ToInt(ProduceCountTextBox.Text) <= 0)
            {
                ProduceCountTextBox.Text = "1";
            }
            if (DataConverter.ToInt(DupPrintCountTextBox.Text) <= 0)
            {
                DupPrintCountTextBox.Text = "1";
            }
            // The sale weight is stored in grams as an integer. "kg" is tested first because it
            // also ends in "g". "1.25kg" gives 1250 (fractions of a gram are truncated), "250g"
            // gives 250, and text with neither unit gives 0.
            string weight = SaleTextBox.Text.Trim().ToLower();
            int correctedWeight = 0;
            if (weight.EndsWith("kg"))
            {
                string numericPart = weight.Replace("kg", "").Trim();

                if (double.TryParse(numericPart, out double kgValue))
                {
                    correctedWeight = (int)(kgValue * 1000);
                }
            }
            else if (weight.EndsWith("g"))
            {
                string numericPart = weight.Replace("g", "").Trim();

                if (int.TryParse(numericPart, out int gValue))
                {
                    correctedWeight = gValue;
                }
            }
            productContainer.판매중량 = correctedWeight.ToString();
            productContainer.용도 = HmdLabNMCategory.Tag as string;
            productContainer.단가 = CostTextBox.Text;
            productContainer.판매가 = AmountTextBox.Text;
            string copies;
            // Automatic printing issues one copy per label; manual printing uses the produce
            // count.
            if (SettingManualPrintToggle.GetValue().ToString() == "자동발행")
            {
                copies = "1";
            }
            else
            {
                copies = ProduceCountTextBox.Text;
            }
            ZENMETROComboBox[] printerNames = { LabelPrinter1, LabelPrinter2, LabelPrinter3 };
            string[] printerTypes = { productContainer.프린터타입1, productContainer.프린터타입2, productContainer.프린터타입3 };
            string[] labelIndexes = { productContainer.라벨인덱스, productContainer.라벨인덱스2, productContainer.라벨인덱스3 };

            var labelConfigs = new List<LabelConfig>();
            for (int i = 0; i < 3; i++)
            {
                // A slot is used when it has a printer type and a label index and is not a
                // box-label printer. Box labels are printed only in ProductPackingButton_Click.
                if (printerTypes[i] == "" || labelIndexes[i] == "" || printerTypes[i] == "박스라벨") continue;

                var config = commonFunc.GetLabelConfig(
                    printerNames[i].GetSelectedValue().ToString()!, printerTypes[i], copies, DupPrintCountTextBox.Text, "Y", labelIndexes[i], "");

                if (config != null)
                {
                    labelConfigs.Add(config);
                }
            }
            if (labelConfigs.Count <= 0)
            {
                ZENMETROMessageBox.Info("발행 실패", "프린터 정보와 라벨정보를 확인해주세요.");
                return;
            }
            foreach (var config in labelConfigs)
            {
                // Each usable slot prints the same product and input data, and the grid reloads
                // afterwards.
                commonFunc.PreviewPrintData(isData, "발행", config, productContainer, inputContainer);
            }
            UpdateProduceGrid();
        }


        private void PrintLabelBtn_Click(object sender, RoutedEventArgs e)
        {
            // 중량 is the shown weight, which includes the pack weight.
            productContainer.중량 = WeightTextBox.Text;
            decimal remainingWeight = commonFunc.DecimalParse(LestWeightLabel.Content as string);
            decimal convertWeight = Convert.ToDecimal(WeightTextBox.Text);
            decimal nowWeight = Convert.ToDecimal(commonFunc.GetWeight(convertWeight.ToString(), WeightModeCombo.Tag as string, "kg"));

            if (!isRemainingWeight && remainingWeight < nowWeight)
            {
                ZENMETROMessageBox.Info("잔여중량 확인", "잔여중량이 생산 지시할 중량보다 적습니다.");
                return;
            }

            // ORG_WEIGHT is in grams: "1.25" in kg mode gives "1250", while g mode keeps the text
            // as is.
            if (WeightModeCombo.GetSelectedItemData().ToString() == "kg")
                productContainer.ORG_WEIGHT = commonFunc.RoundParse(commonFunc.DoubleParse(WeightTextBox.Text) * 1000, 2).ToString();
            else
                productContainer.ORG_WEIGHT = WeightTextBox.Text;
            // Checks run in this order: goods item, expiry days, material input, weight, then
            // goods item again. Each failure after the first clears isPrinted, so the SWII-6CS
            // path can try again on a later stable reading.
            if (productContainer.품목인덱스 is null)
            {
                ZENMETROMessageBox.Info("정보", "품목이 선택되지 않았습니다");
                return;
            }
            else if (!VaildPrintData("L1", "유통기한"))
            {
                isPrinted = false;
                return;
            }
            // Before the remaining checks, 원료육유통기한 takes the computed expiry shown in
            // LimitDateLabel.
            productContainer.원료육유통기한 = LimitDateLabel.Content.ToString();
            if (!VaildPrintData("L1", "원료육"))
            {
                isPrinted = false;
                return;
            }
            else if (!VaildPrintData("L2", "중량"))
            {
                isPrinted = false;
                return;
            }
            else if (!VaildPrintData("L4", "품목"))
            {
                isPrinted = false;
                return;
            }
            else
            {
                // After printing, the material's remaining weight and InputNoCombo are refreshed.
                SetNewGoods(true);
                ChangeLestWeight();
            }
        }

        private void PrintRELabelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Reprints each selected grid row. The row's prbIdx and dagKindNM go into
            // productContainer, and each non-box slot prints one copy with "선택재발행". If no slot is
            // usable, the whole reprint stops at the first row.
            ZENMETROProgressBox proBox = new ZENMETROProgressBox { ProduceState = ZENMETROProgressBox.EProduceState.IDLE };
            try
            {
                if (ProduceGrid.dataGrid.SelectedItems.Count == 0)
                {
                    ZENMETROMessageBox.Info("재발행 정보", "재발행할 데이터를 선택해주세요.");
                    return;
                }
                int count = 0;
                int seletedItemCnt = ProduceGrid.dataGrid.SelectedItems.Count;
                int currCnt = 1;
                proBox.ProductProgressPB.Maximum = seletedItemCnt;
                proBox.ProductProgressPB.Value = 0;
                proBox.ProgressLB.Content = "발행중(1/" + seletedItemCnt + ")";
                proBox.Show();
                foreach (var item in ProduceGrid.dataGrid.SelectedItems)
                {
                    proBox.ProgressLB.Content = "발행중(" + currCnt + "/" + seletedItemCnt + ")";
                    DataRowView row = (DataRowView)item;
                    productContainer.재발행인덱스 = row["prbIdx"].ToString()!;
                    productContainer.GoodsType = row["dagKindNM"].ToString()!;
                    ZENMETROComboBox[] printerNames = { LabelPrinter1, LabelPrinter2, LabelPrinter3 };
                    string[] printerTypes = { productContainer.프린터타입1, productContainer.프린터타입2, productContainer.프린터타입3 };
                    string[] labelIndexes = { productContainer.라벨인덱스, productContainer.라벨인덱스2, productContainer.라벨인덱스3 };

                    var labelConfigs = new List<LabelConfig>();
                    for (int i = 0; i < 3; i++)
                    {
                        if (printerTypes[i] == "" || labelIndexes[i] == "" || printerTypes[i] == "박스라벨") continue;

                        var config = commonFunc.GetLabelConfig(
                            printerNames[i].GetSelectedValue().ToString()!, printerTypes[i], "1", DupPrintCountTextBox.Text, "Y", labelIndexes[i], "");

                        if (config != null)
                        {
                            labelConfigs.Add(config);
                        }
                    }
                    if (labelConfigs.Count <= 0)
                    {
                        proBox.Hide();
                        ZENMETROMessageBox.Info("발행 실패", "프린터 정보와 라벨정보를 확인해주세요.");
                        return;
                    }
                    foreach (var config in labelConfigs)
                    {
                        commonFunc.PreviewPrintData(false, "선택재발행", config, productContainer, inputContainer);
                    }
                    System.Windows.Forms.Application.DoEvents();
                    proBox.ProductProgressPB.Value = count + 1;
                    count++;
                    currCnt++;
                }
                proBox.Hide();
            }
            catch (Exception)
            {
                proBox.Hide();
                ZENMETROMessageBox.Error("재발행 실패", "재발행중 문제가 발생했습니다");
            }
        }
        private void ProductPackingButton_Click(object sender, RoutedEventArgs e)
        {
            // Builds one box from the selected rows. Any row already in a box, meaning prbBoxIdx
            // is not "0", stops the whole action before the box request is sent.
            double totalWeight = 0.0;
            string goodsNM = "";
            string goodsFrozenNM = "";
            string goodsOriginNM = "";
            string goodsGradeNM = "";
            string goodsCattleNO = "";
            IList selectedRow = ProduceGrid.dataGrid.SelectedItems;
            int selectedRowCount = selectedRow.Count;
            if (selectedRowCount <= 0)
            {
                ZENMETROMessageBox.Info("박스 구성 실패", "포장 구성할 생산내역을 선택해주세요.");
                return;
            }
            List<string> produceIndexList = new List<string>();
            foreach (var item in selectedRow)
            {
                DataRowView row = (DataRowView)item;
                string produceIdx = row["prbIdx"].ToString()!;
                produceIndexList.Add(produceIdx);
                if (row["prbBoxIdx"].ToString() != "0")
                {
                    ZENMETROMessageBox.Error("박스 구성 실패", "이미 박스 구성 되어있는 상품입니다");
                    return;
                }
                // The prbWeight values are summed to give the box weight.
                totalWeight += Double.Parse(row["prbWeight"].ToString()!);
                // A single row fills boxContainer directly. With several rows, the last row's
                // fields are used and the name becomes the goods name plus " 외 " plus (count − 1)
                // plus "개". Three rows of 1.5, 0.5 and 1.0 give the weight "3 kg(3EA)".
                if (selectedRowCount == 1)
                {
                    boxContainer.상품명 = row["prbGoodsNM"].ToString()!;
                    boxContainer.라벨표기명 = row["prbGoodsNM"].ToString()!;
                    boxContainer.중량 = row["prbWeight"].ToString()!
                        + " kg("
                        + selectedRowCount + "EA)";
                    boxContainer.보관방법 = row["prbFrozenNM"].ToString()!;
                    boxContainer.원산지 = row["prbOriginNM"].ToString()!;
                    boxContainer.등급 = row["prbGradeNM"].ToString()!;
                    boxContainer.이력번호 = row["prbCattleNO"].ToString()!;
                }
                else
                {
                    goodsNM = row["prbGoodsNM"].ToString()!;
                    goodsFrozenNM = row["prbFrozenNM"].ToString()!;
                    goodsOriginNM = row["prbOriginNM"].ToString()!;
                    goodsGradeNM = row["prbGradeNM"].ToString()!;
                    goodsCattleNO = row["prbCattleNO"].ToString()!;
                }

            }
            if (selectedRowCount > 1)
            {
                boxContainer.상품명 = goodsNM + " 외 " + (selectedRowCount - 1) + "개";
                boxContainer.라벨표기명 = goodsNM + " 외 " + (selectedRowCount - 1) + "개";
                boxContainer.중량 = totalWeight + " kg(" + selectedRowCount + "EA)";
                boxContainer.보관방법 = goodsFrozenNM;
                boxContainer.원산지 = goodsOriginNM;
                boxContainer.이력번호 = goodsCattleNO;
                boxContainer.등급 = goodsGradeNM;
            }
            // The box request sends the item count, total weight and product indexes. A null
            // response stops the action before printing.
            Dictionary<string, string>? parseResult = MakeBoxAPI.Request(produceIndexList.Count.ToString(), totalWeight.ToString(), produceIndexList);
            if (parseResult == null)
            {
                ZENMETROMessageBox.Info("박스발행 실패", "박스 구성 실패.");
                return;
            }
            ZENMETROComboBox[] printerNames = { LabelPrinter1, LabelPrinter2, LabelPrinter3 };
            string[] printerTypes = { productContainer.프린터타입1, productContainer.프린터타입2, productContainer.프린터타입3 };
            string[] labelIndexes = { productContainer.라벨인덱스, productContainer.라벨인덱스2, productContainer.라벨인덱스3 };

            var labelConfigs = new List<LabelConfig>();
            for (int i = 0; i < 3; i++)
            {
                // Only box-label slots are used here, the reverse of the product label filter.
                if (printerTypes[i] == "" || labelIndexes[i] == "" || printerTypes[i] != "박스라벨") continue;

                var config = commonFunc.GetLabelConfig(printerNames[i].GetSelectedValue().ToString()!, printerTypes[i], "1", DupPrintCountTextBox.Text, "Y", 
                    labelIndexes[i], "");

                if (config != null)
                {
                    labelConfigs.Add(config);
                }
            }
            if (labelConfigs.Count <= 0)
            {
                ZENMETROMessageBox.Info("발행 실패", "프린터 정보와 라벨정보를 확인해주세요.");
                return;
            }
            // A box label is printed for each selected product and each box-label slot, so two
            // rows with one slot print two labels.
            foreach (var item in selectedRow)
            {
                DataRowView row = (DataRowView)item;
                string produceIdx = row["prbIdx"].ToString()!;
                foreach (var config in labelConfigs)
                {
                    commonFunc.PreviewPrintPackData(config, produceIdx);
                }
            }

            UpdateProduceGrid();
        }
        /// <summary>
        /// Reloads the selected material input and shows its new remaining weight. InputNoCombo is
        /// loaded again for the input's date with the item selected, so the combo labels reflect
        /// the updated weights without duplicate entries. Any failure is ignored.
        /// </summary>
        public void ChangeLestWeight()
        {
            try
            {
                // There is nothing to refresh until a material input has been selected.
                if (inputContainer.투입부모인덱스 == "")
                {
                    return;
                }
                List<Dictionary<string, object>> result = GetMaterialInputListAPI.Request("", "", inputContainer.투입부모인덱스, "")!;
                DataTable dataTable = ParsingGridData(result);
                if (dataTable.Rows.Count <= 0)
                {
                    return;
                }
                DataRow row = dataTable.Rows[0];
                LestWeightLabel.Content = row["imiLestWeightK"];
                SetupInputNoCombo(row["imiDT"].ToString()!, row["imiIdx"].ToString()!);

            }
            catch (Exception)
            {
            }
        }
        #endregion

        private void CostTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            CostTextBox.Text = "";

        }

        private void CostTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {

            // Amouncal reads the weight unit, so the cost box waits until WeightModeCombo has a
            // selection.
            if (WeightModeCombo.GetSelectedItemData() == null) return;
            Amouncal();
        }
    }
}
