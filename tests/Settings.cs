using System;
using Microsoft.Win32;
using Xunit;

// Every test shares the current user's registry, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutoGreen.Tests
{
	/// <summary>
	/// Gives each test an empty settings key, as the control panel program would find it new, and
	/// removes what the test stored.
	/// </summary>
	public abstract class Settings : IDisposable
	{
		public const string STR_SETTINGS_KEY = @"Software\Norrano\AutoGreen";
		public const string STR_RUNONCE_KEY = @"Software\Microsoft\Windows\CurrentVersion\RunOnce";

		protected Settings()
		{
			Clear();
		}

		/// <summary>
		/// Stores a value as the control panel program does.
		/// </summary>
		public static void Store(string name, object value)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(STR_SETTINGS_KEY))
			{
				key.SetValue(name, value);
			}
		}

		public static object Stored(string keyPath, string name)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath))
			{
				return (key == null) ? null : key.GetValue(name);
			}
		}

		public virtual void Dispose()
		{
			Clear();
		}

		private static void Clear()
		{
			Registry.CurrentUser.DeleteSubKeyTree(STR_SETTINGS_KEY, false);
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(STR_RUNONCE_KEY))
			{
				key.DeleteValue("AutoGreen", false);
			}
		}
	}
}
