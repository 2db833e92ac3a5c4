using Microsoft.Win32;

namespace Norrano.AutoGreen
{
	/// <summary>
	/// Registers a program that Windows runs once at the user's next logon.
	/// </summary>
	public class AppRunOnce
	{
		const string STR_RUNONCE_KEY = @"Software\Microsoft\Windows\CurrentVersion\RunOnce";

		public void Write(string name, string path)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(STR_RUNONCE_KEY))
			{
				key.SetValue(name, path);
			}
		}
	}
}
