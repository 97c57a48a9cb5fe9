/*
 * Appends timestamped lines to c:\IXVEVO\bin\logs\kbd.log, creating the folder if needed. If the
 * file can't be opened, every later write does nothing.
 */
using System;
using System.IO;

namespace InstallerUtility
{
    class LogFile
    {
        private const string logDir = "c:\\IXVEVO\\bin\\logs";
        private const string logFileName = "kbd.log";
        private FileStream logFile;
        private StreamWriter logFileSw;

        public LogFile()
        {
            if (!Directory.Exists(logDir))
            {
                Directory.CreateDirectory(logDir);
            }
            CreateLogFile();
        }

        public bool CreateLogFile()
        {
            try
            {
                // Append mode keeps the lines from earlier runs.
                logFile = new FileStream(Path.Combine(logDir, logFileName), FileMode.Append, FileAccess.Write);
                logFileSw = new StreamWriter(logFile);

            }
            catch (Exception)
            {
                logFile = null;
                logFileSw = null;
                return false;
            }
            return true;
        }

        public void WriteToFile(String funcName, String message)
        {
            if (logFileSw != null)
            {
                // The line comes out as "[time][InstallAction]message", with nothing between the
                // closing bracket and the message.
                logFileSw.WriteLine("[" + DateTime.Now + "][" + funcName + "]" + message);
            }

        }
        public void CloseFile()
        {
            if (logFileSw != null && logFile != null)
            {
                logFileSw.Close();
                logFile.Close();
            }
        }
    }
}
