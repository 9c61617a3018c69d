/*
 * Reads a range of samples from a one-dimensional HDF5 dataset, and tests whether a name inside a
 * group opens as a dataset or as a group. getWaveformByDatasetChunk selects the range in the file
 * and reads it as 16-bit integers into a new array. It gathers the dataset's attributes through
 * H5MetaData and wraps both in an H5WaveformDataset. isDataset and isGroup decide by trying to
 * open the name and catching the HDF5 exception.
 */
using System;
using System.Collections.Generic;
using HDF5DotNet;
using System.Windows.Forms;  

namespace AppFrameWork
{
    /// <summary>
    /// Pairs a dataset handle with its attribute dictionary and its sample values.
    /// </summary>
    public class H5WaveformDataset
    {
        public H5DataSetId WaveformId;
        public short[] WaveformArray;
        public Dictionary<string, string> WaveformMeta = new Dictionary<string, string>();

        public H5WaveformDataset(H5DataSetId id, Dictionary<string, string> meta, short[] data)
        {
            this.WaveformId = id;
            this.WaveformMeta = meta;
            this.WaveformArray = data;
        }
    }
    public class H5Waveform
    {
        public static List<H5WaveformDataset> getWaveformByDatasetChunk(H5DataSetId datasetID, long StartIndex, long CountFromStartIndex)
        {
            H5DataSpaceId WaveformSpaceId = H5D.getSpace(datasetID);
            long[] dimensions = H5S.getSimpleExtentDims(WaveformSpaceId);

            H5DataTypeId dataTypeId = H5D.getType(datasetID);
            H5PropertyListId PropertyListId = H5D.getCreatePropertyList(datasetID);


            // The memory space is exactly CountFromStartIndex elements long.
            long[] newDimensions = new long[1] { CountFromStartIndex };
            H5DataSpaceId memorySpaceId = H5S.create_simple(1, newDimensions);

            long[] datasetStart = new long[1] { StartIndex };
            long[] datasetSelectSize = new long[1] { CountFromStartIndex };

            long[] memoryStart = new long[1] { 0 };
            // With StartIndex 1000 and CountFromStartIndex 500, file elements 1000–1499 map onto
            // memory elements 0–499.
            H5S.selectHyperslab(memorySpaceId, H5S.SelectOperator.SET, memoryStart, datasetSelectSize);
            H5S.selectHyperslab(WaveformSpaceId, H5S.SelectOperator.SET, datasetStart, datasetSelectSize);


            short[] datasetValues = new short[CountFromStartIndex];
            H5Array<short> datasetArray = new H5Array<short>(datasetValues);
            try
            {
                // A read error is only printed, and the method still returns the array with
                // whatever the read left in it, or zeros if nothing was written.
                H5D.read<short>(datasetID, dataTypeId, memorySpaceId, WaveformSpaceId, new H5PropertyListId(H5P.Template.DEFAULT), datasetArray);

            }
            catch (Exception e)
            {
                Console.Write(e);
            }

            H5MetaData meta = new H5MetaData(datasetID);


            List<H5WaveformDataset> WaveformList = new List<H5WaveformDataset>();
            // The returned list always holds a single entry.
            WaveformList.Add(new H5WaveformDataset(datasetID, meta.getMetaData(), datasetValues));
            return WaveformList;
        }
        public static bool isDataset(H5GroupId id, string name)
        {
            try
            {
                H5DataSetId dataId = H5D.open(id, name);
            }
            catch (H5DopenException)
            {
                return false;
            }
            catch (HDFException)
            {
                return false;
            }
            return true;
        }
        public static bool isGroup(H5GroupId id, string name)
        {
            try
            {
                // The group is closed at once, since only whether the open succeeds matters.
                H5GroupId groupId = H5G.open(id, name);
                H5G.close(groupId);
            }
            catch (H5GopenException)
            {
                return false;
            }
            catch (HDFException)
            {
                return false;
            }

            return true;
        }
    }
}
