// Stand-in for the Keysight (Agilent) Infiniium compliance-application remote interface
// (Agilent.Infiniium.AppFW.Remote). The compliance application runs on the oscilloscope and
// can't be had here: GetRemoteAte hands back a client for the given address whose every remote
// call fails as an unreachable application does, so the callers take their error paths.
using System;
using System.IO;

namespace Agilent.Infiniium.AppFW.Remote
{
    public class OpenProjectOptions
    {
        public bool DiscardUnsaved;
        public string FullPath;
    }

    public class SaveProjectOptions
    {
        public string BaseDirectory;
        public string Name;
        public bool OverwriteExisting;
    }

    public class ExportHtmlOptions
    {
        public string BasePath;
        public string ReportName;
        public bool OverwriteExisting;
    }

    public class ExportCsvOptions
    {
        public string FileName;
        public string Path;
        public bool OverwriteExisting;
    }

    public class ResultOptions
    {
        public int[] TestIds;
    }

    /// <summary>One entry of GetCurrentOptions("TestsInfo").</summary>
    public class TestInfo
    {
        public int ID;
        public string Name;
    }

    public interface IRemoteAte
    {
        FileStream GetRemoteFile(string path);
        void OpenProjectCustom(OpenProjectOptions options);
        object[] GetCurrentOptions(string name);
        void SaveProjectCustom(SaveProjectOptions options);
        void ClearAllResults();
        void ExportResultsHtmlCustom(ExportHtmlOptions options);
        void ExportResultsCsvCustom(ExportCsvOptions options);
    }

    public static class RemoteAteUtilities
    {
        public static IRemoteAte GetRemoteAte(string address)
        {
            return new RemoteAte(address);
        }
    }

    internal class RemoteAte : IRemoteAte
    {
        private readonly string m_Address;

        public RemoteAte(string address)
        {
            m_Address = address;
        }

        private Exception Unreachable()
        {
            return new InvalidOperationException("No Infiniium compliance application is reachable at " + m_Address + ".");
        }

        public FileStream GetRemoteFile(string path) { throw Unreachable(); }
        public void OpenProjectCustom(OpenProjectOptions options) { throw Unreachable(); }
        public object[] GetCurrentOptions(string name) { throw Unreachable(); }
        public void SaveProjectCustom(SaveProjectOptions options) { throw Unreachable(); }
        public void ClearAllResults() { throw Unreachable(); }
        public void ExportResultsHtmlCustom(ExportHtmlOptions options) { throw Unreachable(); }
        public void ExportResultsCsvCustom(ExportCsvOptions options) { throw Unreachable(); }
    }
}
