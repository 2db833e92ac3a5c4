using System.Diagnostics;
using System.IO;

namespace Norrano.SystemManagement
{
	/// <summary>
	/// Starts a program's exe, and tells whether a process of that exe's name runs.
	/// </summary>
	public class AppProcess
	{
		private string m_exePath;

		public void Initialize(string exePath)
		{
			m_exePath = exePath;
		}

		public bool IsProcessExist()
		{
			return IsProcessExist(Path.GetFileNameWithoutExtension(m_exePath));
		}

		/// <param name="processName">The exe's name without ".exe", e.g. "AutoGreen".</param>
		public static bool IsProcessExist(string processName)
		{
			return Process.GetProcessesByName(processName).Length > 0;
		}

		public void Start()
		{
			Process.Start(m_exePath);
		}
	}
}
