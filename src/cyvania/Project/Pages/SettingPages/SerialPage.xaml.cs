/*
 * Stores serial device settings in a database table and lets the user test a live connection with
 * the chosen settings. Seven combo boxes hold the settings, and selecting a grid row copies that
 * row into them. Save inserts a new row when no grid row is selected, or updates the selected
 * row's _id otherwise. Connect reads the same combos, opens the single SerialPort field and
 * streams received bytes as ASCII text into TestTextBox; UnConnect and the Unloaded handler close
 * it. Clearing the form touches only the combos, so the grid selection stays and a later Save
 * still updates that row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using MELBELIO.Scripts.Common;
using cyvania.Controls;
using cyvania.Project.DBControl;

namespace cyvania.Project.Pages.SettingPages
{
    /// <summary>
    /// SerialPage.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SerialPage : Page
    {
        private readonly CommonFunc commonFunc = new CommonFunc();
        /// <summary>
        /// Every grid refresh and every insert, update and delete goes through this one instance.
        /// </summary>
        private readonly SettingSerialDB settingSerialDB = new SettingSerialDB(false);

        /// <summary>
        /// One port object serves the page's whole lifetime: Connect reconfigures and opens it,
        /// UnConnect closes it for reuse, and Unloaded disposes it.
        /// </summary>
        private readonly SerialPort sp = new SerialPort();

        public SerialPage()
        {
            InitializeComponent();
            Manager.Ins.cslog.EventsLog(this.MainForm, this.GetType().Name);

            SetupSerialGrid();

            MakeComboBox();

            // Unloaded is the only place the port is disposed, so leaving the page releases the
            // COM port even if disconnect was never pressed.
            this.Unloaded += Unloaded_event;

        }
        private void SetupSerialGrid()
        {
            // _id gets a zero star width so it takes no space, yet the rows still carry the key
            // that Delete_Serial and Save_Serial read from the selection.
            SerialGrid.AddColumn("인덱스", "_id", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
            SerialGrid.AddColumn("통신 타입", "type", new DataGridLength(1, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SerialGrid.AddColumn("포트 번호", "port", new DataGridLength(1, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SerialGrid.AddColumn("통신 속도", "rate", new DataGridLength(1, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SerialGrid.AddColumn("데이터 비트", "bit", new DataGridLength(1, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SerialGrid.AddColumn("패리티", "parity", new DataGridLength(1, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            SerialGrid.AddColumn("정지 비트", "stop_bit", new DataGridLength(1, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
            // The model column binds to add_data, the field that SerialGrid_OnRowSelect copies
            // back into ModelCombo.
            SerialGrid.AddColumn("모델", "add_data", new DataGridLength(1, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);

            UpdateSerialGrid();
        }
        private void UpdateSerialGrid()
        {
            DataTable dt = settingSerialDB.GetItems();

            // Binding a new DefaultView replaces all rows, so each call rereads the whole table.
            this.SerialGrid.ItemSource = dt.DefaultView;
        }

        private void MakeComboBox()
        {
            GetTypeData();
            GetPort();
            GetRate();
            GetBit();
            GetParity();
            GetStopBit();
            GetModel();
        }

        private void GetTypeData()
        {
            // Every list starts with the placeholder "선택해주세요", which Connect_Serial treats the
            // same as no selection; label and stored value are the same string.
            List<string> _list = new List<string>() { "선택해주세요", "저울", "스캐너", "돈통", "사인패드" , "카드리더기" };

            foreach (var item in _list)
            {
                this.TypeCombo.AddComboBoxItem(item, item);
            }
        }

        private void GetPort()
        {
            // The detected-port list is read once, so ports plugged in later are not marked until
            // the page is rebuilt.
            string[] ports = SerialPort.GetPortNames();

            // Offers COM0 through COM29 whether or not they exist, so settings for an absent
            // device can still be saved. Detected ports get a label suffix but keep the plain name
            // as their value; if COM3 is present, the item reads "COM3 [감지]" and stores "COM3".
            for(int i = 0; i < 30; i++)
            {
                if (ports.Contains($"COM{i}")) 
                { 
                    this.PortCombo.AddComboBoxItem($"COM{i} [감지]", $"COM{i}");
                    continue;
                }

                this.PortCombo.AddComboBoxItem($"COM{i}", $"COM{i}");
            }
        }

        private void GetRate()
        {
            // Baud rates are kept as strings and parsed with int.Parse only in Connect_Serial.
            List<string> _list = new List<string>() { "선택해주세요", "600", "1200", "2400", "4800", "9600", "14400", "19200", "28800", "38400", "56000", "57600", "115200", "128000", "256000" };

            foreach (var item in _list)
            {
                this.RateCombo.AddComboBoxItem(item, item);
            }
        }

        private void GetBit()
        {
            List<string> _list = new List<string>() { "선택해주세요", "5", "6", "7", "8" };

            foreach (var item in _list)
            {
                this.BitCombo.AddComboBoxItem(item, item);
            }
        }

        private void GetParity()
        {
            // commonFunc.GetParityByString turns these names into Parity values when connecting.
            List<string> _list = new List<string>() { "선택해주세요", "Even", "Mark", "None", "Odd", "Space" };

            foreach (var item in _list)
            {
                this.ParityCombo.AddComboBoxItem(item, item);
            }
        }

        private void GetStopBit()
        {
            // "1.5" stays text here; commonFunc.GetStopBitByString maps these strings to StopBits
            // when connecting.
            List<string> _list = new List<string>() { "선택해주세요", "1", "1.5", "2" };

            foreach (var item in _list)
            {
                this.StopBitCombo.AddComboBoxItem(item, item);
            }
        }

        private void GetModel()
        {
            // TypeCombo_SelectionChanged disables this combo for every type except "저울".
            List<string> _list = new List<string>() { "선택해주세요", "CAS플랫폼저울", "CL5200", "SWII-6CS", "CL5100", "EC-D" };

            foreach (var item in _list)
            {
                this.ModelCombo.AddComboBoxItem(item, item);
            }
        }

        /// <summary>
        /// Deletes the first selected row by its _id. With nothing selected, the id stays empty and
        /// DeleteItem is still called with "". Afterwards the grid is reloaded and the form
        /// cleared.
        /// </summary>
        private void Delete_Serial(object sender, RoutedEventArgs e)
        {
            IList _list = SerialGrid.dataGrid.SelectedItems;

            string id = "";

            if(_list.Count > 0)
            {
                DataRowView rowView = (DataRowView)_list[0];
                id = rowView["_id"].ToString();
            }

            settingSerialDB.DeleteItem(id);

            UpdateSerialGrid();
            ClearSerial();
        }


        /// <summary>
        /// Insert versus update is decided by the grid selection, not by the form: an empty id
        /// inserts, and a selected row's _id updates that row.
        /// </summary>
        private void Save_Serial(object sender, RoutedEventArgs e)
        {
            try
            {
                IList _list = SerialGrid.dataGrid.SelectedItems;

                string id = "";

                if (_list.Count > 0)
                {
                    DataRowView rowView = (DataRowView)_list[0];
                    id = rowView["_id"].ToString();
                }

                // An unselected combo yields an empty string rather than null, so the DB calls
                // always receive strings.
                string type = this.TypeCombo.GetSelectedItemData()?.ToString() ?? "";
                string model = this.ModelCombo.GetSelectedItemData()?.ToString() ?? "";
                string port = this.PortCombo.GetSelectedItemData()?.ToString() ?? "";
                string rate = this.RateCombo.GetSelectedItemData()?.ToString() ?? "";
                string bit = this.BitCombo.GetSelectedItemData()?.ToString() ?? "";
                string parity = this.ParityCombo.GetSelectedItemData()?.ToString() ?? "";
                string stopBit = this.StopBitCombo.GetSelectedItemData()?.ToString() ?? "";

                // If GetItem returns any row for this id and type, the save stops with an error
                // saying a device type may be entered only once, and nothing is written.
                DataTable dt = settingSerialDB.GetItem(id, type);
                if (dt != null && dt.Rows.Count > 0)
                {
                    ZENMETROMessageBox.Error("저장실패", "장비타입은 하나만 입력 가능합니다.");
                    return;
                }
                    

                if (string.IsNullOrEmpty(id))
                    settingSerialDB.InsertItem(type, model, port, rate, bit, parity, stopBit);
                else
                    settingSerialDB.UpdateItem(id, type, model, port, rate, bit, parity, stopBit);


                // Success shows only after the insert or update returns; an exception from the DB
                // layer lands in the catch and shows its message instead.
                ZENMETROMessageBox.Success("저장성공", "성공적으로 저장되었습니다.");

                UpdateSerialGrid();
                ClearSerial();
            }
            catch(Exception ex)
            {
                ZENMETROMessageBox.Error("저장실패", "문제가 발생했습니다. " + ex.Message);
            }
        }


        /// <summary>
        /// Resets only the seven combos; the grid selection, and so the id used by Save and Delete,
        /// is left as it is.
        /// </summary>
        private void ClearSerial()
        {
            this.TypeCombo.SelectedClear();
            this.ModelCombo.SelectedClear();
            this.PortCombo.SelectedClear();
            this.RateCombo.SelectedClear();
            this.BitCombo.SelectedClear();
            this.ParityCombo.SelectedClear();
            this.StopBitCombo.SelectedClear();
        }


        /// <summary>
        /// Unlike ClearFormSelect_Click, which only clears the combos, this also reloads the grid
        /// from the database.
        /// </summary>
        private void ClearGridSelect_Click(object sender, RoutedEventArgs e)
        {
            UpdateSerialGrid();
            ClearSerial();
        }


        private void ClearFormSelect_Click(object sender, RoutedEventArgs e)
        {
            ClearSerial();
        }

        /// <summary>
        /// The sender is the clicked row. Each stored column is copied into its combo, the reverse
        /// of the mapping Save_Serial uses.
        /// </summary>
        private void SerialGrid_OnRowSelect(object sender, RoutedEventArgs e)
        {

            if (sender is DataGridRow row && row.Item is DataRowView rowView)
            {
                // Type is set before model. If this selection runs TypeCombo_SelectionChanged,
                // that handler clears ModelCombo for types other than "저울", and the reverse order
                // would erase the model just loaded.
                this.TypeCombo.SelectValue(rowView["type"]);
                this.ModelCombo.SelectValue(rowView["add_data"]);
                this.PortCombo.SelectValue(rowView["port"]);
                this.RateCombo.SelectValue(rowView["rate"]);
                this.BitCombo.SelectValue(rowView["bit"]);
                this.ParityCombo.SelectValue(rowView["parity"]);
                this.StopBitCombo.SelectValue(rowView["stop_bit"]);
            }
        }

        /// <summary>
        /// Only empties the text log; an open port stays open.
        /// </summary>
        private void Clear_Serial(object sender, RoutedEventArgs e)
        {
            TestTextBox.Document.Blocks.Clear();
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first problem with a message: port, then
        /// whether the port is already open, then rate, bit, parity and stop bit. Each check
        /// rejects both an empty value and the placeholder text.
        /// </summary>
        private void Connect_Serial(object sender, RoutedEventArgs e)
        {
            string port = this.PortCombo.GetSelectedItemData()?.ToString() ?? "";
            string rate = this.RateCombo.GetSelectedItemData()?.ToString() ?? "";
            string bit = this.BitCombo.GetSelectedItemData()?.ToString() ?? "";
            string parity = this.ParityCombo.GetSelectedItemData()?.ToString() ?? "";
            string stopBit = this.StopBitCombo.GetSelectedItemData()?.ToString() ?? "";

            if (string.IsNullOrEmpty(port) || port == "선택해주세요")
            {
                ZENMETROMessageBox.Info("정보", " Port를 선택해주세요.");
                return;
            }

            if (sp.IsOpen) 
            { 
                ZENMETROMessageBox.Info("정보", "이미 연결되어있습니다."); 
                return; 
            }

            if (string.IsNullOrEmpty(rate) || rate == "선택해주세요")
            {
                ZENMETROMessageBox.Info("정보", " Rate를 선택해주세요.");
                return;
            }

            if (string.IsNullOrEmpty(bit) || bit == "선택해주세요")
            {
                ZENMETROMessageBox.Info("정보", " Bit를 선택해주세요.");
                return;
            }

            if (string.IsNullOrEmpty(parity) || parity == "선택해주세요")
            {
                ZENMETROMessageBox.Info("정보", " Parity를 선택해주세요.");
                return;
            }

            if (string.IsNullOrEmpty(stopBit) || stopBit == "선택해주세요")
            {
                ZENMETROMessageBox.Info("정보", " StopBit를 선택해주세요.");
                return;
            }


            // The IsOpen check above guarantees these settings are applied only while the port is
            // closed. ReadTimeout of 500 ms bounds each Read in the receive handler.
            sp.PortName = port;
            sp.BaudRate = int.Parse(rate);
            sp.DataBits = int.Parse(bit);
            sp.Parity = commonFunc.GetParityByString(parity);
            sp.StopBits = commonFunc.GetStopBitByString(stopBit);
            sp.ReadTimeout = 500;

            try
            {
                // The handler is attached only after Open succeeds and the connection line is
                // written, so no received data can appear before that line.
                sp.Open();
                TestTextBox.AppendText("[연결정보 / " + sp.PortName + " / " + sp.BaudRate.ToString() + " / " + sp.DataBits.ToString() + " / " + sp.Parity.ToString() + " / " + sp.StopBits.ToString() + " ]\n");
                sp.DataReceived += Lib_serialPort_DataReceivedScan;

            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex);

                ZENMETROMessageBox.Error("연결실패", "잠시후 다시 시도해주세요.");
                // Detaching and closing leave the port closed, so Connect can be tried again.
                sp.DataReceived -= Lib_serialPort_DataReceivedScan;
                sp.Close();

            }
        }

        /// <summary>
        /// SerialPort raises DataReceived on a worker thread rather than the UI thread, so the text
        /// box is touched only through Dispatcher.BeginInvoke.
        /// </summary>
        private void Lib_serialPort_DataReceivedScan(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                if (sp.IsOpen)
                {
                    try
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            byte[] buffer = new byte[1024];
                            // Reads at most 1024 bytes per event, and each read is logged as its
                            // own line. For example, 1500 buffered bytes could show up as a
                            // 1024-byte line followed by a 476-byte line.
                            int bytesRead = sp.Read(buffer, 0, buffer.Length);
                            ms.Write(buffer, 0, bytesRead);

                            // Encoding.ASCII turns bytes above 127 into '?', so non-ASCII output
                            // from the device appears altered.
                            string receivedText = System.Text.Encoding.ASCII.GetString(ms.ToArray());
                            System.Console.WriteLine(receivedText);
                            // BeginInvoke queues the append without waiting for the UI thread, so
                            // this handler returns at once.
                            Dispatcher.BeginInvoke((Action)(() =>
                            {
                                TestTextBox.AppendText(receivedText + "\n");
                                TestTextBox.ScrollToEnd();
                            }));

                        }


                    }
                    catch (System.Exception ex)
                    {
                        Console.WriteLine(ex);

                    }
                }
            }
            catch (TimeoutException)
            {
                // This handler detaches itself and closes the port, ending the session without the
                // disconnect line that UnConnect writes.
                sp.DataReceived -= Lib_serialPort_DataReceivedScan;
                sp.Close();
            }
        }

        private void UnConnect_Serial(object sender, RoutedEventArgs e)
        {
            UnConnect();
        }

        /// <summary>
        /// Does nothing when the port is not open. Otherwise it detaches the handler, logs the
        /// settings in use, then closes the port, leaving it ready for another Connect.
        /// </summary>
        private void UnConnect()
        {
            if (!sp.IsOpen)
                return;

            sp.DataReceived -= Lib_serialPort_DataReceivedScan;
            TestTextBox.AppendText("[연결해제 / " + sp.PortName + " / " + sp.BaudRate.ToString() + " / " + sp.DataBits.ToString() + " / " + sp.Parity.ToString() + " / " + sp.StopBits.ToString() + " ]\n");
            sp.Close();
        }

        /// <summary>
        /// Close is called whether or not a connection was made, then the port is disposed and the
        /// handler removed.
        /// </summary>
        private void Unloaded_event(object sender, RoutedEventArgs e)
        {
            sp.Close();
            sp.Dispose();
            sp.DataReceived -= Lib_serialPort_DataReceivedScan;
        }

        /// <summary>
        /// Only the type "저울" enables ModelCombo. Any other type, including the placeholder or no
        /// selection, clears and disables it, so Save_Serial then reads no model.
        /// </summary>
        private void TypeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string type = this.TypeCombo.GetSelectedItemData()?.ToString() ?? "";

            if (type != "저울")
            {
                ModelCombo.SelectedClear();
                ModelCombo.IsEnabled = false;
            }
            else
                ModelCombo.IsEnabled = true;

        }
    }
}
