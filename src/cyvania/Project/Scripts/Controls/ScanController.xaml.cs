/*
 * Runs a serial barcode scanner as a page. The constructor stores the port settings, registers
 * this page with the caller through EventManager, and builds a SerialPort without opening it.
 * Start opens the port. Each DataReceived callback reads whatever text is buffered and raises
 * "OnScanBarcode" with that text, the device name and the MAC. Reconnect rebuilds and reopens the
 * port only when it is closed.
 */
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;

namespace cyvania.Project.Scripts.Controls
{
    /// <summary>
    /// Interaction logic for ScanController.xaml
    /// </summary>
    public partial class ScanController : Page
    {
        private SerialPort port;

        private readonly string deviceName = "";
        private readonly string mac = "";
        private readonly string serialPort = "";
        private readonly int baudRate = 9600;
        private readonly Parity parity = Parity.None;
        private readonly int dataBits = 8;
        private readonly StopBits stopBits = StopBits.One;

        public ScanController(object callerClass, string deviceName, string mac, string serialPort, int baudRate = 9600,
            Parity parity = Parity.None, int dataBits = 8, StopBits stopBits = StopBits.One)
        {
            InitializeComponent();
            EventManager.RegisterCallEvent(this, callerClass);

            this.deviceName = deviceName;
            this.mac = mac;
            this.serialPort = serialPort;
            this.baudRate = baudRate;
            this.parity = parity;
            this.dataBits = dataBits;
            this.stopBits = stopBits;
            // The port is only built here, so a caller must still call Start to open it.
            Connect();
        }

        private void Connect()
        {
            // On the first call port is null; later calls close the previous port before a new one
            // replaces it.
            port?.Close();
            port = new SerialPort(serialPort, baudRate, parity, dataBits, stopBits)
            {
                ReadTimeout = 100,
                WriteTimeout = 100
            };
            port.DataReceived += DataReceivedHandler;
        }

        public void Reconnect()
        {
            if (!IsOpen())
            {
                Connect();
                // Connect only builds the port, so Start is needed to open it again.
                Start();
            }
        }

        public void Start()
        {
            try
            {
                port.Open();
            }
            catch (Exception e)
            {
                // An open failure is only printed, which leaves IsOpen false so a later Reconnect
                // can retry.
                Console.WriteLine(e.Message);
            }
        }

        public void Stop()
        {
            port.Close();
        }

        public bool IsOpen()
        {
            return port.IsOpen;
        }

        public string GetPort()
        {
            return serialPort;
        }

        private void DataReceivedHandler(
                    object sender,
                    SerialDataReceivedEventArgs e)
        {
            SerialPort sp = (SerialPort)sender;
            // ReadExisting returns all text buffered so far, which may be part of one barcode or
            // several.
            string recvData = sp.ReadExisting();
            EventManager.CallEvent(this, "OnScanBarcode", new object[] { recvData, deviceName, mac });
        }
    }
}
