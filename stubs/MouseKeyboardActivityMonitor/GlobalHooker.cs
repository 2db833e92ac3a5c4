// Stand-in for the outside library MouseKeyboardActivityMonitor, which no package registry serves
// here: a small working replacement with the members this project calls, installing system-wide
// low-level hooks through user32.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace MouseKeyboardActivityMonitor.WinApi
{
	/// <summary>
	/// Hooks the input of every application. The thread that enables a listener must pump
	/// messages, as a WPF or Windows Forms UI thread does.
	/// </summary>
	public class GlobalHooker
	{
		internal delegate IntPtr HookProc(int code, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", SetLastError = true)]
		private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, uint dwThreadId);

		[DllImport("user32.dll")]
		internal static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		private static extern bool UnhookWindowsHookEx(IntPtr hhk);

		internal IntPtr Subscribe(int hookId, HookProc hookProc)
		{
			IntPtr hook = SetWindowsHookEx(hookId, hookProc, Marshal.GetHINSTANCE(typeof(GlobalHooker).Module), 0);
			if (hook == IntPtr.Zero)
			{
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
			return hook;
		}

		internal void Unsubscribe(IntPtr hook)
		{
			UnhookWindowsHookEx(hook);
		}
	}
}
