using System;
using System.Diagnostics;
using System.IO;

using Norrano.AutoGreen;
using Norrano.SystemManagement;

namespace aginit
{
    class Program
    {
        static void Main(string[] args)
        {
            WorkingDirectory wokingDir;
            Stopwatch[] sw_ = new Stopwatch[2];

            wokingDir = new WorkingDirectory(false);
            wokingDir.Change2ExeDirectory();

            // sw_[0] spans the whole run and is printed last as the total time.
            sw_[0] = Stopwatch.StartNew();
            Console.WriteLine("RunOnce initialization ...");
            sw_[1] = Stopwatch.StartNew();
            try
            {
                // The companion path is built from the executable's folder, so the entry works no
                // matter which directory the tool was launched from.
                var strFilePath = Path.Combine(wokingDir.ExeDirectory, "agro.exe");

                AppRunOnce agro = new AppRunOnce();
                agro.Write("AutoGreen", strFilePath);
            }
            catch (Exception e)
            {
                // A failure here is only printed, so the background saver step below still runs.
                Console.WriteLine(e);
            }
            finally
            {
                sw_[1].Stop();
                Console.WriteLine(string.Format("  Time: {0}ms", sw_[1].Elapsed.TotalMilliseconds));
            }

            Console.WriteLine("Run AutoGreenBG.exe ...");
            sw_[1].Restart();
            try
            {
                var strFilePath = Path.Combine(wokingDir.ExeDirectory, "AutoGreenBG.exe");
                // If the background saver is not installed next to this tool, nothing is started
                // and no error is printed.
                if (File.Exists(strFilePath) == true)
                {
                    AutoGreenConfig agConfig = new AutoGreenConfig();
                    // Zero means no saving mode is set, and the saver is then not started.
                    EnergySavingModes modes = 0x0;
                    agConfig.ReadMode(ref modes);

                    if ((agConfig.IsEnableRunAfterUserLogon() == true) &&
                        (modes != (EnergySavingModes)0))
                    {
                        AppProcess agbg = new AppProcess();
                        agbg.Initialize(strFilePath);

                        // Starts the saver only when it is not already running.
                        if (agbg.IsProcessExist() == false)
                        {
                            agbg.Start();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                sw_[1].Stop();
                Console.WriteLine(string.Format("  Time: {0}ms", sw_[1].Elapsed.TotalMilliseconds));
            }

            sw_[0].Stop();
            Console.WriteLine(string.Format("Main Time: {0}ms", sw_[0].Elapsed.TotalMilliseconds));
        }
    }
}
