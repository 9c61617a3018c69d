/*
 * Deletes a fixed set of VFSeasim folders under the Rx test applications tree, then deletes two
 * more folders whose paths are built from the first command-line argument. For each fixed folder
 * that exists, top-level files starting with "VF" are removed first, then the folder is deleted
 * recursively. Exceptions inside the try blocks are swallowed, so one failure does not stop the
 * remaining paths.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PCIEBaseCleanup
{
    class Program
    {
        static void Main(string[] args)
        {
            // The argument is read with no length check, so running with no argument throws here
            // before anything is deleted.
            string testType = args[0].Trim();

            List<string> filePathList = new List<string>
            {
                @"C:\BRIVATRA\Rx Test Solution\Applications\PCIEBaseGen3_AN_RxTest\VFSeasim",
                @"C:\BRIVATRA\Rx Test Solution\Applications\PCIEBaseGen4RxTest\VFSeasim",
                @"C:\BRIVATRA\Rx Test Solution\Applications\PCIEBaseRxTest\VFSeasim",
                @"C:\BRIVATRA\Rx Test Solution\Applications\PCIEBaseGen4BeltaraRxTest\VFSeasim",
                @"C:\BRIVATRA\Rx Test Solution\Applications\PCIEBaseGen4BeltaraRxTest\VFSeasimBackup"
            };

            for (int i = 0; i < filePathList.Count; i++)
            {
                if (Directory.Exists(filePathList[i]))
                {
                    // delete existing VF* files first
                    try
                    {
                        // The pattern matches only the folder's top level. A failure on any file
                        // ends this loop, leaving later files for the recursive delete below.
                        string[] vfFiles = Directory.GetFiles(filePathList[i], "VF*", SearchOption.TopDirectoryOnly);
                        foreach (string filePath in vfFiles)
                        {
                            File.Delete(filePath);
                        }
                    }
                    catch (Exception e)
                    { }

                    // This runs even if the file loop failed, because the recursive delete also
                    // removes remaining files and subfolders.
                    try
                    {
                        // delete the entire folder (cleanup) in case anyhow
                        Directory.Delete(filePathList[i], true);
                    }
                    catch (Exception e)
                    { }   
                }
            }

            // These paths are built from the trimmed argument, so the second one nests the test
            // type under PCIEBaseGen4BeltaraRxTest.
            filePathList = new List<string>
            {
                @"C:\BRIVATRA\Rx Test Solution\Applications\" + testType + @"\VFSeasim",
                @"C:\BRIVATRA\Rx Test Solution\Applications\PCIEBaseGen4BeltaraRxTest\" + testType + @"\VFSeasimBackup"
            };

            // A folder that does not exist is skipped. An exception is caught per path, so the
            // second path is still tried.
            for (int i = 0; i < filePathList.Count; i++)
            {
                try
                {
                    if (Directory.Exists(filePathList[i]))
                    {
                        Directory.Delete(filePathList[i], true);
                    }  
                }
                catch (Exception e)
                { } 
            }
        }
    }
}
