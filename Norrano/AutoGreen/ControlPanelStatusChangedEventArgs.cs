using System;

namespace Norrano.AutoGreen
{
	/// <summary>
	/// Raised when the running flag changes; the handler reads the flag itself.
	/// </summary>
	public class ControlPanelStatusChangedEventArgs : EventArgs
	{
	}
}
