using System;
using System.Windows;
using System.Windows.Threading;
using System.Diagnostics;
using Norrano.AutoGreen;
using Norrano.AutoGreen.PowerSchemes;
using Norrano.SystemManagement;
using Norrano.Diagnostics;
using Microsoft.Win32;
using System.Threading;
using MouseKeyboardActivityMonitor;
using MouseKeyboardActivityMonitor.WinApi;
using System.Windows.Forms;

namespace AutoGreenBG
{
	/// <summary>
	/// Standby means this program turned the monitor off and the next input locks the PC. Suspend
	/// and Hibernate are set just before that power action is scheduled, and are reset to Normal on
	/// resume.
	/// </summary>
	public enum MachineStatus
	{
		Normal,
		Standby,
		Suspend,
		Hibernate
	}

	/// <summary>
	/// MainWindow.xaml 的互動邏輯
	/// </summary>
	public partial class MainWindow : Window
	{
		#region Constant values
		const string STR_AUTOGREEN_EXE = "AutoGreen.exe";
		const string STR_AUTOGREEN_NAME = "AutoGreen";
		const string STR_LOGONUI_EXE = "LogonUI.exe";
		const string STR_LOGONUI_NAME = "LogonUI";

		/// <summary>
		/// Stored settings are in seconds and are multiplied by 1000 into this unit.
		/// </summary>
		const uint VAL_DEFAULT_SCAN_TIME = 3000; //ms
		/// <summary>
		/// Number of consecutive missed scans before the energy-saving action runs.
		/// </summary>
		const uint VAL_DEFAULT_RESCAN_TIMES = 2;
		#endregion

		#region Private variables
		private System.Timers.Timer m_timer1;
		/// <summary>
		/// System.Timers.Timer raises Elapsed on pool threads, so this lock keeps scans from
		/// running at the same time.
		/// </summary>
		private object m_timerLock1; // Used in Timer Tick event handler

		private AutoGreenConfig m_autoGreenConfig;
		private ControlPanelStatus m_controlPanelStatus;
		private BluetoothControl m_bluetoothControl;
		private BluetoothDeviceSearchResult m_bluetoothDeviceSearchResultMgr;
		private readonly KeyboardHookListener m_keyboardHookManager;
		private readonly MouseHookListener m_mouseHookManager;
        #endregion

        #region Public properties
        public MachineStatus ComputerStatus { get; set; }
		public uint ScanTime { get; set; }
		public uint RescanTimes { get; set; }
		public bool TimerStartFlag { get; set; }
		public uint ScanDongleCount { get; set; }
		public uint ScanCount { get; set; }
		/// <summary>
		/// Seconds to wait after resume before scanning starts again.
		/// </summary>
		public double RestartInterval4MonitorTimer { get; set; }
		public string BluetoothDeviceName { get; set; }
		public string BluetoothDeviceMacAddress { get; set; }
		#endregion

		#region Constructor and Deconstructor
		public MainWindow()
		{
			InitializeComponent();

			bool isError = false;

			// Init variables
			ComputerStatus = MachineStatus.Normal;
			ScanTime = VAL_DEFAULT_SCAN_TIME;
			RescanTimes = VAL_DEFAULT_RESCAN_TIMES;
			TimerStartFlag = true;
			ScanDongleCount = 0;
			ScanCount = 0;
			RestartInterval4MonitorTimer = 2;
			BluetoothDeviceName = string.Empty;
			BluetoothDeviceMacAddress = string.Empty;

			try
			{
				if (!isError)
				{
					InitEventHandlers();
					InitObjects();
				}
			}
			catch (Exception ex)
			{
				isError = true;
				DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error, true);
			}

			if (isError)
			{
				Close();
				return;
			}

			try
			{
				// Hook manager - mouse events
				m_mouseHookManager = new MouseHookListener(new GlobalHooker());
				// Global hooks receive input meant for every application, not only this window.
				m_mouseHookManager.Enabled = true;
				m_mouseHookManager.MouseMove += HookManager_MouseMove;

				// Hook manager - keyboard events
				m_keyboardHookManager = new KeyboardHookListener(new GlobalHooker());
				m_keyboardHookManager.Enabled = true;
				m_keyboardHookManager.KeyDown += HookManager_KeyDown;
			}
			catch (Exception ex)
			{
				isError = true;
				DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error, true);
			}

			if (isError)
			{
				Close();
				return;
			}

			StartMonitorTimer(ScanTime);
		}
		#endregion

		#region Private methods
		private void InitObjects()
		{
			uint devRescanTimes = 0;
			uint devScanTime = 0;

			try
			{
				/* Init the objects */
				m_controlPanelStatus = new ControlPanelStatus();

				/* Check wheather EnableRunningFlag exist,but actually AutoGreen.exe has exited according to the exe name of process. */
				if (m_controlPanelStatus.IsEnableRunningFlag())
				{
					// A running flag left set while no AutoGreen process exists would make every
					// tick return early, so the flag is cleared here.
					if (AppProcess.IsProcessExist(STR_AUTOGREEN_NAME) == false)
					{
						m_controlPanelStatus.EnableRunningFlag(false);
					}
				}

				m_controlPanelStatus.Changed += ControlPanelStatus_Changed;

				m_bluetoothControl = new BluetoothControl();
				m_bluetoothControl.Init(3);

				m_bluetoothDeviceSearchResultMgr = new BluetoothDeviceSearchResult();
				m_bluetoothDeviceSearchResultMgr.WriteResult(false);

				m_autoGreenConfig = new AutoGreenConfig();
				m_autoGreenConfig.ModeChanged += AutoGreenConfig_ModeChanged;
				m_autoGreenConfig.ScanTimeChanged += AutoGreenConfig_ScanTimeChanged;
				m_autoGreenConfig.RescanTimesChanged += AutoGreenConfig_RescanTimesChanged;

				/* Load the settings of Device search times */
				m_autoGreenConfig.ReadDeviceRescanTimes(ref devRescanTimes);
				// A stored or missing 0 falls back to the default, as in the change handler.
				if (devRescanTimes == 0)
				{
					devRescanTimes = VAL_DEFAULT_RESCAN_TIMES;
				}
				RescanTimes = devRescanTimes;

				/* Load the settings of Device scan time - Units: Seconds */
				m_autoGreenConfig.ReadDeviceScanTime(ref devScanTime);
				// A stored 0 becomes 2 s here, while StartMonitorTimer and the change handler fall
				// back to 3000 ms. Example: 5 becomes 5000 ms.
				if (devScanTime == 0)
				{
					devScanTime = 2;
				}
				ScanTime = devScanTime * 1000;
			}
			catch
			{
				throw;
			}
		}

		private void InitEventHandlers()
		{
			SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(this.SystemEvents_PowerModeChanged);
			this.Dispatcher.ShutdownStarted += new EventHandler(Dispatcher_ShutdownStarted);
		}

		private void StartMonitorTimer()
		{
			StartMonitorTimer(ScanTime);
		}

		/// <summary>
		/// A zero interval falls back to 3000 ms. The timer is created once and reused afterwards.
		/// This restarts the timer whatever TimerStartFlag holds.
		/// </summary>
		private void StartMonitorTimer(uint newScanTime)
		{
			if (newScanTime == 0)
			{
				newScanTime = VAL_DEFAULT_SCAN_TIME;
			}
			System.Console.WriteLine("StartMonitorTimer enter");

			if (m_timerLock1 == null)
			{
				m_timerLock1 = new object();
			}

			if (m_timer1 == null)
			{
				m_timer1 = new System.Timers.Timer(newScanTime);
				m_timer1.Elapsed += MonitorTimer_Elapsed;
				m_timer1.Start();
				System.Console.WriteLine("  m_timer1 new Start");
			}
			else
			{
				// Stopping first makes the next tick come a full interval after this call.
				m_timer1.Stop();
				System.Console.WriteLine("  m_timer1 Stop");
				if (m_timer1.Interval != newScanTime)
				{
					m_timer1.Interval = newScanTime;
				}
				m_timer1.Start();
				System.Console.WriteLine("  m_timer1 Start");
			}
		}

		private void StopMonitorTimer()
		{
			if (m_timer1 == null)
			{
				return;
			}

			m_timer1.Stop();
		}

		private bool CheckMonitorTimer()
		{
			bool isTimerRunning = false;

			if (m_timer1 == null)
			{
				return isTimerRunning;
			}

			isTimerRunning = m_timer1.Enabled;

			return isTimerRunning;
		}

		private void DisposeAll()
		{
			if (m_keyboardHookManager != null)
			{
				m_keyboardHookManager.Dispose();
			}

			if (m_mouseHookManager != null)
			{
				m_mouseHookManager.Dispose();
			}

			if (m_timer1 != null)
			{
				m_timer1.Dispose();
			}

			if (m_controlPanelStatus != null)
			{
				m_controlPanelStatus.Dispose();
			}

			if (m_autoGreenConfig != null)
			{
				m_autoGreenConfig.Dispose();
			}

			if (m_bluetoothDeviceSearchResultMgr != null)
			{
				m_bluetoothDeviceSearchResultMgr.Dispose();
			}
		}
		#endregion

		#region Event handlers
		private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
		{
			StopMonitorTimer();
			DisposeAll();
		}

		/// <summary>
		/// The checks before timer.Stop return with the timer still running. So while AutoGreen
		/// runs, the running flag is set, or the mode is None, the check simply repeats every
		/// interval.
		/// </summary>
		private void MonitorTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			EnergySavingModes mode = EnergySavingModes.None;
			System.Timers.Timer timer;
			bool hasError = false;
			string btDeviceName = string.Empty;
			string btDeviceMacAddress = string.Empty;
			MachineStatus newStatus = MachineStatus.Normal;

			#region Check the criteria.
			timer = sender as System.Timers.Timer;
			if (timer == null)
			{
				return;
			}

			if (m_timerLock1 == null)
			{
				return;
			}

			if (m_controlPanelStatus == null)
			{
				return;
			}

			if (m_autoGreenConfig == null)
			{
				return;
			}

			if (m_bluetoothControl == null)
			{
				return;
			}

			if (AppProcess.IsProcessExist(STR_AUTOGREEN_NAME))
			{
				return;
			}

			if (m_controlPanelStatus.IsEnableRunningFlag())
			{
				return;
			}

			m_autoGreenConfig.ReadMode(ref mode);

			if (mode == EnergySavingModes.None)
			{
				return;
			}
			#endregion

			// The timer stays stopped for the whole scan, so slow scans do not pile up. The
			// finally block decides whether it restarts.
			timer.Stop();

			try
			{
				#region Do monitor job.
				/* Has Bluetooth dongle? */
				lock (m_timerLock1)
				{
					if (m_bluetoothControl.DongleExist == false)
					{
						// Dongle-present scans reset this count, so it counts consecutive ticks
						// without a dongle. The fourth such tick (4 > 3) writes mode None.
						ScanDongleCount++;
						if (ScanDongleCount > 3)
						{
							ScanDongleCount = 0;

							// Set EnergySavingModes = EnergySavingModes.None
							m_autoGreenConfig.WriteMode(EnergySavingModes.None);
						}

						return;
					}

					/* Read Bluetooth device settings */
					m_autoGreenConfig.ReadBluetoothDeviceInfo(ref btDeviceName, ref btDeviceMacAddress);
					// A missing or blank address writes mode None instead of scanning.
					if (String.IsNullOrEmpty(btDeviceMacAddress) || String.IsNullOrWhiteSpace(btDeviceMacAddress))
					{
						// Set EnergySavingModes = EnergySavingModes.None
						m_autoGreenConfig.WriteMode(EnergySavingModes.None);

						return;
					}
					BluetoothDeviceName = btDeviceName;
					BluetoothDeviceMacAddress = btDeviceMacAddress;

					switch (mode)
					{
						case EnergySavingModes.Standby:
							HandleStandbyMode(btDeviceName, btDeviceMacAddress);
							break;
						case EnergySavingModes.Suspend:
							HandleSuspendMode(btDeviceName, btDeviceMacAddress, out newStatus);
							// The Standby handler sets ComputerStatus itself. Suspend and
							// Hibernate hand it back here so the finally block sees it.
							ComputerStatus = newStatus;
							break;
						case EnergySavingModes.Hibernate:
							HandleHibernateMode(btDeviceName, btDeviceMacAddress, out newStatus);
							ComputerStatus = newStatus;
							break;
					}
				}

				#endregion
			}
			catch (Exception ex)
			{
				hasError = true;
				DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning, true);
			}
			finally
			{
				#region Power mode processing.
				// This runs after the early returns and exceptions above as well. For Suspend and
				// Hibernate the scan timer is not restarted; the resume handler restarts it.
				switch (ComputerStatus)
				{
					case MachineStatus.Suspend:
						// The power action runs one second later on a separate timer, outside this
						// lock and this handler.
						System.Timers.Timer powerSuspendTimer = new System.Timers.Timer(1000);
						powerSuspendTimer.Elapsed += new System.Timers.ElapsedEventHandler(powerSuspendTimer_Elapsed);
						powerSuspendTimer.Start();
						break;
					case MachineStatus.Hibernate:
						System.Timers.Timer powerHibernateTimer = new System.Timers.Timer(1000);
						powerHibernateTimer.Elapsed += new System.Timers.ElapsedEventHandler(powerHibernateTimer_Elapsed);
						powerHibernateTimer.Start();
						break;
					default:
						// After an exception the scan timer stays stopped until a mode, scan-time
						// or control-panel change, input in Standby, or a resume calls
						// StartMonitorTimer.
						if ((hasError == false) && (TimerStartFlag == true))
						{
							timer.Start();
						}
						break;
				}
				#endregion

				System.Console.WriteLine("Time's up " + DateTime.Now.ToString("mm:ss"));
			}// try..catch..finally
		}

		/// <summary>
		/// Misses are counted only while Normal. With 3000 ms and RescanTimes 2, the monitor goes
		/// off on the second consecutive missed tick, one interval plus scan time after the first.
		/// </summary>
		private void HandleStandbyMode(string btDeviceName, string btDeviceMacAddress)
		{
			if (m_autoGreenConfig == null)
			{
				return;
			}

			if (m_bluetoothControl == null)
			{
				return;
			}

			ScanDongleCount = 0;

			// When no device is found at all, the address lookup is skipped.
			if ((m_bluetoothControl.DeviceCount == 0) || (m_bluetoothControl.IsDeviceExist(btDeviceMacAddress) == false))
			{
				System.Console.WriteLine("Don't find the bluetooth device.(Standby)");

				if (ComputerStatus == MachineStatus.Normal)
				{
					ScanCount++;
					if (ScanCount >= RescanTimes)
					{
						MonitorControl displayControl = new MonitorControl();

						ScanCount = 0;
						ComputerStatus = MachineStatus.Standby;
						displayControl.TurnOff();
						System.Console.WriteLine("Monitor turn off.");

						if (m_bluetoothDeviceSearchResultMgr != null)
						{
							m_bluetoothDeviceSearchResultMgr.WriteResult(false);
						}
					}
				}
			}
			else // Find the bluetooth device
			{
				System.Console.WriteLine("Find the bluetooth device.(Standby)");
				// When the device returns, the monitor comes back on without locking. Locking
				// happens only on the input path.
				if (ComputerStatus == MachineStatus.Standby)
				{
					MonitorControl displayControl = new MonitorControl();

					ComputerStatus = MachineStatus.Normal;
					displayControl.TurnOn();
					System.Console.WriteLine("Monitor turn on.");

					if (m_bluetoothDeviceSearchResultMgr != null)
					{
						m_bluetoothDeviceSearchResultMgr.WriteResult(true);
					}
				}

				// Any sighting resets the count, so only consecutive misses lead to the action.
				ScanCount = 0;
			}// if
		}// HandleStandbyMode

		/// <summary>
		/// This does not suspend by itself. It returns Suspend for the caller to schedule. The out
		/// value starts as the current status, so the early returns leave it unchanged.
		/// </summary>
		private void HandleSuspendMode(string btDeviceName, string btDeviceMacAddress, out MachineStatus pNewMachineStatus)
		{
			pNewMachineStatus = this.ComputerStatus;

			if (m_autoGreenConfig == null)
			{
				return;
			}

			if (m_bluetoothControl == null)
			{
				return;
			}

			ScanDongleCount = 0;

			if ((m_bluetoothControl.DeviceCount == 0) || (m_bluetoothControl.IsDeviceExist(btDeviceMacAddress) == false))
			{
				System.Console.WriteLine("Don't find the bluetooth device.(Suspend)");
				if (ComputerStatus == MachineStatus.Normal)
				{
					ScanCount++;
					if (ScanCount >= RescanTimes)
					{
						ScanCount = 0;
						pNewMachineStatus = MachineStatus.Suspend;

						if (m_bluetoothDeviceSearchResultMgr != null)
						{
							m_bluetoothDeviceSearchResultMgr.WriteResult(false);
						}
					}
				}
			}
			else // Find the bluetooth device
			{
				System.Console.WriteLine("Find the bluetooth device.(Suspend)");
				ScanCount = 0;

				if (m_bluetoothDeviceSearchResultMgr != null)
				{
					m_bluetoothDeviceSearchResultMgr.WriteResult(true);
				}
			}// if
		}// HandleSuspendMode

		/// <summary>
		/// Same rules as HandleSuspendMode, returning Hibernate.
		/// </summary>
		private void HandleHibernateMode(string btDeviceName, string btDeviceMacAddress, out MachineStatus pNewMachineStatus)
		{
			pNewMachineStatus = this.ComputerStatus;

			if (m_autoGreenConfig == null)
			{
				return;
			}

			if (m_bluetoothControl == null)
			{
				return;
			}

			ScanDongleCount = 0;

			if ((m_bluetoothControl.DeviceCount == 0) || (m_bluetoothControl.IsDeviceExist(btDeviceMacAddress) == false))
			{
				System.Console.WriteLine("Don't find the bluetooth device.(Hibernate)");
				if (ComputerStatus == MachineStatus.Normal)
				{
					ScanCount++;
					if (ScanCount >= RescanTimes)
					{
						ScanCount = 0;
						pNewMachineStatus = MachineStatus.Hibernate;

						if (m_bluetoothDeviceSearchResultMgr != null)
						{
							m_bluetoothDeviceSearchResultMgr.WriteResult(false);
						}
					}
				}
			}
			else // Find the bluetooth device
			{
				System.Console.WriteLine("Find the bluetooth device.(Hibernate)");
				ScanCount = 0;

				if (m_bluetoothDeviceSearchResultMgr != null)
				{
					m_bluetoothDeviceSearchResultMgr.WriteResult(true);
				}
			}// if
		}// HandleHibernateMode

		private void powerSuspendTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			System.Timers.Timer timer = sender as System.Timers.Timer;
			if (timer == null)
			{
				return;
			}

			// Stopping here makes this timer fire only once.
			timer.Stop();
			System.Console.WriteLine("powerSuspendTimer_Elapsed enter: {0}", DateTime.Now.ToString("mm:ss"));

			ComputerControl compCtrl = new ComputerControl();
			compCtrl.Suspend();
		}

		private void powerHibernateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			System.Timers.Timer timer = sender as System.Timers.Timer;
			if (timer == null)
			{
				return;
			}

			timer.Stop();
			System.Console.WriteLine("powerHibernateTimer_Elapsed enter: {0}", DateTime.Now.ToString("mm:ss"));

			ComputerControl compCtrl = new ComputerControl();
			compCtrl.Hibernate();
		}

		private void powerSuspendTimer_Tick(object sender, EventArgs e)
		{
			DispatcherTimer timer = sender as DispatcherTimer;
			if (timer == null)
			{
				return;
			}

			timer.Stop();
			System.Console.WriteLine("powerSuspendTimer_Tick enter: {0}", DateTime.Now.ToString("mm:ss"));

			ComputerControl compCtrl = new ComputerControl();
			compCtrl.Suspend();
		}

		private void powerHibernateTimer_Tick(object sender, EventArgs e)
		{
			DispatcherTimer timer = sender as DispatcherTimer;
			if (timer == null)
			{
				return;
			}

			timer.Stop();
			System.Console.WriteLine("powerHibernateTimer_Tick enter: {0}", DateTime.Now.ToString("mm:ss"));

			ComputerControl compCtrl = new ComputerControl();
			compCtrl.Hibernate();
		}

		private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
		{
			if (e.Mode == PowerModes.Suspend)
			{
				System.Console.WriteLine("Receive Suspend message (PowerModeChanged event): {0}", DateTime.Now.ToString("mm:ss"));
			}
			if (e.Mode == PowerModes.Resume)
			{
				System.Console.WriteLine("Receive Resume message (PowerModeChanged event): {0}", DateTime.Now.ToString("mm:ss"));
				// Only a resume from a suspend or hibernate this program started restarts
				// scanning, with the miss count starting fresh.
				if ((ComputerStatus == MachineStatus.Suspend) || (ComputerStatus == MachineStatus.Hibernate))
				{
					ComputerStatus = MachineStatus.Normal;
					ScanCount = 0;

					// One-shot timer. Its Tick stops it before restarting the scan timer.
					DispatcherTimer powerResumeTimer = new DispatcherTimer();
					powerResumeTimer.Tick += new EventHandler(powerResumeTimer_Tick);
					powerResumeTimer.Interval = TimeSpan.FromSeconds(RestartInterval4MonitorTimer);
					powerResumeTimer.Start();
				}
			}
		}

		private void powerResumeTimer_Tick(object sender, EventArgs e)
		{
			System.Console.WriteLine("powerResumeTimer_Tick enter: {0}", DateTime.Now.ToString("mm:ss"));
			DispatcherTimer timer = sender as DispatcherTimer;
			if (timer == null)
			{
				System.Console.WriteLine("  timer is null.");
				return;
			}

			timer.Stop();
			System.Console.WriteLine("  power resume timer is stopped.");

			StartMonitorTimer();
		}

		private void HookManager_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (ComputerStatus == MachineStatus.Standby)
			{
				// Clearing the flag keeps a scan finishing on the timer thread from restarting the
				// timer while the PC locks.
				TimerStartFlag = false;
				// Set before locking so the many following mouse moves see Normal and do nothing.
				ComputerStatus = MachineStatus.Normal;
				ScanCount = 0;

				StopMonitorTimer();
				
				System.Console.WriteLine("Mouse move!");

				ComputerControl compCtrl = new ComputerControl();
				MonitorControl displayControl = new MonitorControl();

				compCtrl.Lock();
				displayControl.TurnOn();

				ScanCount = 0;

				StartMonitorTimer();
				TimerStartFlag = true;
			}
		}

		private void HookManager_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (ComputerStatus == MachineStatus.Standby)
			{
				// Same sequence as HookManager_MouseMove.
				TimerStartFlag = false;
				ComputerStatus = MachineStatus.Normal;
				ScanCount = 0;

				StopMonitorTimer();

				System.Console.WriteLine("Key down!");

				ComputerControl compCtrl = new ComputerControl();
				MonitorControl displayControl = new MonitorControl();

				compCtrl.Lock();
				displayControl.TurnOn();

				ScanCount = 0;

				StartMonitorTimer();
				TimerStartFlag = true;
			}
		}

		private void AutoGreenConfig_ModeChanged(object sender, EventArgs e)
		{
			EnergySavingModes mode = EnergySavingModes.None;

			try
			{
				System.Console.WriteLine("HandleModeChangeEvent");
				m_autoGreenConfig.ReadMode(ref mode);

				switch (mode)
				{
					case EnergySavingModes.Standby:
						StopMonitorTimer();
						ScanCount = 0;

						TimerStartFlag = true;
						StartMonitorTimer();
						break;
					case EnergySavingModes.Suspend:
						StopMonitorTimer();
						ScanCount = 0;

						TimerStartFlag = true;
						StartMonitorTimer();
						break;
					case EnergySavingModes.Hibernate:
						StopMonitorTimer();
						ScanCount = 0;

						TimerStartFlag = true;
						StartMonitorTimer();
						break;
					case EnergySavingModes.None:
					default:
						{
							StopMonitorTimer();
							ScanCount = 0;

							// Clearing the flag keeps a scan already in progress from restarting
							// the timer when it finishes.
							TimerStartFlag = false;
						}
						break;
				}
			}
			catch (Exception ex)
			{
				DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning, true);
			}
		}

		private void ControlPanelStatus_Changed(object sender, ControlPanelStatusChangedEventArgs e)
		{
			uint newScanTime = VAL_DEFAULT_SCAN_TIME;

			try
			{
				System.Console.WriteLine("HandleCtrPanelStatusChangeEvent");
				if (m_controlPanelStatus.IsEnableRunningFlag())
				{
					// The window must be closed on its dispatcher thread. With the default
					// shutdown mode, closing the only window ends the application, which runs
					// Dispatcher_ShutdownStarted.
					this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
					{
						try
						{
							StopMonitorTimer();
							ScanCount = 0;
							Close();
						}
						catch (Exception ex)
						{
							DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning, true);
						}

						return;
					}));
				}
				else
				{
					m_autoGreenConfig.ReadDeviceScanTime(ref newScanTime);
					// A stored 0 gives 0 ms, which StartMonitorTimer turns into 3000 ms. ScanTime
					// is not updated, so a later StartMonitorTimer() call uses the earlier value.
					StartMonitorTimer(newScanTime * 1000);
				}
			}
			catch (Exception ex)
			{
				DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning, true);
			}
		}

		private void AutoGreenConfig_ScanTimeChanged(object sender, EventArgs e)
		{
			uint newScanTime = 0;

			try
			{
				System.Console.WriteLine("HandleScanTimeChangeEvent");
				m_autoGreenConfig.ReadDeviceScanTime(ref newScanTime);
				// Seconds to milliseconds, e.g. 5 becomes 5000. A stored 0 uses 3000 ms.
				if (newScanTime > 0)
				{
					ScanTime = newScanTime * 1000;
				}
				else
				{
					ScanTime = VAL_DEFAULT_SCAN_TIME;
				}
				StartMonitorTimer(ScanTime);
			}
			catch (Exception ex)
			{
				DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning, true);
			}
		}

		private void AutoGreenConfig_RescanTimesChanged(object sender, EventArgs e)
		{
			uint newRescanTimes = 0;

			try
			{
				System.Console.WriteLine("HandleRescanTimesChangeEvent");
				m_autoGreenConfig.ReadDeviceRescanTimes(ref newRescanTimes);
				// ScanCount is not reset. If it already reaches the new value, the next miss acts.
				if (newRescanTimes > 0)
				{
					RescanTimes = newRescanTimes;
				}
				else
				{
					RescanTimes = VAL_DEFAULT_RESCAN_TIMES;
				}
			}
			catch (Exception ex)
			{
				DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning, true);
			}
		}
        #endregion
    }// class
}// namespace
