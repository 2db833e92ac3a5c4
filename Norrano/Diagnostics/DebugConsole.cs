using System;
using System.Diagnostics;

namespace Norrano.Diagnostics
{
	public static class DebugConsole
	{
		/// <summary>
		/// Writes the message with its entry type to the console. It is called inside catch
		/// blocks, so it never throws.
		/// </summary>
		/// <param name="isEnabled">false writes nothing.</param>
		public static void WriteLine(string message, EventLogEntryType type, bool isEnabled)
		{
			try
			{
				if (isEnabled)
				{
					Console.WriteLine("[{0}] {1}", type, message);
				}
			}
			catch
			{
			}
		}
	}
}
