/*
 * Runs two timed steps in order, with both paths built from the executable's directory: it hands
 * the path of agro.exe, under the name "AutoGreen", to AppRunOnce, and then starts AutoGreenBG.exe
 * when the config allows it. Each step catches and prints its own exception, so a failure in the
 * first still lets the second run, and each step's time and the total are printed.
 */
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
            WorkingDirectory workingDir;
            // Index 1 is shared by both steps: it is started for the first step and restarted for
            // the second.
            Stopwatch[] stopwatches = new Stopwatch[2];

            workingDir = new WorkingDirectory(false);
            workingDir.Change2ExeDirectory();

            // stopwatches[0] spans the whole run and is printed last as the total time.
            stopwatches[0] = Stopwatch.StartNew();
            Console.WriteLine("RunOnce initialization ...");
            stopwatches[1] = Stopwatch.StartNew();
            try
            {
                var strFilePath = Path.Combine(workingDir.ExeDirectory, "agro.exe");

                AppRunOnce agro = new AppRunOnce();
                agro.Write("AutoGreen", strFilePath);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                // Being in finally, the step time is printed even when Write throws.
                stopwatches[1].Stop();
                Console.WriteLine(string.Format("  Time: {0}ms", stopwatches[1].Elapsed.TotalMilliseconds));
            }

            Console.WriteLine("Run AutoGreenBG.exe ...");
            stopwatches[1].Restart();
            try
            {
                var strFilePath = Path.Combine(workingDir.ExeDirectory, "AutoGreenBG.exe");
                // A missing AutoGreenBG.exe skips the step with no message, and only its time is
                // printed.
                if (File.Exists(strFilePath) == true)
                {
                    AutoGreenConfig agConfig = new AutoGreenConfig();
                    // None means no saving mode is set, and the saver is then not started.
                    EnergySavingModes mode = EnergySavingModes.None;
                    agConfig.ReadMode(ref mode);

                    if ((agConfig.IsEnableRunAfterUserLogon() == true) &&
                        (mode != EnergySavingModes.None))
                    {
                        AppProcess agbg = new AppProcess();
                        agbg.Initialize(strFilePath);

                        // Start is skipped when IsProcessExist reports that the process already
                        // exists, so this run makes at most one launch.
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
                stopwatches[1].Stop();
                Console.WriteLine(string.Format("  Time: {0}ms", stopwatches[1].Elapsed.TotalMilliseconds));
            }

            stopwatches[0].Stop();
            Console.WriteLine(string.Format("Main Time: {0}ms", stopwatches[0].Elapsed.TotalMilliseconds));
        }
    }
}
