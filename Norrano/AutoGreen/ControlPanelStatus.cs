using System;

namespace Norrano.AutoGreen
{
	/// <summary>
	/// The control panel program sets the running flag while it is open.
	/// </summary>
	public class ControlPanelStatus : AutoGreenSettingsKey
	{
		const string STR_RUNNING_FLAG = "RunningFlag";

		public event EventHandler<ControlPanelStatusChangedEventArgs> Changed;

		public ControlPanelStatus()
		{
			Watch(STR_RUNNING_FLAG, () => Changed?.Invoke(this, new ControlPanelStatusChangedEventArgs()));
		}

		public bool IsEnableRunningFlag()
		{
			return ReadDWord(STR_RUNNING_FLAG) != 0;
		}

		public void EnableRunningFlag(bool isEnable)
		{
			WriteDWord(STR_RUNNING_FLAG, isEnable ? 1u : 0u);
		}
	}
}
