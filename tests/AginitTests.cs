/*
 * Checks what aginit.exe does at logon by running a copy of it and reading its console output and
 * the stored settings. Each test gets a fresh temporary folder, filled in the constructor and
 * deleted in Dispose, so the programs aginit looks for beside itself can be placed or left out per
 * test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace AutoGreen.Tests
{
	/// <summary>
	/// Runs aginit.exe from a folder of its own, as a user starts it at logon.
	/// </summary>
	public class AginitTests : Settings
	{
		private readonly string m_folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		public AginitTests()
		{
			Directory.CreateDirectory(m_folder);
			string built = AppDomain.CurrentDomain.BaseDirectory;
			foreach (string file in new[] { "aginit.exe", "Norrano.dll" })
			{
				File.Copy(Path.Combine(built, file), Path.Combine(m_folder, file));
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			Directory.Delete(m_folder, true);
		}

		/// <summary>
		/// A stand-in saver beside aginit.exe that only leaves a file behind when it is started.
		/// </summary>
		private string PlaceSaver()
		{
			string saver = Path.Combine(m_folder, "AutoGreenBG.exe");
			// The shell script creates a file named started next to itself, so that file showing
			// up proves aginit launched it; chmod makes the script runnable.
			File.WriteAllText(saver, "#!/bin/sh\ntouch \"$(dirname \"$0\")/started\"\n");
			Process.Start("chmod", "+x " + saver).WaitForExit();
			return Path.Combine(m_folder, "started");
		}

		private string RunAginit()
		{
			// The working directory is the temp folder, not m_folder, so aginit must find the
			// files beside it by its own location.
			ProcessStartInfo startInfo = new ProcessStartInfo(Path.Combine(m_folder, "aginit.exe"))
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				WorkingDirectory = Path.GetTempPath()
			};
			using (Process aginit = Process.Start(startInfo))
			{
				// Output is read to the end before WaitForExit so a full pipe cannot stall the
				// child process.
				string output = aginit.StandardOutput.ReadToEnd();
				aginit.WaitForExit();
				return output;
			}
		}

		[Fact]
		public void RegistersAgroBesideItInRunOnceAndTimesEachStep()
		{
			string output = RunAginit();

			Assert.Equal(Path.Combine(m_folder, "agro.exe"), Stored(STR_RUNONCE_KEY, "AutoGreen"));
			// Carriage returns are removed so the pattern holds for either line ending; it fixes
			// the order of the three timed steps.
			Assert.Matches(@"^RunOnce initialization \.\.\.\n  Time: [\d.]+ms\nRun AutoGreenBG.exe \.\.\.\n  Time: [\d.]+ms\nMain Time: [\d.]+ms\n$", output.Replace("\r", ""));
			Assert.DoesNotContain("Time: 0ms", output);
		}

		[Fact]
		public void StartsTheSaverBesideItWhenEnabledWithAMode()
		{
			string started = PlaceSaver();
			Store("EnableRunAfterUserLogon", 1);
			Store("Mode", (int)Norrano.AutoGreen.EnergySavingModes.Hibernate);

			RunAginit();

			Assert.True(SpinWait.SpinUntil(() => File.Exists(started), 5000));
		}

		[Theory]
		[InlineData(1, 0, true, false)]
		[InlineData(0, 1, true, false)]
		[InlineData(1, 1, false, false)]
		[InlineData(1, 1, true, true)]
		public void StartsNothingOtherwise(int enableRunAfterUserLogon, int mode, bool hasSaver, bool isSaverRunning)
		{
			// The four cases are: not enabled, mode 0, no saver file, and a process named
			// AutoGreenBG already running.
			string started = hasSaver ? PlaceSaver() : Path.Combine(m_folder, "started");
			Store("EnableRunAfterUserLogon", enableRunAfterUserLogon);
			Store("Mode", mode);
			Process running = null;
			try
			{
				if (isSaverRunning)
				{
					// A copy of sleep renamed to AutoGreenBG gives a process with that name for 30
					// seconds.
					File.Copy("/bin/sleep", Path.Combine(m_folder, "AutoGreenBG"));
					running = Process.Start(Path.Combine(m_folder, "AutoGreenBG"), "30");
					Assert.True(SpinWait.SpinUntil(() => Process.GetProcessesByName("AutoGreenBG").Length > 0, 5000));
				}

				string output = RunAginit();
				// The pause gives a saver that was started by mistake time to leave its file
				// before the check for its absence.
				Thread.Sleep(500);

				Assert.False(File.Exists(started));
				Assert.DoesNotContain("Exception", output);
			}
			finally
			{
				// A process named AutoGreenBG left running would keep aginit from starting the saver in the other tests.
				if (running != null)
				{
					running.Kill();
				}
			}
		}
	}
}
