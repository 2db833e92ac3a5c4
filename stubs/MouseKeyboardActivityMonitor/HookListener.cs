// Stand-in for the outside library MouseKeyboardActivityMonitor, which no package registry serves
// here: the part its mouse and keyboard listeners share.
using System;
using MouseKeyboardActivityMonitor.WinApi;

namespace MouseKeyboardActivityMonitor
{
	public abstract class HookListener : IDisposable
	{
		private readonly GlobalHooker m_hooker;
		private readonly int m_hookId;
		// Kept in a field so the garbage collector leaves the delegate that user32 calls.
		private readonly GlobalHooker.HookProc m_hookProc;
		private IntPtr m_hook = IntPtr.Zero;

		internal HookListener(GlobalHooker hooker, int hookId)
		{
			m_hooker = hooker;
			m_hookId = hookId;
			m_hookProc = HookCallback;
		}

		public bool Enabled
		{
			get { return m_hook != IntPtr.Zero; }
			set
			{
				if (value && m_hook == IntPtr.Zero)
				{
					m_hook = m_hooker.Subscribe(m_hookId, m_hookProc);
				}
				else if (!value && m_hook != IntPtr.Zero)
				{
					m_hooker.Unsubscribe(m_hook);
					m_hook = IntPtr.Zero;
				}
			}
		}

		/// <param name="message">The window message, e.g. WM_MOUSEMOVE.</param>
		/// <param name="data">The hook's MSLLHOOKSTRUCT or KBDLLHOOKSTRUCT.</param>
		protected abstract void ProcessMessage(int message, IntPtr data);

		public void Dispose()
		{
			Enabled = false;
		}

		private IntPtr HookCallback(int code, IntPtr wParam, IntPtr lParam)
		{
			// A negative code must be passed on untouched.
			if (code >= 0)
			{
				ProcessMessage(wParam.ToInt32(), lParam);
			}
			return GlobalHooker.CallNextHookEx(m_hook, code, wParam, lParam);
		}
	}
}
