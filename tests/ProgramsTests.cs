using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>The two command-line tools, run as users run them: mono, with the path stand-in loaded.</summary>
    public class ProgramsTests : IDisposable
    {
        private readonly string work = Path.Combine(Path.GetTempPath(), "progtest-" + Guid.NewGuid().ToString("N"));

        public ProgramsTests() { Directory.CreateDirectory(work); }

        public void Dispose() { Directory.Delete(work, true); }

        internal static void Run(string exe, string workDir, params string[] args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(dir, exe) + "\" " + string.Join(" ", args))
            {
                WorkingDirectory = workDir,
                UseShellExecute = false
            };
            psi.EnvironmentVariables["LD_PRELOAD"] = Path.Combine(dir, "winpath.so");
            using (var p = Process.Start(psi))
            {
                Assert.True(p.WaitForExit(60000));
            }
        }

        private string Make(string relative, bool file = false)
        {
            string path = Path.Combine(work, relative);
            Directory.CreateDirectory(file ? Path.GetDirectoryName(path) : path);
            if (file) File.WriteAllText(path, "x");
            return path;
        }

        [Fact]
        public void FileIODeltreeRemovesTreeOnlyWithTwoArguments()
        {
            string tree = Make("tree/a/b");
            Make("tree/a/b/f.txt", true);
            Run("FileIO.exe", work, "DELTREE");
            Assert.True(Directory.Exists(tree));
            Run("FileIO.exe", work, "deltree", "tree");
            Assert.False(Directory.Exists(Path.Combine(work, "tree")));
        }

        [Fact]
        public void PCIEBaseCleanupRemovesSeasimFoldersOfListedAppsAndTestType()
        {
            const string apps = "C:/BRIVATRA/Rx Test Solution/Applications/";
            string listed = Make(apps + "PCIEBaseRxTest/VFSeasim");
            Make(apps + "PCIEBaseRxTest/VFSeasim/VFresult.csv", true);
            string backup = Make(apps + "PCIEBaseGen4BeltaraRxTest/VFSeasimBackup");
            string own = Make(apps + "MyTest/VFSeasim");
            string ownBackup = Make(apps + "PCIEBaseGen4BeltaraRxTest/MyTest/VFSeasimBackup");
            string kept = Make(apps + "PCIEBaseRxTest/VFkeep.txt", true);
            string other = Make(apps + "OtherTest/VFSeasim");

            Run("PCIEBaseCleanup.exe", work, "MyTest");

            Assert.False(Directory.Exists(listed));
            Assert.False(Directory.Exists(backup));
            Assert.False(Directory.Exists(own));
            Assert.False(Directory.Exists(ownBackup));
            Assert.True(File.Exists(kept));
            Assert.True(Directory.Exists(other));
        }
    }
}
