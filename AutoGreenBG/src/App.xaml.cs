using System.Windows;

namespace AutoGreenBG
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application
    {
		protected override void OnStartup(StartupEventArgs e)
		{
			Norrano.SystemManagement.WorkingDirectory workingDirectory = new Norrano.SystemManagement.WorkingDirectory();
			// Makes relative paths resolve against the executable's folder rather than the launch
			// directory.
			workingDirectory.Change2ExeDirectory();
		}
	}
}
