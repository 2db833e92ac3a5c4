namespace Norrano.AutoGreen
{
	/// <summary>
	/// What happens when the user's Bluetooth device is gone. Stored as the DWORD "Mode".
	/// </summary>
	public enum EnergySavingModes
	{
		None = 0,
		Standby,
		Suspend,
		Hibernate
	}
}
