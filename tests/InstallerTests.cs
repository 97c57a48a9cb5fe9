/*
 * Drives InstallUtil and HelperFuncs in this process, inside a fresh setup folder that is also the
 * working folder. The constructor builds that folder with a shell script and points STANDINS_LOG
 * at a file in it; Dispose restores the old working folder and deletes the tree. Tests check three
 * things: the exit code, with 259 expected on failure and 3010 on success; kbd.log; and the "name:
 * text" lines that Ran reads from the STANDINS_LOG file.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using InstallerUtility;
using Xunit;

// The installer's tests change the working folder, and the add-in's open windows: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test runs in a fresh setup folder laid out by stubs/setup/layout.sh, which is also the
    /// working folder: under Mono the installer's paths resolve there.
    /// </summary>
    public class InstallerTests : IDisposable
    {
        /// <summary>
        /// Random under the temp folder, so each test's instance gets its own tree.
        /// </summary>
        private readonly string setup = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string standIns;
        private readonly string logPath;
        private readonly string oldDir = Environment.CurrentDirectory;

        public InstallerTests()
        {
            // Four levels above the test binaries' folder is taken as the root holding stubs/.
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../"));
            Process layout = Process.Start(new ProcessStartInfo("/bin/sh", root + "stubs/setup/layout.sh " + setup) { UseShellExecute = false });
            layout.WaitForExit();
            // A failed layout fails the test here, before any installer code runs.
            Assert.Equal(0, layout.ExitCode);
            Environment.CurrentDirectory = setup;
            standIns = Path.Combine(setup, "stand-ins.log");
            // On Unix the backslashed part is one relative name, so the log stays inside setup.
            logPath = Path.Combine(setup, "c:\\IXVEVO\\bin\\logs", "kbd.log");
            Environment.SetEnvironmentVariable("STANDINS_LOG", standIns);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = oldDir;
            Directory.Delete(setup, true);
        }

        private int Run(params string[] args)
        {
            LogFile logFile = new LogFile();
            // Each call gets its own LogFile, closed afterwards so kbd.log can be read.
            int exitCode = new InstallUtil(args, logFile).InstallAction();
            logFile.CloseFile();
            return exitCode;
        }

        // What the stand-ins were asked to do since the last call.
        private string Ran()
        {
            // Deleting after reading means each call reports only the commands recorded since the
            // previous call.
            string ran = File.Exists(standIns) ? File.ReadAllText(standIns) : "";
            File.Delete(standIns);
            return ran;
        }

        [Fact]
        public void WrongArgumentFailsAndIsLogged()
        {
            Assert.Equal(259, Run("/x"));
            Assert.Matches(@"(?m)^\[[^\]]+\]\[IsCmdParamValid\]The command line parameter is wrong\.$", File.ReadAllText(logPath));
        }

        [Fact]
        public void InstallStopsKeyboardProgramThenRunsRemovalAndInstallScripts()
        {
            File.Copy("/bin/sleep", "kbd.exe");
            // A copy of sleep named kbd.exe, running for 60 seconds; WaitForExit(5000) checks that
            // the install ended it.
            Process kbd = Process.Start(new ProcessStartInfo(Path.Combine(setup, "kbd.exe"), "60") { UseShellExecute = false });
            Assert.Equal(3010, Run());
            Assert.True(kbd.WaitForExit(5000));
            string ran = Ran();
            // The pattern fixes the order: removal script, then install script, then runtime
            // installer, with no REGEDIT under en-US.
            Assert.Matches("^unkbd.bat: .*\nkbd.bat: .*\nvcredist_x86.exe: ", ran);
            Assert.DoesNotContain("REGEDIT", ran);
            Assert.Contains("[InstallAction]Your install/uninstall action is successful!", File.ReadAllText(logPath));
        }

        [Fact]
        public void UninstallStartsTheRemovalScriptInHpWithoutWaiting()
        {
            Assert.Equal(3010, Run("/U"));
            string ran = "";
            // The script isn't waited for, so the file is polled every 100 ms, up to 50 times,
            // until its line is complete.
            for (int wait = 0; wait < 50 && !ran.EndsWith("\n"); wait++)
            {
                Thread.Sleep(100);
                ran = File.Exists(standIns) ? File.ReadAllText(standIns) : "";
            }
            Assert.Equal("unkbd.bat: remove the keyboard software\n", ran);
        }

        [Fact]
        public void RuntimeInstallerRunsOnlyWhenTheProgramListLacksThePackage()
        {
            File.WriteAllText("program.txt", "Microsoft Visual C++ 2005 Redistributable (x86)\n");
            // Both a list naming the package and a missing list skip the runtime installer; an
            // empty list with its installer file gone fails.
            Assert.Equal(3010, Run());
            Assert.DoesNotContain("vcredist_x86.exe", Ran());
            File.Delete("program.txt");
            Assert.Equal(3010, Run());
            Assert.DoesNotContain("vcredist_x86.exe", Ran());
            File.WriteAllText("program.txt", "");
            File.Delete("Ocx\\vcredist_x86.exe");
            Assert.Equal(259, Run());
        }

        [Fact]
        public void JapaneseUiImportsTheKeyboardRegistryFileAndGoesOnWithoutRegedit()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("ja-JP");
            Assert.Equal(3010, Run());
            // The path reaches REGEDIT whole, as one quoted argument.
            Assert.Contains(@"REGEDIT.EXE /S KbdReg\JP106Key.reg: ", Ran());
            File.Delete("C:\\WINDOWS\\REGEDIT.EXE");
            Assert.Equal(3010, Run());
            Assert.DoesNotContain("REGEDIT", Ran());
        }

        [Fact]
        public void InstallFailsWithoutUiCultureNameOrRemovalScript()
        {
            // The invariant culture carries no culture name, and the install fails with it.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
            Assert.Equal(259, Run());
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            // Clears what the failed run recorded, so the empty check below concerns only the run
            // without unkbd.bat.
            Ran();
            File.Delete("unkbd.bat");
            Assert.Equal(259, Run());
            Assert.Equal("", Ran());
        }

        [Fact]
        public void HelpersDeleteTreesButKeepInstallExe()
        {
            HelperFuncs helpers = new HelperFuncs(new LogFile());
            Directory.CreateDirectory("tree/sub");
            File.WriteAllText("tree/sub/read-only.txt", "");
            File.SetAttributes("tree/sub/read-only.txt", FileAttributes.ReadOnly);
            Assert.True(helpers.DeleteEntireDirectory("tree"));
            Assert.False(Directory.Exists("tree"));

            Directory.CreateDirectory("tree/sub");
            File.WriteAllText("tree/sub/Install.exe", "");
            File.WriteAllText("tree/other.txt", "");
            // An Install.exe anywhere in the tree makes DeleteEntireDirectory return false and
            // keep that file, while it still deletes the others.
            Assert.False(helpers.DeleteEntireDirectory("tree"));
            Assert.True(File.Exists("tree/sub/Install.exe"));
            Assert.False(File.Exists("tree/other.txt"));

            Assert.True(helpers.DeleteDir("tree"));
            Assert.False(Directory.Exists("tree"));
            // DeleteDir returns false once the folder no longer exists.
            Assert.False(helpers.DeleteDir("tree"));
        }
    }
}
