using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Norrano.AutoGreen
{
	/// <summary>
	/// The settings key HKEY_CURRENT_USER\Software\Norrano\AutoGreen, shared with the control
	/// panel program (AutoGreen.exe). That program writes the values too, so watched values are
	/// re-read once a second and a change calls its handler.
	/// </summary>
	public abstract class AutoGreenSettingsKey : IDisposable
	{
		const string STR_SETTINGS_KEY = @"Software\Norrano\AutoGreen";
		const double VAL_WATCH_INTERVAL = 1000; //ms

		private readonly Dictionary<string, object> m_watchedValues = new Dictionary<string, object>();
		private readonly Dictionary<string, Action> m_changeHandlers = new Dictionary<string, Action>();
		private System.Timers.Timer m_watchTimer;

		/// <summary>
		/// Nothing stored gives 0.
		/// </summary>
		protected uint ReadDWord(string name)
		{
			object value = ReadValue(name);
			return (value == null) ? 0 : unchecked((uint)Convert.ToInt32(value));
		}

		/// <summary>
		/// Nothing stored gives an empty string.
		/// </summary>
		protected string ReadString(string name)
		{
			return ReadValue(name) as string ?? string.Empty;
		}

		protected void WriteDWord(string name, uint value)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(STR_SETTINGS_KEY))
			{
				key.SetValue(name, unchecked((int)value), RegistryValueKind.DWord);
			}
		}

		/// <summary>
		/// From now on, calls changed when the stored value differs from the one read before.
		/// </summary>
		protected void Watch(string name, Action changed)
		{
			lock (m_watchedValues)
			{
				m_watchedValues[name] = ReadValue(name);
				m_changeHandlers[name] = changed;
			}

			if (m_watchTimer == null)
			{
				m_watchTimer = new System.Timers.Timer(VAL_WATCH_INTERVAL);
				m_watchTimer.Elapsed += WatchTimer_Elapsed;
				m_watchTimer.Start();
			}
		}

		public void Dispose()
		{
			if (m_watchTimer != null)
			{
				m_watchTimer.Dispose();
			}
		}

		private static object ReadValue(string name)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(STR_SETTINGS_KEY))
			{
				return (key == null) ? null : key.GetValue(name);
			}
		}

		private void WatchTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			List<Action> changes = new List<Action>();

			// Ticks of a slow handler can overlap; the lock lets each change be seen once.
			lock (m_watchedValues)
			{
				foreach (string name in new List<string>(m_watchedValues.Keys))
				{
					object value = ReadValue(name);
					if (!Equals(value, m_watchedValues[name]))
					{
						m_watchedValues[name] = value;
						changes.Add(m_changeHandlers[name]);
					}
				}
			}

			foreach (Action changed in changes)
			{
				changed();
			}
		}
	}
}
