namespace Norrano.AutoGreen
{
	/// <summary>
	/// Whether the last scan saw the user's device, stored for the control panel program to show.
	/// </summary>
	public class BluetoothDeviceSearchResult : AutoGreenSettingsKey
	{
		const string STR_SEARCH_RESULT = "SearchResult";

		public void WriteResult(bool isFound)
		{
			WriteDWord(STR_SEARCH_RESULT, isFound ? 1u : 0u);
		}
	}
}
