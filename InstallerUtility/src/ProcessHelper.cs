/*
 * Process utilities shared by the installer: they find the folder of the running program, start
 * other programs hidden and optionally wait for them, and stop processes by module name. Failures
 * are written to the shared log and reported through return values instead of exceptions.
 */
using System;
using System.Diagnostics;

namespace InstallerUtility
{
    class ProcessHelper
    {
        LogFile logFile;
        public ProcessHelper(LogFile logFile)
        {
            this.logFile = logFile;
        }
        public void Write()
        {
            
            logFile.WriteToFile("GetCurrentProcessDir", "test test");
        }
        /// <summary>
        /// Get current process directory
        /// </summary>
        /// <returns>current directory.</returns>
        public string GetCurrentProcessDir()
        {
            string processDir = "";
            try
            {
                Process process = Process.GetCurrentProcess();
                ProcessModule processModule = process.MainModule;
                // Keeps everything up to and including the last backslash, e.g.
                // "C:\setup\Install.exe" gives "C:\setup\"; on any error "" is returned.
                int pos = processModule.FileName.LastIndexOf("\\");
                processDir = processModule.FileName.Substring(0, pos + 1);
            }
            catch (System.Exception e)
            {
                logFile.WriteToFile("GetCurrentProcessDir", e.Message);
            }
            return processDir;
        }

        /// <summary>
        /// Launch certain process
        /// </summary>
        /// <returns>true if running successfully, else return false.</returns>
        public bool LaunchProcess(string process, string workingDir, string arguments, bool isWait)
        {
            // Returns true once the program has started, and also exited when isWait is set; its
            // exit code is never read. UseShellExecute must be false for CreateNoWindow to take
            // effect.
            Process proc = new Process();
            proc.StartInfo.WorkingDirectory = workingDir;
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.FileName = process;
            proc.StartInfo.Arguments = arguments;
            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            try
            {
                proc.Start();
                if (isWait == true)
                {
                    while (proc.HasExited == false)
                    {
                        proc.WaitForExit();
                    }
                }
            }
            catch (System.Exception e)
            {
                logFile.WriteToFile("LaunchProcess", e.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Finds and kills a running process
        /// </summary>
        /// <returns>1 if a matching process was killed, else 0.</returns>
        public int FindAndKillProcess(string processName)
        {
            // Stops every process whose first module name matches, ignoring case, e.g. "KBD.EXE"
            // for "kbd.exe"; it returns 1 if at least one matched, else 0.
            int retVal = 0;

            int iSuccessCount = 0;
            Process[] arrProcesses = Process.GetProcesses();
            foreach (Process p in arrProcesses)
            {
                // The process object we've gotten back might not have a valid Id.  We
                // can't get any other information from it, so we'll just have to skip it
                if (p.Id == 0)
                    continue;

                ProcessModuleCollection pModules;
                try
                {
                    // Reading another process's modules can throw, e.g. for system processes or
                    // without access; the process is then logged and skipped.
                    pModules = p.Modules;
                    string strModuleName = pModules[0].ModuleName;
                    if (strModuleName.ToLower().CompareTo(processName.ToLower()) == 0)
                    {
                        p.Kill();
                        iSuccessCount++;
                        retVal = 1;
                    }
                }
                catch (System.Exception e)
                {
                    logFile.WriteToFile("FindAndKillProcess", e.Message);
                    pModules = null;
                }
            }

            return retVal;
        }
    }
}
