/*
 * Checks whether an open HDF5 file carries a recognised file-type marker. ValidateHeader opens the
 * "/FileType/" group and looks for a Keysight marker dataset, then falls back to an Agilent one.
 * Any failure along the way, including neither marker being present, is printed to the console and
 * reported as false.
 */
using System;
using HDF5DotNet;

namespace AppFrameWork
{
    class H5FileHeader
    {
        public int NumberOfWaveforms;

        public static string DefaultGroupName = "/Waveforms/";

        public static string AgilentFileType = "/FileType/";
        public static string AgilentValidFile = "AgilentH5FileType/";
        public static string KeySightValidFile = "KeysightH5FileType/";

        public static H5GroupId waveformGroupId = null;

        public static string FirstChannelName = null;

        public static string FirstDatasetName = null;
        

        public H5FileHeader()
        {
            NumberOfWaveforms = 0;
        }
        public bool ValidateHeader(H5FileId fileID)
        {
            try
            {
                bool isKeySightFileType = true;
                H5GroupId groupID = H5G.open(fileID, AgilentFileType);
                H5DataSetId fileTypeID = null;
                try
                {
                    // A missing Keysight marker throws, and the catch turns that into the flag
                    // that starts the Agilent lookup.
                    fileTypeID = H5D.open(groupID, KeySightValidFile);
                }
                catch (Exception)
                {
                    isKeySightFileType = false;
                }

                if (isKeySightFileType == false)
                {
                    // If this open also throws, the outer catch handles it and the method returns
                    // false.
                    fileTypeID = H5D.open(groupID, AgilentValidFile);
                }
                
                H5D.close(fileTypeID);
                H5G.close(groupID);
                
                return true;
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                return false;
            }
            
        }

    }

}
