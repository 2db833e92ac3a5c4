/*
 * Calls Windows power functions directly; each method makes one call and drops the bool it
 * returns.
 */
using System.Runtime.InteropServices;

namespace Norrano.AutoGreen.PowerSchemes
{
	/// <summary>
	/// Locks, suspends or hibernates the PC.
	/// </summary>
	public class ComputerControl
	{
		[DllImport("user32.dll")]
		private static extern bool LockWorkStation();

		[DllImport("powrprof.dll")]
		private static extern bool SetSuspendState(bool hibernate, bool forceCritical, bool disableWakeEvent);

		public void Lock()
		{
			LockWorkStation();
		}

		public void Suspend()
		{
			// The first argument chooses sleep when false and hibernate when true; forcing and
			// disabling wake events stay off.
			SetSuspendState(false, false, false);
		}

		public void Hibernate()
		{
			SetSuspendState(true, false, false);
		}
	}
}
