/*
 * Checks that AutoGreenConfig, ControlPanelStatus and BluetoothDeviceSearchResult read, write and
 * watch the same stored values the tests set through Store and check through Stored. Reads are
 * checked against both stored and absent values, writes by the raw numbers they leave, and
 * notifications by counting handler calls.
 */
using System;
using System.Threading;
using Microsoft.Win32;
using Norrano.AutoGreen;
using Xunit;

namespace AutoGreen.Tests
{
	/// <summary>
	/// The settings that the saver and aginit share with the control panel program.
	/// </summary>
	public class SettingsTests : Settings
	{
		[Fact]
		public void ReadGivesTheStoredValues()
		{
			// The raw 2 must come back as Suspend, which ties the stored number to the enum.
			Store("Mode", 2);
			Store("EnableRunAfterUserLogon", 1);
			Store("DeviceScanTime", 5);
			Store("DeviceRescanTimes", 4);
			Store("BluetoothDeviceName", "Phone");
			Store("BluetoothDeviceMacAddress", "00:11:22:33:44:55");
			EnergySavingModes mode = EnergySavingModes.None;
			uint scanTime = 0, rescanTimes = 0;
			string name = string.Empty, macAddress = string.Empty;

			using (AutoGreenConfig config = new AutoGreenConfig())
			{
				config.ReadMode(ref mode);
				config.ReadDeviceScanTime(ref scanTime);
				config.ReadDeviceRescanTimes(ref rescanTimes);
				config.ReadBluetoothDeviceInfo(ref name, ref macAddress);
				Assert.True(config.IsEnableRunAfterUserLogon());
			}

			Assert.Equal(EnergySavingModes.Suspend, mode);
			Assert.Equal(5u, scanTime);
			Assert.Equal(4u, rescanTimes);
			Assert.Equal("Phone", name);
			Assert.Equal("00:11:22:33:44:55", macAddress);
		}

		[Fact]
		public void ReadGivesZeroNoneOrEmptyWhenNothingIsStored()
		{
			// The starting values are not the defaults, so the asserts show that each Read
			// overwrites its argument rather than leaving it.
			EnergySavingModes mode = EnergySavingModes.Hibernate;
			uint scanTime = 9, rescanTimes = 9;
			string name = "x", macAddress = "x";

			using (AutoGreenConfig config = new AutoGreenConfig())
			using (ControlPanelStatus status = new ControlPanelStatus())
			{
				config.ReadMode(ref mode);
				config.ReadDeviceScanTime(ref scanTime);
				config.ReadDeviceRescanTimes(ref rescanTimes);
				config.ReadBluetoothDeviceInfo(ref name, ref macAddress);
				Assert.False(config.IsEnableRunAfterUserLogon());
				Assert.False(status.IsEnableRunningFlag());
			}

			Assert.Equal(EnergySavingModes.None, mode);
			Assert.Equal(0u, scanTime);
			Assert.Equal(0u, rescanTimes);
			Assert.Equal(string.Empty, name);
			Assert.Equal(string.Empty, macAddress);
		}

		[Fact]
		public void WrittenModeAndSearchResultAreWhatTheControlPanelReads()
		{
			using (AutoGreenConfig config = new AutoGreenConfig())
			using (BluetoothDeviceSearchResult searchResult = new BluetoothDeviceSearchResult())
			{
				config.WriteMode(EnergySavingModes.Hibernate);
				searchResult.WriteResult(true);
				// Hibernate is stored as 3 and true as 1.
				Assert.Equal(3, Stored(STR_SETTINGS_KEY, "Mode"));
				Assert.Equal(1, Stored(STR_SETTINGS_KEY, "SearchResult"));

				config.WriteMode(EnergySavingModes.None);
				searchResult.WriteResult(false);
			}

			// These are checked after both objects are disposed, so the values written last stay
			// stored.
			Assert.Equal(0, Stored(STR_SETTINGS_KEY, "Mode"));
			Assert.Equal(0, Stored(STR_SETTINGS_KEY, "SearchResult"));
		}

		[Theory]
		[InlineData("Mode", 1, 0, 0)]
		[InlineData("DeviceScanTime", 0, 1, 0)]
		[InlineData("DeviceRescanTimes", 0, 0, 1)]
		public void AStoredChangeRaisesItsOwnEventOnce(string name, int modeChanges, int scanTimeChanges, int rescanTimesChanges)
		{
			// The value is stored before the config exists, so only the change below should count.
			Store(name, 2);
			int modeChanged = 0, scanTimeChanged = 0, rescanTimesChanged = 0;

			using (AutoGreenConfig config = new AutoGreenConfig())
			{
				// Interlocked keeps the counts right if handlers run on another thread.
				config.ModeChanged += (sender, e) => Interlocked.Increment(ref modeChanged);
				config.ScanTimeChanged += (sender, e) => Interlocked.Increment(ref scanTimeChanged);
				config.RescanTimesChanged += (sender, e) => Interlocked.Increment(ref rescanTimesChanged);

				Store(name, 3);
				// The wait lets a late or repeated notification arrive, so a second event would
				// show in the count.
				Thread.Sleep(2500);
			}

			Assert.Equal(new[] { modeChanges, scanTimeChanges, rescanTimesChanges }, new[] { modeChanged, scanTimeChanged, rescanTimesChanged });
		}

		[Fact]
		public void RunningFlagSetAndClearedRaisesChanged()
		{
			int changed = 0;

			using (ControlPanelStatus status = new ControlPanelStatus())
			{
				status.Changed += (sender, e) => Interlocked.Increment(ref changed);

				Store("RunningFlag", 1);
				// SpinUntil waits up to three seconds for the change notification instead of
				// sleeping a fixed time.
				Assert.True(SpinWait.SpinUntil(() => changed == 1, 3000));
				Assert.True(status.IsEnableRunningFlag());

				// A write by the status object itself also raises Changed, so the count reaches 2.
				status.EnableRunningFlag(false);
				Assert.True(SpinWait.SpinUntil(() => changed == 2, 3000));
				Assert.False(status.IsEnableRunningFlag());
			}
		}
	}
}
