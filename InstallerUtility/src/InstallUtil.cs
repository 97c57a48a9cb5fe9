/*
 * Entry point of a command-line tool that installs or uninstalls keyboard components by running
 * batch files and other programs from its own folder, and returns the result as the process exit
 * code. Main creates one LogFile, and InstallUtil shares it with ProcessHelper and HelperFuncs.
 * InstallAction first reads the command line, which sets installCode, then checks for
 * administrator rights and stops any running kbd.exe and KbdStub.exe. It then takes either the
 * install or the uninstall path. Main closes the log only after InstallAction returns, so the log
 * file is written out.
 */
using System;
using System.IO;
using System.Threading;
using Microsoft.Win32;

namespace InstallerUtility
{
    class InstallUtil
    {
        private const string HP_DIR = "c:\\hp\\";
        private const string KBD_INSTALL = "kbd.bat";
        private const string KBD_UNINSTALL = "unkbd.bat";
        private const string KBD_INSTALLER = "Install.exe";
        private const string KBD_EXE = "kbd.exe";
        private const string KBD_STUB_EXE = "KbdStub.exe";
        private const string WARNING = "Can't continue your task!  Please make sure you have administrator privilege!";

        private const string INSTALLPARAM = "";
        private const string UNINSTALLPARAM = "/u";
        private const string WINDOWS_REGSVR32 = "C:\\WINDOWS\\SYSTEM32\\REGSVR32.EXE";
        private const string UNREGSVR32_PARAM = "/S /U";
  
        private const string PROGRAMS_FILES = "program.txt";
        private const string VCPACKAGE = "Microsoft Visual C++ 2005 Redistributable";
        private const string VCPACKAGE_EXE = "Ocx\\vcredist_x86.exe";

        private const string WINDOWS_REGEDIT = "C:\\WINDOWS\\REGEDIT.EXE";
        private const string EHOME_DIR = "c:\\Windows\\ehome";
        private const string MCEREG_EXE = "RegisterMCEApp.exe";
        private const string UNREGEDIT_PARAM = "/S /D";
        private const string RC_DIR = "RC\\";
        private const string SETUP_EXE = "setup.msi";
        private const string SETUP_UNINSTALL = "MsiExec.exe";
        private const string SETUP_UNINSTALL_CMD = "/Q /X{55979C41-7D6A-49CC-B591-64AC1BBE2C8B}";
        private const string SETUP_CMD = "/Q ARPSYSTEMCOMPONENT=1";
        private const string regedit = "regedit.exe";
        /// <summary>
        /// InstallAction returns SUCCESSWR on success and FAILED on every rejected check or failed
        /// step; the shown code never returns SUCCESS or CANCELED.
        /// </summary>
        enum ExitCode : int
        {
            SUCCESS = 0,
            FAILED = 259,
            SUCCESSWR = 3010,
            CANCELED = 1602
        };
        enum InstallCode : int
        {
            INSTALL = 0,
            UNINSTALL = 1
        };
        private LogFile logFile;
        private ProcessHelper ph;
        private HelperFuncs hf;
        private UserAccountHelper uah;
        private string _locale;
        string[] cmdParams;
        int installCode;
        /// <summary>
        /// The UI culture name is captured once, here, e.g. "ja-JP"; InstallAction later uses its
        /// first two letters to choose the Japanese registry import.
        /// </summary>
        public InstallUtil(string[] cmdLine, LogFile logFile)
        {
            this.logFile = logFile;
            cmdParams = cmdLine;
            ph = new ProcessHelper(logFile);
            hf = new HelperFuncs(logFile);
            uah = new UserAccountHelper();
            _locale = System.Threading.Thread.CurrentThread.CurrentUICulture.ToString();
        }
        /// <summary>
        /// After this call the helpers are null, so InstallAction must not be called again on this
        /// instance.
        /// </summary>
        public void CleanUp()
        {
            ph = null;
            hf = null;
            uah = null;
        }


        /// <summary>
        /// Reading this property has a side effect: it sets installCode. No arguments select
        /// install, and a first argument equal to "/u" in any case, e.g. "/U", selects uninstall.
        /// Anything else, e.g. "/x", is logged and returns false. Arguments after the first are
        /// ignored.
        /// </summary>
        public bool IsCmdParamValid
        {
            get
            {
                if (cmdParams.Length == 0)
                {
                    installCode = (int)InstallCode.INSTALL;
                    return true;
                }
                else if (string.Compare(cmdParams[0], UNINSTALLPARAM, true) == 0)
                {
                    installCode = (int)InstallCode.UNINSTALL;
                    return true;
                }
                logFile.WriteToFile("IsCmdParamValid", "The command line parameter is wrong.");
                return false;
            }
        }
        /// <summary>
        /// Reads the list line by line and stops right after the first line that contains the
        /// package name, because the loop also tests retVal. If the file can't be opened, the
        /// exception reaches InstallAction's catch, which gives FAILED.
        /// </summary>
        public bool IsVCPackageInstalled(string fileName)
        {
            bool retVal = false;
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(fs);
            string str = string.Empty;
            while ((str = sr.ReadLine()) != null && !retVal)
            {
                if (str.Contains(VCPACKAGE))
                {
                    retVal = true;
                }
            }
            sr.Close();
            return retVal;
        }
        /// <summary>
        /// Runs appName once for each file with "args file" as its arguments, waiting each time; a
        /// failed launch is logged by LaunchProcess and the loop goes on.
        /// </summary>
        public void KbdFiles(string[] files, string appName, string args)
        {
            string tmp;
            foreach (string kbdFile in files)
            {
                tmp = args + " " + kbdFile;
                ph.LaunchProcess(appName, "", tmp, true);
            }
        }
        public int InstallAction()
        {
            // This must run before the branch below, because it is what sets installCode.
            if (!IsCmdParamValid)
            {
                return (int)ExitCode.FAILED;
            }
            if (!uah.IsAdministratorAccount())
            {
                logFile.WriteToFile("InstallAction", "Can't perform action because it's not administrator account!");
                return (int)ExitCode.FAILED;
            }
            // The return values are ignored, so finding no such process is not an error.
            ph.FindAndKillProcess(KBD_EXE);
            ph.FindAndKillProcess(KBD_STUB_EXE);

            // The directory ends with a backslash, which the concatenations below rely on; if the
            // lookup fails it is empty, and the names become relative.
            string processDir = ph.GetCurrentProcessDir();
            try
            {
                if (installCode == (int)InstallCode.INSTALL)
                {
                    // The uninstall batch runs to its end before the install batch starts. FAILED
                    // comes only from a failure to start a program; the batch files' own exit
                    // codes are not read.
                    if (!ph.LaunchProcess(processDir + KBD_UNINSTALL, processDir, "", true))
                    {
                        return (int)ExitCode.FAILED;
                    }
                    if (!ph.LaunchProcess(KBD_INSTALL, processDir, "", true))
                    {
                        return (int)ExitCode.FAILED;
                    }

                    string locale = string.Empty;
                    // For "ja-JP" this gives "ja". With the invariant culture the name is empty,
                    // so Substring throws and the catch below returns FAILED.
                    locale = _locale.Substring(0, 2).ToLowerInvariant();

                    if (locale == "ja")
                    {
                        // The Japanese keyboard settings are imported silently; a failed import
                        // does not stop the install. The path is quoted, as the setup folder may
                        // hold spaces.
                        ph.LaunchProcess(WINDOWS_REGEDIT, "", "/S \"" + processDir + "KbdReg\\JP106Key.reg\"", true);
                    }

                    string applistFile = processDir + InstallUtil.PROGRAMS_FILES;
                    // The C++ runtime installer runs only when program.txt exists and no line in
                    // it names the package; with no list file this step is skipped.
                    if (File.Exists(applistFile) && ! IsVCPackageInstalled(applistFile))
                    {
                        if (!ph.LaunchProcess(processDir + VCPACKAGE_EXE, processDir, "", true))
                        {
                            return (int)ExitCode.FAILED;
                        }
                    }
                }
                else
                {
                    // In the uninstall branch, unkbd.bat is copied to c:\hp\ and run from there.
                    // An old copy is deleted first, because File.Copy without overwrite throws
                    // when the target already exists.
                    if (Directory.Exists(processDir) && File.Exists(processDir + KBD_UNINSTALL) && installCode == (int)InstallCode.UNINSTALL)
                    {
                        if (!Directory.Exists(HP_DIR))
                        {
                            Directory.CreateDirectory(HP_DIR);
                        }
                        if (File.Exists(HP_DIR + KBD_UNINSTALL))
                        {
                            File.Delete(HP_DIR + KBD_UNINSTALL);
                        }
                        File.Copy(processDir + InstallUtil.KBD_UNINSTALL, HP_DIR + InstallUtil.KBD_UNINSTALL);
                    }
                    // This runs without waiting, and its result is ignored, so uninstall reports
                    // success once the batch has been launched.
                    ph.LaunchProcess(HP_DIR + KBD_UNINSTALL, HP_DIR, InstallUtil.INSTALLPARAM, false);
                }
                logFile.WriteToFile("InstallAction", "Your install/uninstall action is successful!");
                return (int)ExitCode.SUCCESSWR;
            }
            catch (System.Exception)
            {
                return (int)ExitCode.FAILED;
            }
        }

        [STAThread]
        static int Main(string[] cmdLine)
        {
            int retVal = (int)ExitCode.SUCCESSWR;
            LogFile logFile = new LogFile();
            InstallUtil inst = new InstallUtil(cmdLine, logFile);
            retVal = inst.InstallAction();
            // StreamWriter buffers its output, so the log is complete on disk only once it is
            // closed here.
            logFile.CloseFile();
            inst.CleanUp();
            logFile = null;
            inst = null;
            return retVal;
        }
    }
}
