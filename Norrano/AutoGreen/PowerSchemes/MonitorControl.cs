using System;
using System.Runtime.InteropServices;

namespace Norrano.AutoGreen.PowerSchemes
{
	/// <summary>
	/// Turns the monitor off and on through the system command that every window receives.
	/// </summary>
	public class MonitorControl
	{
		const int WM_SYSCOMMAND = 0x0112;
		const int SC_MONITORPOWER = 0xF170;
		const int VAL_MONITOR_OFF = 2;
		const int VAL_MONITOR_ON = -1;
		static readonly IntPtr HWND_BROADCAST = new IntPtr(0xFFFF);

		[DllImport("user32.dll")]
		private static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		public void TurnOff()
		{
			PostMessage(HWND_BROADCAST, WM_SYSCOMMAND, new IntPtr(SC_MONITORPOWER), new IntPtr(VAL_MONITOR_OFF));
		}

		public void TurnOn()
		{
			PostMessage(HWND_BROADCAST, WM_SYSCOMMAND, new IntPtr(SC_MONITORPOWER), new IntPtr(VAL_MONITOR_ON));
		}
	}
}
