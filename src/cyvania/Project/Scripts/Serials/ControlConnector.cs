/*
 * Serial connection that opens a port, polls it for incoming text and reconnects on its own after
 * failures. Connect stores the port settings so the 2-second timer can reuse them. A failed open
 * or a read error starts that timer, whose handler closes the port, reopens it and restarts the
 * timer until an open succeeds. StopSerial detaches the handler before closing, so later failures
 * no longer reconnect.
 */
using System;
using System.IO.Ports;
using System.Threading.Tasks;
using System.Timers;

namespace cyvania.Project.Scripts.Serials
{
	public class ControlConnector
	{
		private string _port;
		private int _baudrate;
		private int _dataBits;
		private System.Timers.Timer ReconnectionTimer { get; set; }

		public delegate void ReceivedControl(string command);
		public event ReceivedControl OnReceiveControl = (t) => { };

		public delegate void ConnectMethod();
		public event ConnectMethod OnConnectMethod = () => { };

		public delegate void DisConnectMethod();
		public event DisConnectMethod OnDisConnectMethod = () => {};

		public SerialPort Port { get; private set; } = null;
		private Parity _parity = Parity.None;
		private StopBits _stopbit = StopBits.One;
		public string PortName { get; private set; } = "";

		public ControlConnector()
		{
			ReconnectionTimer = new Timer(2000);
			ReconnectionTimer.Elapsed += Reconnect;
		}

		public void StopSerial()
		{
			ReconnectionTimer.Elapsed -= Reconnect;
			Disconnect();
		}

		/// <summary>
		/// Runs synchronously and returns an already finished task: true only when the port opened,
		/// with the disconnect event raised on each failed attempt.
		/// </summary>
		public Task<bool> Connect(string port, int baudrate = 9600, int dataBits = 8, Parity parity = Parity.None, StopBits stopbit = StopBits.One)
		{
			PortName = port;
			_port = port;
			_baudrate = baudrate;
			_dataBits = dataBits;
			_parity = parity;
			_stopbit = stopbit;
			Port = new SerialPort(port, baudrate, parity, dataBits, stopbit)
			{
				ReadTimeout = 1000
			};
			try
			{
				Port.Open();
				if (Port.IsOpen)
				{
					ReconnectionTimer.Stop();
					try
					{
						// Bytes buffered before this open are dropped so they are not delivered as
						// a command.
						Port.DiscardInBuffer();
						Port.DiscardOutBuffer();
					}
					catch { }

					Communicate();
				}
				else
				{
					ReconnectionTimer.Start();
					OnDisConnectMethod.Invoke();
					return Task.FromResult(false);
				}

				Console.WriteLine(port + " 저울 연결 성공");
				return Task.FromResult(Port.IsOpen);
			}
			catch
			{
				ReconnectionTimer.Start();
				Console.WriteLine(port + " 저울 연결 실패");
				OnDisConnectMethod.Invoke();
				return Task.FromResult(false);
			}
		}

		public void Disconnect()
		{
			try
			{
				Port?.Close();
			}
			catch { }
		}

		private async void Reconnect(object sender, EventArgs e)
		{
			ReconnectionTimer.Stop();
			await Task.Delay(500);
			Disconnect();
			await Task.Delay(500);
			bool isOpen = await Connect(_port, _baudrate, _dataBits, _parity, _stopbit);
			if (isOpen)
			{
				ReconnectionTimer.Stop();
			}
			else
			{
				// Connect has already raised the disconnect event for this failed attempt.
				ReconnectionTimer.Start();
			}
		}

		/// <summary>
		/// Each pass waits 10 ms, reads what has arrived and calls itself again; the await hands
		/// control back first, so calls do not pile up on the stack. The connect event therefore
		/// fires about every 10 ms, not once. A read error ends the loop and starts the
		/// reconnection timer.
		/// </summary>
		private async void Communicate()
		{
			try
			{
				await Task.Delay(10);

				string data = Port.ReadExisting();

				if(string.IsNullOrEmpty(data))
				{
					Communicate();
					OnConnectMethod.Invoke();

					return;
				}

				Console.WriteLine(DateTime.Now.ToString() + " " + string.Join(",", data));

				OnReceiveControl.Invoke(data);
				Communicate();

				OnConnectMethod.Invoke();
			}
			catch (Exception ex)
			{
				try
				{
					Port.DiscardInBuffer();
					Port.DiscardOutBuffer();
				}
				catch { }

				Console.WriteLine(ex);
				ReconnectionTimer.Start();
			}
		}

		/// <summary>
		/// Returns false when the write fails, such as on a closed or missing port.
		/// </summary>
		public bool SendCommand(string command)
		{
			try
			{
				Port.Write(command);
				return true;
			}
			catch
			{
				return false;
			}
		}

	}
}
