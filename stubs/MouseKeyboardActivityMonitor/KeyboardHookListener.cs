// Stand-in for the outside library MouseKeyboardActivityMonitor, which no package registry serves
// here: reports keys pressed in any application.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MouseKeyboardActivityMonitor.WinApi;

namespace MouseKeyboardActivityMonitor
{
	public class KeyboardHookListener : HookListener
	{
		const int WH_KEYBOARD_LL = 13;
		const int WM_KEYDOWN = 0x0100;
		const int WM_SYSKEYDOWN = 0x0104;

		public event KeyEventHandler KeyDown;

		public KeyboardHookListener(GlobalHooker hooker)
			: base(hooker, WH_KEYBOARD_LL)
		{
		}

		protected override void ProcessMessage(int message, IntPtr data)
		{
			if (message == WM_KEYDOWN || message == WM_SYSKEYDOWN)
			{
				// KBDLLHOOKSTRUCT starts with the virtual-key code.
				Keys keyCode = (Keys)Marshal.ReadInt32(data, 0);
				KeyDown?.Invoke(this, new KeyEventArgs(keyCode));
			}
		}
	}
}
