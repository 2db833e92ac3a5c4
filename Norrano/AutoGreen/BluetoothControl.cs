using System;
using System.Collections.Generic;
using System.Linq;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;

namespace Norrano.AutoGreen
{
	/// <summary>
	/// Looks for Bluetooth devices in range through the Windows Bluetooth stack.
	/// </summary>
	public class BluetoothControl
	{
		private TimeSpan m_inquiryLength;
		private IReadOnlyCollection<BluetoothDeviceInfo> m_devices = new BluetoothDeviceInfo[0];

		/// <param name="inquirySeconds">How long one discovery listens for devices.</param>
		public void Init(int inquirySeconds)
		{
			m_inquiryLength = TimeSpan.FromSeconds(inquirySeconds);
		}

		/// <summary>
		/// Is there a Bluetooth radio.
		/// </summary>
		public bool DongleExist
		{
			get { return BluetoothRadio.Default != null; }
		}

		/// <summary>
		/// Runs a discovery and gives the number of devices found. IsDeviceExist looks in them.
		/// </summary>
		public int DeviceCount
		{
			get
			{
				using (BluetoothClient client = new BluetoothClient())
				{
					client.InquiryLength = m_inquiryLength;
					m_devices = client.DiscoverDevices();
				}

				return m_devices.Count;
			}
		}

		/// <summary>
		/// Was the device with this address found by the last discovery.
		/// </summary>
		public bool IsDeviceExist(string macAddress)
		{
			BluetoothAddress address;

			if (!BluetoothAddress.TryParse(macAddress, out address))
			{
				return false;
			}

			return m_devices.Any(device => address.Equals(device.DeviceAddress));
		}
	}
}
