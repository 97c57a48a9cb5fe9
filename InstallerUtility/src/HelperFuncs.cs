using System;
using System.IO;

namespace InstallerUtility
{
	internal class HelperFuncs
	{
		private LogFile logFile;

		public HelperFuncs(LogFile logFile)
		{
			this.logFile = logFile;
		}

        /// <summary>
        /// Deletes a directory with its files and subdirectories, recursively.
        /// Read-only files are made writable first; files ending in Install.exe are kept.
        /// </summary>
        /// <param name ="directory">Directory to delete </param>
        /// <returns> bool - true=success, false otherwise</returns>
        public bool DeleteEntireDirectory(string directory)
        {
            DirectoryInfo di = new DirectoryInfo(directory);

            if (!di.Exists)
            {
                return false;
            }

            try
            {
                FileSystemInfo[] files = di.GetFileSystemInfos();
                FileAttributes attributes = 0;

                for (int index = 0; index < files.Length; index++)
                {
                    attributes = File.GetAttributes(files[index].FullName);

                    if ((attributes & FileAttributes.Directory) != 0)
                    {
                        DeleteEntireDirectory(files[index].FullName);
                    }
                    else
                    {
                        if ((attributes & FileAttributes.ReadOnly) != 0)
                        {
                            // Replacing the attributes with Archive clears ReadOnly so File.Delete
                            // can remove the file.
                            File.SetAttributes(files[index].FullName, FileAttributes.Archive);
                        }
                        // A kept file here leaves the directory non-empty, so the Directory.Delete
                        // below throws and the method returns false.
                        if( ! files[index].FullName.EndsWith("Install.exe") )
                        {
                            File.Delete(files[index].FullName);
                        }
                    }
                }

                Directory.Delete(directory);

                logFile.WriteToFile("DeleteEntireDirectory", directory + " is deleted.");
            }
            catch (Exception e)
            {
                logFile.WriteToFile("DeleteEntireDirectory", e.ToString() + " " + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes directories and all contents recursively.
        /// </summary>
        /// <param name="directory">directory to remove.</param>
        /// <returns>True if successful, else false.</returns>
        public bool DeleteDir(string directory)
        {
            if (!Directory.Exists(directory))
            {
                return false;
            }

            try
            {
                Directory.Delete(directory, true);
            }
            catch (Exception e)
            {
                logFile.WriteToFile("DeleteDir", e.Message);
                return false;
            }
            return true;
        }

	}

}
