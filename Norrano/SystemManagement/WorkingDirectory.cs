using System.IO;
using System.Reflection;

namespace Norrano.SystemManagement
{
	/// <summary>
	/// The folder of the running program's exe, and a way to make it the current directory.
	/// </summary>
	public class WorkingDirectory
	{
		public string ExeDirectory { get; private set; }

		public WorkingDirectory()
			: this(false)
		{
		}

		/// <param name="isChange2ExeDirectory">true makes the exe's folder the current directory at once.</param>
		public WorkingDirectory(bool isChange2ExeDirectory)
		{
			ExeDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

			if (isChange2ExeDirectory)
			{
				Change2ExeDirectory();
			}
		}

		public void Change2ExeDirectory()
		{
			Directory.SetCurrentDirectory(ExeDirectory);
		}
	}
}
