/*
 * Turns foot-pedal presses into preview and acquisition commands by polling every 100 ms. Each
 * tick reads either the modem status lines of the selected serial port or the buttons of a
 * joystick through the Windows multimedia API. Every input is compared with its stored last state,
 * so a press gives one ProcessPedalDown call and a release gives one ProcessPedalDownUp call.
 * Those two methods act on the selected pedal type, either toggling the video preview or sending
 * an Acquire message through the MVVM Light messenger.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Timers;
using CariVu.Logging;
using CariVu.Model;

namespace CariVu.Services
{
	public class LivePedalService : IPedalService
	{
		private const string GamePortPrefix = "GAME";
		internal struct JOYINFO
		{
			public uint wXpos;
			public uint wYpos;
			public uint wZpos;
			public uint wButtons;
		}

		private readonly PedalSettings _pedalSettings;
		private readonly IVideoSourceService _videoSourceService;
		private readonly object _singleDownUpAcquireLock = new object();
		private Timer _portStatusPollingTimer;
		private SerialPort _serialPort;
		private Timer _singleDownUpAcquireTimer;

		private bool _lastCdHolding;
		private bool _lastCtsHolding;
		private bool _lastDsrHolding;
		private bool _lastJoyButton1;
		private bool _lastJoyButton2;
		private bool _lastJoyButton3;
		private bool _lastJoyButton4;

		private const uint JOYERR_NOERROR = (0);

		private const int JOY_BUTTON1 = 1;
		private const int JOY_BUTTON2 = 2;
		private const int JOY_BUTTON3 = 4;
		private const int JOY_BUTTON4 = 8;

		[DllImport("winmm.dll", EntryPoint = "joyGetNumDevs")]
		private static extern uint JoyGetNumDevs();

		[DllImport("winmm.dll", EntryPoint = "joyGetPos")]
		private static extern uint JoyGetPos(int ujoyID, ref JOYINFO pji);


		public LivePedalService(IPreferencesService preferencesService, 
		                        IVideoSourceService videoSourceService)
		{
			_videoSourceService = videoSourceService;
			_pedalSettings = preferencesService.PedalSettings;
			_pedalSettings.PropertyChanged += PedalPropertyChanged; 
			Start();
		}

		/// <summary>
		/// Only a change of pedal device forces a restart, which closes the serial port and
		/// recreates the timers. Signal type and pedal type are read again on every poll and press,
		/// so changes to them apply without a restart.
		/// </summary>
		private void PedalPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "ComSignalType":
					break;
				case "SelectedPedal":
					this.Stop();
					this.Start();
					break;
				case "SelectedPedalType":
					break;
			}
		}

		private void ProcessGamePort()
		{
			// GetPedalPortNames builds joystick names as the prefix plus the device index.
			// Removing the prefix therefore leaves the joystick id, e.g. GAME1 gives 1.
			if (string.IsNullOrWhiteSpace(_pedalSettings.SelectedPedal) || !_pedalSettings.SelectedPedal.StartsWith(GamePortPrefix))
			{
				return;
			}

			JOYINFO joyinfo = new JOYINFO();
			if (JoyGetPos(int.Parse(_pedalSettings.SelectedPedal.Replace(GamePortPrefix,"")), ref joyinfo) == JOYERR_NOERROR)
			{
				// All four buttons are handled alike. A press seen while the stored state is up
				// fires ProcessPedalDown with the button number, a release seen while it is down
				// fires ProcessPedalDownUp, and an unchanged state fires nothing.
				if ((joyinfo.wButtons & JOY_BUTTON1) != 0)
				{
					if (!_lastJoyButton1)
					{
						_lastJoyButton1 = true;
						ProcessPedalDown(1);
					}
				}
				else
				{
					if (_lastJoyButton1)
					{
						_lastJoyButton1 = false;
						ProcessPedalDownUp();
					}
				}

				if ((joyinfo.wButtons & JOY_BUTTON2) != 0)
				{
					if (!_lastJoyButton2)
					{
						_lastJoyButton2 = true;
						ProcessPedalDown(2);
					}
				}
				else
				{
					if (_lastJoyButton2)
					{
						_lastJoyButton2 = false;
						ProcessPedalDownUp();
					}

				}

				if ((joyinfo.wButtons & JOY_BUTTON3) != 0)
				{
					if (!_lastJoyButton3)
					{
						_lastJoyButton3 = true;
						ProcessPedalDown(3);
					}
				}
				else
				{
					if (_lastJoyButton3)
					{
						_lastJoyButton3 = false;
						ProcessPedalDownUp();
					}
				}

				if ((joyinfo.wButtons & JOY_BUTTON4) != 0)
				{
					if (!_lastJoyButton4)
					{
						_lastJoyButton4 = true;
						ProcessPedalDown(4);
					}
				}
				else
				{
					if (_lastJoyButton4)
					{
						_lastJoyButton4 = false;
						ProcessPedalDownUp();
					}
				}
				return;
			}
		}

		private void StopSerial()
		{
			if (_serialPort != null)
			{
				if (_serialPort.IsOpen) _serialPort.Close();
				_serialPort.Dispose();
				_serialPort = null;
			}
		}

		private void StartSerial()
		{
			try
			{
				if (_serialPort != null) return;
				var portNames = SerialPort.GetPortNames();
				if (!portNames.Contains(_pedalSettings.SelectedPedal)) return;

				_serialPort = new SerialPort(_pedalSettings.SelectedPedal, 38400, Parity.Even, 8, StopBits.One);
				_serialPort.Handshake = Handshake.None;
				if (!_serialPort.IsOpen) _serialPort.Open();
				_serialPort.DtrEnable = true;
				_serialPort.RtsEnable = false;
				// The current line states become the baseline, so a line that is already high when
				// the port opens is not reported as a new press.
				_lastCdHolding = _serialPort.CDHolding;
				_lastCtsHolding = _serialPort.CtsHolding;
				_lastDsrHolding = _serialPort.DsrHolding;
			}
			catch (Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException) //intentionally swallow this, we can't read it - why complain
			{
				// Disposes any half-created port and clears the field. Because StartSerial returns
				// early only while the field is set, the next polling tick tries to open the port
				// again.
				StopSerial();
			}
		}

		private void ProcessSerial()
		{
			// Only lines whose flags are set in ComSignalType are watched; CD and CTS report as
			// pedal 1 and DSR as pedal 2. Each else belongs to the inner if, so a release is
			// checked only while the flag is set.
			if ((_pedalSettings.ComSignalType & ComSignalType.RLSD) != ComSignalType.None)
				if (_serialPort.CDHolding && !_lastCdHolding)
				{
					_lastCdHolding = true;
					ProcessPedalDown(1);
				}
				else if(!_serialPort.CDHolding && _lastCdHolding)
				{
					_lastCdHolding = false;
					ProcessPedalDownUp();
				}

			if ((_pedalSettings.ComSignalType & ComSignalType.CTS) != ComSignalType.None)
				if (_serialPort.CtsHolding && !_lastCtsHolding)
				{
					_lastCtsHolding = true;
					ProcessPedalDown(1);
				}
				else if (!_serialPort.CtsHolding && _lastCtsHolding)
				{
					_lastCtsHolding = false;
					ProcessPedalDownUp();
				}

			if ((_pedalSettings.ComSignalType & ComSignalType.DSR) != ComSignalType.None)
				if (_serialPort.DsrHolding && !_lastDsrHolding)
				{
					_lastDsrHolding = true;
					ProcessPedalDown(2);
				}
				else if (!_serialPort.DsrHolding && _lastDsrHolding)
				{
					_lastDsrHolding = false;
					ProcessPedalDownUp();
				}
		}

		/// <summary>
		/// Fires 500 ms after a SingleDownUp press. If the timer is still enabled, the pedal has
		/// been held that long, so the handler disables the timer to fire only once and sends
		/// Acquire. A release handled first would already have disabled it.
		/// </summary>
		private void SingleDownUpAcquireTimer(object sender, ElapsedEventArgs e)
		{
			lock (_singleDownUpAcquireLock)
			{
				if (_singleDownUpAcquireTimer == null || !_singleDownUpAcquireTimer.Enabled) return;
				_singleDownUpAcquireTimer.Enabled = false;
				GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new PedalActionMessage(PedalActionEvent.Acquire));
			}
		}

		/// <summary>
		/// For SingleDownUp, a release while the 500 ms timer is still enabled counts as a tap and
		/// toggles the preview. For example, releasing after 200 ms toggles the preview, but
		/// holding for 600 ms lets the timer send Acquire at 500 ms, and the later release returns
		/// here without action. Other pedal types ignore releases.
		/// </summary>
		private void ProcessPedalDownUp()
		{
			switch (_pedalSettings.SelectedPedalType)
			{
				case PedalType.SingleDownUp:
					lock (_singleDownUpAcquireLock)
					{
						if (_singleDownUpAcquireTimer == null || !_singleDownUpAcquireTimer.Enabled) return;

						_singleDownUpAcquireTimer.Stop();
						_singleDownUpAcquireTimer.Enabled = false;
						if (_videoSourceService.IsPreviewPaused)
							_videoSourceService.PreviewContinue();
						else
							_videoSourceService.PreviewPause();
					}
					break;
				case PedalType.SingleDownOnly:
				case PedalType.DoubleCaptureMove:
				case PedalType.DoubleMoveCapture:
					break;
			}
		}

		private void ProcessPedalDown(int pedalNumber)
		{
			switch (_pedalSettings.SelectedPedalType)
			{
				case PedalType.SingleDownUp:
					lock (_singleDownUpAcquireLock)
					{
						_singleDownUpAcquireTimer.Enabled = true;
						_singleDownUpAcquireTimer.Start();
					}
					break;
				case PedalType.SingleDownOnly:
					if (_videoSourceService.IsPreviewPaused)
					{
						_videoSourceService.PreviewContinue();
					}
					else
					{
						GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new PedalActionMessage(PedalActionEvent.Acquire));
						_videoSourceService.PreviewPause();
					}
					break;
				// Pedal 1 acquires without presenting media afterwards. Any other number,
				// including joystick buttons 3 and 4, toggles the preview pause. DoubleMoveCapture
				// below swaps these roles.
				case PedalType.DoubleCaptureMove:
					if (pedalNumber == 1)
					{
						GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new PedalActionMessage(PedalActionEvent.Acquire, false));
					}
					else
					{
						if (_videoSourceService.IsPreviewPaused)
							_videoSourceService.PreviewContinue();
						else
							_videoSourceService.PreviewPause();
					}
					break;
				case PedalType.DoubleMoveCapture:
					if (pedalNumber == 1)
					{
						if (_videoSourceService.IsPreviewPaused)
							_videoSourceService.PreviewContinue();
						else
							_videoSourceService.PreviewPause();
					}
					else
					{
						GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new PedalActionMessage(PedalActionEvent.Acquire, false));
					}
					break;
			}
		}

		/// <summary>
		/// Lists as the prefix plus id (e.g. GAME0) each joystick id that answers joyGetPos without
		/// error, then adds every serial port name and sorts the combined list. SelectedPedal is
		/// matched against these strings by both StartSerial and ProcessGamePort.
		/// </summary>
		public System.Collections.Generic.List<string> GetPedalPortNames()
		{
			var names = new System.Collections.Generic.List<string>();
			uint numDevs = JoyGetNumDevs();
			if (numDevs != 0)
			{
				JOYINFO ji = new JOYINFO();
				for (int i = 0; i < numDevs; i++)
				{
					if (JoyGetPos(i, ref ji) == JOYERR_NOERROR)
						names.Add(String.Format("{0}{1}", GamePortPrefix, i));
				}
			}

			names.AddRange(SerialPort.GetPortNames());
			return names.OrderBy(n => n).ToList();
		}

		public void Start()
		{
			if (_portStatusPollingTimer == null)
			{
				_portStatusPollingTimer = new Timer(100d);
				_portStatusPollingTimer.Elapsed += PortStatusProcessingTimerElapsed;
				_portStatusPollingTimer.Start();
			}

			if (_singleDownUpAcquireTimer == null)
			{
				_singleDownUpAcquireTimer = new Timer(500d);
				_singleDownUpAcquireTimer.Elapsed += SingleDownUpAcquireTimer;
			}
		}

		public void Stop()
		{
			if (_portStatusPollingTimer != null)
			{
				_portStatusPollingTimer.Stop();
				_portStatusPollingTimer = null;
			}

			lock (_singleDownUpAcquireLock)
			{
				if (_singleDownUpAcquireTimer != null)
				{
					_singleDownUpAcquireTimer.Stop();
					_singleDownUpAcquireTimer.Enabled = false;
					_singleDownUpAcquireTimer = null;
				}
			}

			StopSerial();
		}

		private void PortStatusProcessingTimerElapsed(object sender, ElapsedEventArgs e)
		{
			// The timer is disabled while a poll runs and re-enabled at the end, so a slow port
			// open or read cannot overlap with the next tick.
			_portStatusPollingTimer.Enabled = false;
			StartSerial();
			if (_serialPort != null && _serialPort.IsOpen)
			{
				ProcessSerial();
			}
			else
			{
				ProcessGamePort();
			}
			_portStatusPollingTimer.Enabled = true;
		}
	}
}
