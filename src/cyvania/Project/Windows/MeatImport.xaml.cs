/*
 * Runs a WPF window for registering a meat import: the user looks up a cattle trace number, picks
 * a supplier and an item from searchable grids, enters weights and cost, and submits. On load, the
 * grids and the kind, origin, gender and grade combos are filled from the REST request classes. An
 * optional serial scanner fills the trace-number box from a worker thread through the dispatcher.
 * The search button's Tag holds the lookup result, and import is refused unless it reads "성공".
 * After a successful import, an empty BarCD clears the form for the next entry, while a non-empty
 * one also registers material input and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MELBELIO;
using MELBELIO.Library.DataValidation;
using MELBELIO.RESTAPI;
using cyvania.Controls;

namespace cyvania.Project.Windows
{
    /// <summary>
    /// MeatImport.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MeatImport : Window
    {
        /// <summary>
        /// Barcode handed in by the caller, shown on the label and sent with the import; an empty
        /// value selects the clear-and-stay path after a successful import.
        /// </summary>
        public string BarCD = "";

        /// <summary>
        /// Set only in the constructor and may be null, in which case no scan handler is attached.
        /// </summary>
        private readonly SerialPort Sp_Scan;
        /// <summary>
        /// True when the last scanned piece ended its line (CR or LF), so the next piece starts a
        /// new trace number instead of continuing the one in the text box.
        /// </summary>
        private bool scanEnded = true;
        /// <summary>
        /// sp_Scan and barCD are optional, so the window also works with no scanner and no barcode.
        /// </summary>
        public MeatImport(SerialPort sp_Scan = null, string barCD = "")
        {
            InitializeComponent();
            Manager.Ins.cslog.EventsLog(MainForm, this.GetType().Name);
            BarCD = barCD;
            barCodeLabel.Content = barCD;

            // The combos and grids are filled on Loaded rather than in the constructor, behind a
            // loading modal.
            this.Loaded += async (sender, e) =>
            {
                this.PageLoadingModal.Visibility = Visibility.Visible;

                // Awaiting here yields to the dispatcher so the modal can be drawn before the
                // blocking requests below run on the UI thread.
                await Task.Delay(100);

                ValueValidator.RegisterValidOnlyNumber(this.ImportWeightTextBox);
                ValueValidator.RegisterValidOnlyNumber(this.WeightTextBox);
                ValueValidator.RegisterValidOnlyInteger(this.CostTextBox);
                ValueValidator.RegisterValidOnlyInteger(this.PriceTextBox);

                SetupGrid();
                UpdateCompanyGrid();
                UpdateGoodsGrid();
                SetupKindCombo();
                SetupOriginCombo();
                SetupGenderCombo();
                // Empty kind and origin give the initial grade list; Combo_SelectionChanged
                // reloads it once a selection exists.
                SetupGradeCombo("", "");

                this.PageLoadingModal.Visibility= Visibility.Hidden;
            };

            // Detaching on unload stops a shared port from calling into a window that is gone.
            this.Unloaded += (s, e) =>
            {
                if (sp_Scan != null)
                {
                    Sp_Scan.DataReceived -= ScanDataReceivedHandler;
                }
            };


            Sp_Scan = sp_Scan;
            if (sp_Scan != null)
            {
                Sp_Scan.DataReceived += ScanDataReceivedHandler;
            }
        }

        private void Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           // The grade list depends on both kind and origin, so either change rebuilds it from the
           // current pair.
           string kindText = this.KindCombo.GetSelectedItemText();
            string originText = this.OriginCombo.GetSelectedItemText();

            SetupGradeCombo(kindText, originText);
        }
        
        private void SetupKindCombo()
        {
            this.KindCombo.ClearItems();
            
            // Each code-list combo reads the adcKey and adcVal columns; a null result leaves the
            // combo empty after ClearItems.
            DataTable resultData = GetCodeListAPI.Request("축종");
            if (resultData == null) return;
            
            foreach (DataRow row in resultData.Rows)
            {
                this.KindCombo.AddComboBoxItem(row["adcKey"].ToString(), row["adcVal"].ToString());
            }
        }
        private void SetupOriginCombo()
        {
            this.OriginCombo.ClearItems();
            
            DataTable resultData = GetCodeListAPI.Request("원산지");
            if (resultData == null) return;
            
            foreach (DataRow row in resultData.Rows)
            {
                this.OriginCombo.AddComboBoxItem(row["adcKey"].ToString(), row["adcVal"].ToString());
            }
        }        
        private void SetupGenderCombo()
        {
            this.GenderCombo.ClearItems();
            
            DataTable resultData = GetCodeListAPI.Request("성별");
            if (resultData == null)
            {
                return;
            }
            foreach (DataRow row in resultData.Rows)
            {
                this.GenderCombo.AddComboBoxItem(row["adcKey"].ToString(), row["adcVal"].ToString());
            }
        }

        private void SetupGradeCombo(string kind, string origin)
        {
            this.GradeCombo.ClearItems();

            // A null result is replaced with an empty table, so the grade combo ends up cleared
            // rather than holding stale grades.
            DataTable resultData = GetCattleGradeAPI.Request(kind, origin) ?? new DataTable();
            foreach (DataRow row in resultData.Rows)
            {
                this.GradeCombo.AddComboBoxItem(row["adcKey"].ToString(), row["adcVal"].ToString());
            }
        }
        /// <summary>
        /// Runs on the serial port's worker thread, not the UI thread, so it touches no controls
        /// directly.
        /// </summary>
        private void ScanDataReceivedHandler(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // If the port has closed, the handler detaches itself and closes the port instead
                // of reading.
                if (Sp_Scan.IsOpen)
                {
                    try
                    {
                        MemoryStream data = new MemoryStream();
                        byte[] buffer = new byte[1024];
                        // Reads at most 1024 bytes, only what is buffered now, so one scan may
                        // arrive as several pieces.
                        int count = Sp_Scan.Read(buffer, 0, 1024);
                        data.Write(buffer, 0, count);
                        string readLine = Encoding.ASCII.GetString(data.ToArray());

                        // DataReceived is raised on a serial-port worker thread, so the text box
                        // update has to be marshalled to the UI thread. A single Read returns only
                        // the bytes available at that moment, so one scan may arrive over more
                        // than one event: the pieces are joined until one ends the line.
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if(!string.IsNullOrEmpty(readLine))
                            {
                                // Example: pieces "0021" then "23456\r" give "0021" (scanEnded was
                                // true), then "002123456\r" (appended, since the first piece left
                                // scanEnded false). A following piece "\n0031" starts fresh and
                                // trims to "0031".
                                string text = scanEnded ? readLine.TrimStart('\r', '\n') : this.CattleNoTextBox.Text + readLine;
                                // Recomputed from each piece, so a lone "\n" sets it true while
                                // its trimmed text "" leaves the box unchanged.
                                scanEnded = readLine.EndsWith("\r") || readLine.EndsWith("\n");
                                if(text != "")
                                    this.CattleNoTextBox.Text = text;
                            }

                        }), null);
                    }
                    catch (Exception ex) { Console.WriteLine(ex); }
                }
                else
                {
                    Sp_Scan.DataReceived -= ScanDataReceivedHandler;
                    Sp_Scan.Close();
                }
            }
            catch (TimeoutException)
            {
                Sp_Scan.DataReceived -= ScanDataReceivedHandler;
                Sp_Scan.Close();
            }
        }

        private void SetupGrid()
        {
            // The index columns have zero star width and are hidden but still bound, so
            // ImportButton_Click can read hmcIdx and dagIdx from the selected rows.
            this.CompanyGrid.AddColumn("인덱스", "hmcIdx", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            this.CompanyGrid.AddColumn("거래처명", "hmcNM", new DataGridLength(25, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            this.CompanyGrid.AddColumn("사업자번호", "hmcCorpNUM", new DataGridLength(15, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            this.CompanyGrid.AddColumn("대표자명", "hmcActiveStaff", new DataGridLength(15, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);

            this.GoodsGrid.AddColumn("인덱스", "dagIdx", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            this.GoodsGrid.AddColumn("품목명", "dagNM", new DataGridLength(1, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            this.GoodsGrid.AddColumn("품목코드", "dagCD", new DataGridLength(1, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            this.GoodsGrid.AddColumn("보관", "dagFrozenNM", new DataGridLength(1, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
        }

        /// <summary>
        /// Called from the UI thread, so these Invoke calls run at once; the request itself blocks
        /// that thread between them.
        /// </summary>
        private void UpdateCompanyGrid()
        {
            this.Dispatcher.Invoke(new Action(() => { this.PageLoadingModal.Visibility = Visibility.Visible; }));
            // Filters by the supplier name and number boxes; a null result becomes an empty table
            // so the grid is emptied.
            DataTable result = GetCompanyAPI.Request(this.AgencyTextBox.Text, this.AgencyNUMTextBox.Text) ?? new DataTable();
            this.CompanyGrid.ItemSource = result.DefaultView;
            this.Dispatcher.Invoke(new Action(() => { this.PageLoadingModal.Visibility = Visibility.Hidden; }));
        }

        /// <summary>
        /// Unlike the company refresh, this awaits a short delay after showing the modal so it can
        /// be drawn before the blocking request.
        /// </summary>
        private async void UpdateGoodsGrid()
        {
            this.Dispatcher.Invoke(new Action(() => { this.PageLoadingModal.Visibility = Visibility.Visible; }));
            await Task.Delay(50);
            DataTable result = GetGoodsListAPI.Request("", "", "", this.GoodsNMTextBox.Text, this.GoodsCDTextBox.Text) ?? new DataTable();
            this.GoodsGrid.ItemSource = result.DefaultView;
            this.Dispatcher.Invoke(new Action(() => { this.PageLoadingModal.Visibility = Visibility.Hidden; }));
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void PrevCompanyGridPage_Click(object sender, RoutedEventArgs e)
        {
            this.CompanyGrid.PrevPage();
        }

        private void NextCompanyGridPage_Click(object sender, RoutedEventArgs e)
        {
            this.CompanyGrid.NextPage();
        }

        private void PrevGoodsGridPage_Click(object sender, RoutedEventArgs e)
        {
            this.GoodsGrid.PrevPage();
        }

        private void NextGoodsGridfPage_Click(object sender, RoutedEventArgs e)
        {
            this.GoodsGrid.NextPage();
        }

        /// <summary>
        /// Fires for every keystroke in either supplier box, each time issuing a new request.
        /// </summary>
        private void AgencyTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateCompanyGrid();
        }

        private void GoodsTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateGoodsGrid();
        }

        private void SearchCattleNoButton_Click(object sender, RoutedEventArgs e)
        {
            // An empty box shows an info message and leaves the Tag unchanged.
            if(this.CattleNoTextBox.Text == "")
            {
                ZENMETROMessageBox.Info("정보","개체 조회 하실 이력번호를 입력해주세요.!!");
                return;
            }
            var cattle_info = GetCommonCattleInfoAPI.Request(this.CattleNoTextBox.Text);
            // Any result not marked "VALID", or a null result, sets the Tag to "실패", which blocks
            // import.
            if (cattle_info == null || cattle_info["isValid"] != "VALID")
            {
                ZENMETROMessageBox.Error("조회 실패", "올바르지 못한 이력번호입니다.!");
                this.SearchCattleNoButton.Tag = "실패";
                return;
            }
            
            string kind = cattle_info["CommonCattleInfo_Kind"];
            string origin = cattle_info["CommonCattleInfo_Origin"];
            string grade = cattle_info["CommonCattleInfo_Grade"];
            string gender = cattle_info["CommonCattleInfo_Gender"];

            // The four combos are selected by the text values from the lookup.
            this.KindCombo.SelectItem(kind);
            this.OriginCombo.SelectItem(origin);
            this.GradeCombo.SelectItem(grade);
            this.GenderCombo.SelectItem(gender);

            ZENMETROMessageBox.Success("조회 성공", "성공적으로 개체 조회 되었습니다!!");

            // Only this line sets the "성공" Tag that ImportButton_Click requires.
            this.SearchCattleNoButton.Tag = "성공";
        }

        private void CattleNoTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any edit to the trace number, typed or scanned, invalidates the last lookup, so
            // import needs a fresh search for the number now shown.
            this.SearchCattleNoButton.Tag = "실패";
        }
        /// <summary>
        /// Price is cost times import weight, each floored at 0; for example, weight 2.5 and cost
        /// 10000 give 25000.
        /// </summary>
        private void CostTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            double weight = DataConverter.ToDouble(this.ImportWeightTextBox.Text);
            double cost = DataConverter.ToDouble(this.CostTextBox.Text);

            if (weight <= 0) weight = 0;
            if (cost <= 0) cost = 0;

            this.PriceTextBox.Text = (cost * weight).ToString();
        }
        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            // The checks below run in order and stop at the first failure: lookup done, import
            // weight above 0, a supplier selected, an item selected.
            if(this.SearchCattleNoButton.Tag as string != "성공")
            {
                ZENMETROMessageBox.Info("정보", "개체 조회를 실행해주세요.");
                return;
            }

            // Uses TryParse, so non-numeric text is rejected here with the same message as a value
            // of 0 or less.
            if (!double.TryParse(this.ImportWeightTextBox.Text, out double importWeightInput) || importWeightInput <= 0)
            {
                ZENMETROMessageBox.Info("정보", "입고하실 중량이 0 이하일수는 없습니다.");
                return;
            }

            if (this.CompanyGrid.dataGrid.SelectedItems.Count <= 0)
            {
                ZENMETROMessageBox.Info("정보", "입고하실 매입 거래처를 선택해주세요.");
                return;
            }

            if (this.GoodsGrid.dataGrid.SelectedItems.Count <= 0)
            {
                ZENMETROMessageBox.Info("정보", "입고하실 품목명을 선택해주세요.");
                return;
            }

            var companyItems = this.CompanyGrid.dataGrid.SelectedItems;
            string companyItem_hmcIdx = "";
            // Each loop keeps the last selected row's index, so with several rows selected only
            // one is sent.
            foreach (DataRowView row in companyItems)
            {
                companyItem_hmcIdx = row["hmcIdx"].ToString();
            }

            var goodsItems = this.GoodsGrid.dataGrid.SelectedItems;
            string goodsItem_dagIdx = "";
            foreach (DataRowView row in goodsItems)
            {
                goodsItem_dagIdx = row["dagIdx"].ToString();
            }

            try
            {

                // The original weight may be empty or invalid; it is floored at 0 and not
                // rejected.
                double weightValue = DataConverter.ToDouble(this.WeightTextBox.Text);
                if (weightValue < 0)
                {
                    weightValue = 0;
                }
                double importWeightValue = DataConverter.ToDouble(this.ImportWeightTextBox.Text);
                if (importWeightValue < 0)
                {
                    importWeightValue = 0;
                }
                string hmcIdx = companyItem_hmcIdx;
                string hgdIdx = goodsItem_dagIdx;
                string hgdBARCODENO = this.CattleNoTextBox.Text;
                // Both weights are multiplied by 1000 before sending; for example, 1.25 becomes
                // "1250".
                string hgdOrigWeight = (weightValue * 1000).ToString();
                string hgdWeight = (importWeightValue * 1000).ToString();
                string dtinoutDT = this.ImportDateInput.GetDateBy_yyyy_MM_dd();
                // The lot fields reuse the item index, trace number and weights already computed;
                // only the lot date comes from a separate input.
                string hgdIdx_lot = hgdIdx;
                string hgdBARCODENO_lot = hgdBARCODENO;
                string hgdOrigWeight_lot = hgdOrigWeight;
                string hgdWeight_lot = hgdWeight;
                string dtinoutDT_lot = this.LimitDateInput.GetDateBy_yyyy_MM_dd();
                string hgdCountry = this.OriginCombo.GetSelectedItemText();
                string hgdLCDNM = this.GradeCombo.GetSelectedItemText();
                // Both country fields come from the same origin combo text.
                string hggCountry = this.OriginCombo.GetSelectedItemText();
                string gender = this.GenderCombo.GetSelectedItemText();

                var resultData = SetImportListAPI.Request(
                    hmcIdx,
                    dtinoutDT,
                    hgdIdx_lot,
                    hgdBARCODENO_lot,
                    hgdOrigWeight_lot, hgdWeight_lot,
                    this.CostTextBox.Text,this.PriceTextBox.Text, dtinoutDT_lot,
                    hgdCountry, hgdLCDNM, hggCountry, gender,
                    "","",
                    this.BarCD
                    );

                // Any reply without msg "REGIST-COMPLETE", including null, shows a failure and
                // keeps the form as entered.
                if (resultData == null || resultData["msg"] != "REGIST-COMPLETE")
                {
                    ZENMETROMessageBox.Error("입고 실패", "잠시후 다시 시도해주세요.");
                    return;
                }
                else
                {
                    // With no barcode the form is cleared for another entry and the window stays
                    // open.
                    if(this.BarCD == "")
                    {
                        ZENMETROMessageBox.Success("입고 성공", "성공적으로 입고처리 되었습니다.");
                        ClearData();
                    }
                    else
                    {
                        // With a barcode, the new record's idx from the reply is passed on as a
                        // single-item material input and the window closes.
                        List<string> idxs = new List<string>
                        {
                            resultData["idx"].ToString()
                        };
                        SetMaterialInputAPI.Request(idxs, "단일");

                        ZENMETROMessageBox.Success("입고 성공", "바코드를 다시 스캔해주세요.");
                        this.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                ZENMETROMessageBox.Error("ERROR", ex.Message);
            }
        }
        /// <summary>
        /// Handlers are detached while both item boxes are cleared, so clearing does not fire two
        /// searches; the grid is refreshed once afterward.
        /// </summary>
        private void ClearPart()
        {
            this.GoodsNMTextBox.TextChanged -= GoodsTextBox_TextChanged;
            this.GoodsCDTextBox.TextChanged -= GoodsTextBox_TextChanged;

            this.GoodsNMTextBox.Text = "";
            this.GoodsCDTextBox.Text = "";
            
            this.GoodsNMTextBox.TextChanged += GoodsTextBox_TextChanged;
            this.GoodsCDTextBox.TextChanged += GoodsTextBox_TextChanged;

            UpdateGoodsGrid();
        }
        /// <summary>
        /// Same pattern as ClearPart for the supplier boxes, ending in one company grid refresh.
        /// </summary>
        private void ClearCompany()
        {
            this.AgencyTextBox.TextChanged -= AgencyTextBox_TextChanged;
            this.AgencyNUMTextBox.TextChanged -= AgencyTextBox_TextChanged;

            this.AgencyTextBox.Text = "";
            this.AgencyNUMTextBox.Text = "";

            this.AgencyTextBox.TextChanged += AgencyTextBox_TextChanged;
            this.AgencyNUMTextBox.TextChanged += AgencyTextBox_TextChanged;

            UpdateCompanyGrid();
        }
        private void ClearData()
        {
            ClearPart();
            ClearCompany();
            // Clearing this box fires CattleNoTextBox_TextChanged, which sets the Tag to "실패"
            // before it is set to "" below; either value blocks import.
            this.CattleNoTextBox.Text = "";
            this.ImportWeightTextBox.Text = "";
            this.CostTextBox.Text = "";
            this.PriceTextBox.Text = "";
            this.WeightTextBox.Text = "";
            this.SearchCattleNoButton.Tag = "";
            // Both dates go back to today, ready for the next entry.
            this.ImportDateInput.SelectToday(true);
            this.LimitDateInput.SelectToday(true);
        }
    }
}
