/*
 * Reads and writes the user's settings as named values through the inherited ReadDWord,
 * WriteDWord, ReadString and Watch. A stored change to Mode, DeviceScanTime or DeviceRescanTimes
 * raises that value's own event, and each Read stands alone in no set order.
 */
using System;

namespace Norrano.AutoGreen
{
	/// <summary>
	/// The user's settings, written by the control panel program. Each Read sets its argument to
	/// the stored value, or to 0, None or an empty string when nothing is stored.
	/// </summary>
	public class AutoGreenConfig : AutoGreenSettingsKey
	{
		/// <summary>
		/// These are the value names the tests also store directly, so a renamed one would no
		/// longer match what the control panel program writes.
		/// </summary>
		const string STR_MODE = "Mode";
		const string STR_ENABLE_RUN_AFTER_USER_LOGON = "EnableRunAfterUserLogon";
		const string STR_DEVICE_SCAN_TIME = "DeviceScanTime";
		const string STR_DEVICE_RESCAN_TIMES = "DeviceRescanTimes";
		const string STR_BLUETOOTH_DEVICE_NAME = "BluetoothDeviceName";
		const string STR_BLUETOOTH_DEVICE_MAC_ADDRESS = "BluetoothDeviceMacAddress";

		public event EventHandler ModeChanged;
		public event EventHandler ScanTimeChanged;
		public event EventHandler RescanTimesChanged;

		public AutoGreenConfig()
		{
			// The ?. lets a change arrive with no handler attached; each watch raises only its own
			// event.
			Watch(STR_MODE, () => ModeChanged?.Invoke(this, EventArgs.Empty));
			Watch(STR_DEVICE_SCAN_TIME, () => ScanTimeChanged?.Invoke(this, EventArgs.Empty));
			Watch(STR_DEVICE_RESCAN_TIMES, () => RescanTimesChanged?.Invoke(this, EventArgs.Empty));
		}

		public void ReadMode(ref EnergySavingModes mode)
		{
			// The stored number is cast without a range check: 2 reads as Suspend, 3 as Hibernate
			// and 0 as None.
			mode = (EnergySavingModes)ReadDWord(STR_MODE);
		}

		public void WriteMode(EnergySavingModes mode)
		{
			WriteDWord(STR_MODE, (uint)mode);
		}

		public bool IsEnableRunAfterUserLogon()
		{
			return ReadDWord(STR_ENABLE_RUN_AFTER_USER_LOGON) != 0;
		}

		/// <param name="scanTime">Seconds.</param>
		public void ReadDeviceScanTime(ref uint scanTime)
		{
			scanTime = ReadDWord(STR_DEVICE_SCAN_TIME);
		}

		public void ReadDeviceRescanTimes(ref uint rescanTimes)
		{
			rescanTimes = ReadDWord(STR_DEVICE_RESCAN_TIMES);
		}

		public void ReadBluetoothDeviceInfo(ref string name, ref string macAddress)
		{
			name = ReadString(STR_BLUETOOTH_DEVICE_NAME);
			macAddress = ReadString(STR_BLUETOOTH_DEVICE_MAC_ADDRESS);
		}
	}
}
