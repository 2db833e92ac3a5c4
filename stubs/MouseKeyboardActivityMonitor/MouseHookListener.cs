// Stand-in for the outside library MouseKeyboardActivityMonitor, which no package registry serves
// here: reports mouse moves anywhere on the desktop.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MouseKeyboardActivityMonitor.WinApi;

namespace MouseKeyboardActivityMonitor
{
	public class MouseHookListener : HookListener
	{
		const int WH_MOUSE_LL = 14;
		const int WM_MOUSEMOVE = 0x0200;

		public event MouseEventHandler MouseMove;

		public MouseHookListener(GlobalHooker hooker)
			: base(hooker, WH_MOUSE_LL)
		{
		}

		protected override void ProcessMessage(int message, IntPtr data)
		{
			if (message == WM_MOUSEMOVE)
			{
				// MSLLHOOKSTRUCT starts with the cursor position in screen coordinates.
				int x = Marshal.ReadInt32(data, 0);
				int y = Marshal.ReadInt32(data, 4);
				MouseMove?.Invoke(this, new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
			}
		}
	}
}
