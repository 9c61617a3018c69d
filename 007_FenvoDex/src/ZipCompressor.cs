using System;
using System.IO;
using System.IO.Compression;

namespace FenvoDex
{
    /// <summary>
    /// Packs a folder into one zip file and unpacks it again; a session file (.ses) carries the
    /// application data folder this way.
    /// </summary>
    public static class ZipCompressor
    {
        /// <summary>
        /// Writes every file under strDirectory, with its path relative to that folder, into
        /// strZipFile; an existing strZipFile is replaced.
        /// </summary>
        public static void CompressDirectory(string strDirectory, string strZipFile)
        {
            string strRoot = Path.GetFullPath(strDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            using (FileStream oZipStream = new FileStream(strZipFile, FileMode.Create))
            using (ZipArchive oArchive = new ZipArchive(oZipStream, ZipArchiveMode.Create))
            {
                foreach (string strFile in Directory.GetFiles(strRoot, "*", SearchOption.AllDirectories))
                {
                    string strEntry = Path.GetFullPath(strFile).Substring(strRoot.Length + 1).Replace('\\', '/');
                    ZipArchiveEntry oEntry = oArchive.CreateEntry(strEntry, CompressionLevel.Optimal);
                    using (Stream oOut = oEntry.Open())
                    using (FileStream oIn = new FileStream(strFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        oIn.CopyTo(oOut);
                    }
                }
            }
        }

        /// <summary>
        /// Unpacks strZipFile into strDirectory, creating the folders it names and overwriting
        /// files that already exist there.
        /// </summary>
        public static void DecompressToDirectory(string strZipFile, string strDirectory)
        {
            string strRoot = Path.GetFullPath(strDirectory);
            Directory.CreateDirectory(strRoot);
            using (FileStream oZipStream = new FileStream(strZipFile, FileMode.Open, FileAccess.Read))
            using (ZipArchive oArchive = new ZipArchive(oZipStream, ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry oEntry in oArchive.Entries)
                {
                    string strTarget = Path.GetFullPath(Path.Combine(strRoot, oEntry.FullName.Replace('\\', '/')));
                    if (!strTarget.StartsWith(strRoot, StringComparison.Ordinal))
                    {
                        continue;
                    }
                    if (oEntry.FullName.EndsWith("/"))
                    {
                        Directory.CreateDirectory(strTarget);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(strTarget));
                    using (Stream oIn = oEntry.Open())
                    using (FileStream oOut = new FileStream(strTarget, FileMode.Create))
                    {
                        oIn.CopyTo(oOut);
                    }
                }
            }
        }
    }
}
