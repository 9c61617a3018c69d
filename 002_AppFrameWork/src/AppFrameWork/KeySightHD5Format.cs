/*
 * Reads a single-channel waveform from an HDF5 file through HDF5DotNet, reopening the file for
 * each step and closing it afterwards. The constructor reads the file and first-channel
 * attributes, accepts only a "NORMAL" waveform, and derives RecordLength, SampleRate and
 * TriggerPosition. ReadWaveform loads one chunk into DataChunkBuffer, scales it to Y units, widens
 * MinValue/MaxValue and appends high/low pairs to DisplayBuffer. ReadNextChunk resumes at
 * ChunkEndIndex. The open waveform group and the channel and dataset names are static members of
 * H5FileHeader, shared by all instances, so ReadFileHeader must run before ReadWaveformHeader or
 * any dataset access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using HDF5DotNet;
using AppFrameWork;

namespace AppFrameWork
{
    /// <summary>
    /// Exposes the file as an ISignal. Callers read with ReadWaveform first and then call
    /// ReadNextChunk until it returns false at the end of the record.
    /// </summary>
    class KeySightHD5Format:BaseSignal,ISignal
    {
        /// <summary>
        /// HDF5 file handle that is null whenever the file is closed. CloseFile relies on this to
        /// skip a second close.
        /// </summary>
        private H5FileId m_FileReader = null;
        private string m_FileName;
        /// <summary>
        /// Filled by ReadFileHeader, whose ValidateHeader call decides whether the file is
        /// accepted.
        /// </summary>
        private H5FileHeader m_AfileHeader;
        /// <summary>
        /// Attributes of the first channel group. Its YIncrement and YOrigin scale every sample
        /// that is read.
        /// </summary>
        private H5WaveformHeader m_AWaveformHeader;
        private AgilentWaveformDataHeader m_ADataHeader;

        /// <summary>
        /// Display reduction state carried from one chunk to the next: samples per high/low pair,
        /// the next write slot in DisplayBuffer, samples left over from the last short group, and
        /// the previous chunk's bounds. ReadWaveform() does not reset any of them.
        /// </summary>
        double m_PlotChunkLength = 0;
        long m_PlotChunkIndex = 0;
        long m_PlotChunkOffset = 0;
        long m_PlotPrevStart  = 0;
        long m_PlotPrevEnd  = 0;
        
        public bool CalledFromBRIVATRAFormat = false;

        /// <summary>
        /// Throws FileNotFoundException or InvalidDataException when the file is missing, has a bad
        /// header or is not a "NORMAL" waveform. The status message and four-second pause are
        /// skipped when the caller passes true for isCalledFrmBRIVATRAFmt.
        /// </summary>
        public KeySightHD5Format(string fileName, bool isCalledFrmBRIVATRAFmt = false)
        {
            CalledFromBRIVATRAFormat = isCalledFrmBRIVATRAFmt;
            bool bValidFileFormat = false;
            // All three post-processing steps of ReadWaveform start enabled.
            UpdateHighLow = true;
            UpdateMinMax = true;
            CreateDisplayBuffer = true;
            if (!File.Exists(fileName))
            {
                if (!CalledFromBRIVATRAFormat)
                {
                    FWAppObj.FWHost.StatusMessage = "File Not Found " + fileName;
                    System.Threading.Thread.Sleep(4000);
                }
                throw new FileNotFoundException("File Not Found", fileName);
            }
            m_FileName = fileName;
            // On success the file stays open and the static waveform group id is set, and
            // ReadWaveformHeader needs both.
            if (!ReadFileHeader())
            {
                if (!CalledFromBRIVATRAFormat)
                {
                    FWAppObj.FWHost.StatusMessage = fileName + "is not a valid KeySight H5 Format"; System.Threading.Thread.Sleep(4000);
                }
                throw new InvalidDataException(fileName + "is not a valid KeySight H5 Format");
            }
            if (!ReadWaveformHeader())
            {
                if (!CalledFromBRIVATRAFormat)
                {
                    FWAppObj.FWHost.StatusMessage = fileName + "is not a valid KeySight H5 Format"; System.Threading.Thread.Sleep(4000);
                }
                throw new InvalidDataException(fileName + "is not a valid KeySight H5 Format");
            }
            // The comparison ignores case through ToUpper. Any other waveform type leaves
            // bValidFileFormat false.
            if (m_AWaveformHeader.WaveformType.ToUpper() == "NORMAL")
            {
                bValidFileFormat = true;
                ReadDataHeader();
                // SampleRate holds the per-sample X increment as stored, so dSampleWidth is the X
                // span of the whole record.
                SampleRate = m_AWaveformHeader.XIncrement;

                double dSampleWidth = SampleRate * RecordLength;
                double dTriggerStart = m_AWaveformHeader.XOrigin;
                // Expresses the span plus XOrigin as a percentage of the span. For example, XInc
                // 1e-9, 1000 points and XOrg -2e-7 give a span of 1e-6 and (1e-6 - 2e-7) / 1e-6 *
                // 100 = 80.
                TriggerPosition = ((dSampleWidth+ m_AWaveformHeader.XOrigin) / dSampleWidth  * 100);
            }

            // The constructor releases the file, and every later read reopens it.
            CloseFile();
            if (!bValidFileFormat)
            {
                // This path shows its message and pauses even when CalledFromBRIVATRAFormat is
                // true.
                FWAppObj.FWHost.StatusMessage = fileName + "is not a valid KeySight H5 Format"; System.Threading.Thread.Sleep(4000);
                throw new InvalidDataException("Invalid Data Found");
            }
            
        }
        /// <summary>
        /// Initialises the HDF5 library and opens the file read-only. Only HDFException becomes
        /// false, after being printed to the console; other exceptions propagate.
        /// </summary>
        private bool OpenFileForReading()
        {
            try
            {
                HDF5DotNet.H5.Open();
                m_FileReader = H5F.open(m_FileName, H5F.OpenMode.ACC_RDONLY);
            }
            catch (HDF5DotNet.HDFException ex)
            {
                System.Console.WriteLine(ex);
                return false;
            }
            return true;
        }

        private bool ReadFileHeader()
        {
            bool returnStatus = true;

            if (!OpenFileForReading())
            {
                returnStatus = false;
            }

            if (returnStatus)
            {
                m_AfileHeader = new H5FileHeader();
                
                    // Stores the group id statically, where ReadWaveformHeader and CloseFile pick
                    // it up.
                    H5FileHeader.waveformGroupId = H5G.open(m_FileReader,
                                      H5FileHeader.DefaultGroupName);

                    H5MetaData metaData = new H5MetaData(H5FileHeader.waveformGroupId);

                    Dictionary<string, string> properties = metaData.getMetaData();

                    // Nothing in this method catches, so a missing NumWaveforms attribute or a
                    // non-integer value throws out of it instead of returning false.
                    m_AfileHeader.NumberOfWaveforms = int.Parse(properties["NumWaveforms"]);
                    if (!m_AfileHeader.ValidateHeader(m_FileReader))
                    {
                        returnStatus = false;
                    }

            }

            return returnStatus;
        }

        private bool ReadWaveformHeader()
        {
            try
            {
                ulong idx = 0;
                // The first object in the waveform group is taken as the channel. If it is not a
                // group, the message and pause run, and the thrown exception is caught below, so
                // the caller only sees false.
                H5FileHeader.FirstChannelName = H5G.getObjectNameByIndex(H5FileHeader.waveformGroupId, idx);

                if (!H5Waveform.isGroup(H5FileHeader.waveformGroupId, H5FileHeader.FirstChannelName))
                {
                    FWAppObj.FWHost.StatusMessage = H5FileHeader.FirstChannelName + "is not a valid Group"; System.Threading.Thread.Sleep(4000);
                    throw new InvalidDataException(H5FileHeader.FirstChannelName + "is not a valid Group");
                }
             
                    // The channel path is DefaultGroupName followed by the channel name.
                    H5GroupId channelGrp = H5G.open(H5FileHeader.waveformGroupId,
                                                H5FileHeader.DefaultGroupName + H5FileHeader.FirstChannelName);

                    H5MetaData metaData = new H5MetaData(channelGrp);

                    Dictionary<string, string> properties = metaData.getMetaData();



                    m_AWaveformHeader = new H5WaveformHeader();


                    // Four fields all take the Count attribute. Any missing key or unparsable
                    // number reaches the catch and yields false.
                    m_AWaveformHeader.HeaderSize = int.Parse(properties["Count"]);
                    m_AWaveformHeader.WaveformType = properties["WaveformType"];
                    m_AWaveformHeader.NWaveformBuffers = int.Parse(properties["Count"]);
                    m_AWaveformHeader.Points = int.Parse(properties["NumPoints"]);
                    m_AWaveformHeader.Count = int.Parse(properties["Count"]);
                    m_AWaveformHeader.XDisplayRange = double.Parse(properties["XDispRange"]);
                    m_AWaveformHeader.XDisplayOrigin = double.Parse(properties["XDispOrigin"]);
                    m_AWaveformHeader.XIncrement = double.Parse(properties["XInc"]);
                    m_AWaveformHeader.XOrigin = double.Parse(properties["XOrg"]);
                    m_AWaveformHeader.YIncrement = double.Parse(properties["YInc"]);
                    m_AWaveformHeader.XUnits = properties["XUnits"];
                    m_AWaveformHeader.YUnits = properties["YUnits"];
                    m_AWaveformHeader.YOrigin = double.Parse(properties["YOrg"]);
                    // The label is fixed and does not come from the file.
                    m_AWaveformHeader.WaveformLabel = "Channel 1";
                    m_AWaveformHeader.SegmentIndex = uint.Parse(properties["NumSegments"]);
                    m_AWaveformHeader.EndOfHeaderPosition = int.Parse(properties["Count"]);

                H5G.close(channelGrp);

                return true;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// Reopens the channel group from the file root and sets RecordLength from NumPoints. On
        /// any failure it returns false and leaves RecordLength unchanged.
        /// </summary>
        public bool ReadDataHeader()
        {
            bool returnStatus = true;

            try
            {
                H5GroupId channelGrp = H5G.open(m_FileReader,
                                                H5FileHeader.DefaultGroupName + H5FileHeader.FirstChannelName);

                H5MetaData metaData = new H5MetaData(channelGrp);

                Dictionary<string, string> properties = metaData.getMetaData();



                m_ADataHeader = new AgilentWaveformDataHeader();

                RecordLength = long.Parse(properties["NumPoints"]) ;

                H5G.close(channelGrp);
            }
            catch (Exception)
            {
                returnStatus = false;
            }


            return returnStatus;
        }

        /// <summary>
        /// Restarts at sample 0 and reads one full buffer.
        /// </summary>
        public override bool ReadWaveform()
        {
            ChunkStartIndex = 0;
            return ReadWaveform(ChunkStartIndex, DataChunkBuffer.Length);
        }

        /// <summary>
        /// Continues at the previous ChunkEndIndex, which is exclusive, so consecutive chunks
        /// neither overlap nor leave gaps.
        /// </summary>
        public override bool ReadNextChunk()
        {
            return ReadWaveform(ChunkEndIndex, DataChunkBuffer.Length);
        }

        /// <summary>
        /// Reads samples from readStartIndex up to ChunkEndIndex into DataChunkBuffer and
        /// post-processes them. A start at or past RecordLength closes the file and returns false,
        /// which ends a ReadNextChunk loop.
        /// </summary>
        public override bool ReadWaveform(long readStartIndex, long readLength)
        {
            try
            {
                if (!OpenFileForReading())
                {
                    return false;
                }

                if (readStartIndex >= RecordLength)
                {
                    CloseFile();
                    return false;
                }

                double[] tempArray = DataChunkBuffer;
                long startIndex = readStartIndex;

                ChunkStartIndex = readStartIndex;

                // This first end value only feeds the clamp test below, which sets ChunkEndIndex
                // again on both branches.
                if (readLength >= tempArray.Length)
                {
                    ChunkEndIndex = ChunkStartIndex + tempArray.Length - 1;
                }
                else
                {
                    ChunkEndIndex = ChunkStartIndex + readLength;
                }

                // Clamps the chunk end to the record end. Otherwise the end is start plus
                // readLength, at most one full buffer.
                if (RecordLength < ChunkEndIndex)
                {
                    // Example: RecordLength 2500, buffer 1000 and start 2000 give a tentative end
                    // of 2999, which is clamped to 2500, so ChunkLength is 500.
                    ChunkEndIndex = RecordLength - ChunkStartIndex;
                    ChunkEndIndex = RecordLength;
                }
                else
                {
                    ChunkEndIndex = ChunkStartIndex + Math.Min(readLength, (long)tempArray.Length);
                }

                ChunkLength = ChunkEndIndex - ChunkStartIndex;
                // Index of the last sample in the chunk. The scaling loop uses it inclusively, and
                // the display reduction uses it as its span.
                long waveformIndex = ChunkLength - 1;

                // Releases the handle opened above, then rebuilds the static group id and channel
                // name that CloseFile cleared, so the dataset can be found.
                CloseFile();
                ReadFileHeader();
                ReadWaveformHeader();

                H5GroupId chGroup = H5G.open(m_FileReader, H5FileHeader.DefaultGroupName + H5FileHeader.FirstChannelName);


                ulong idx = 0;
                // The first object in the channel group is taken as the sample dataset.
                H5FileHeader.FirstDatasetName = H5G.getObjectNameByIndex(chGroup, idx);

                if (!H5Waveform.isDataset(chGroup, H5FileHeader.FirstDatasetName))
                {
                    throw new InvalidDataException(H5FileHeader.FirstDatasetName + "is not a valid Dataset");
                }

                H5DataSetId datasetWaveform = H5D.open(chGroup, H5FileHeader.FirstDatasetName);

                // Fetches only ChunkLength raw values starting at ChunkStartIndex, and uses the
                // first dataset returned.
                H5WaveformDataset WaveformState = H5Waveform.getWaveformByDatasetChunk(datasetWaveform, ChunkStartIndex,
                    ChunkLength)[0];


                // Progress is the start position as a percentage of the record: start 1000 of 2500
                // gives 40.
                FWAppObj.FWHost.ProgressValue = (int)((double)readStartIndex / (double)RecordLength * 100);
                FWAppObj.FWHost.StatusMessage = " Reading " + H5FileHeader.FirstChannelName + " waveform for processing..";
                for (int index = 0; index <= waveformIndex; index++)
                {
                    // Each value is raw times YIncrement plus YOrigin, e.g. 100 * 0.01 + (-0.5) =
                    // 0.5.
                    tempArray[index] = WaveformState.WaveformArray[index] * m_AWaveformHeader.YIncrement + m_AWaveformHeader.YOrigin;
                }

                H5D.close(datasetWaveform);
                CloseFile();
                H5G.close(chGroup);


                // Max and Min scan the whole buffer, including any slots past ChunkLength.
                double maxValue = tempArray.Max();
                double minValue = tempArray.Min();

                
                
                if (UpdateMinMax)
                {

                    // NaN == NaN is false, but double.Equals treats NaN as equal to itself, so
                    // here NaN marks a limit that is not yet set. After that the limits only
                    // widen.
                    if (MinValue.Equals(double.NaN)) { MinValue = minValue; }
                    if (MaxValue.Equals(double.NaN)) { MaxValue = maxValue; }
                    if (MinValue > minValue) { MinValue = minValue; }
                    if (MaxValue < maxValue) { MaxValue = maxValue; }
                }
                
                if (UpdateHighLow) { CalculateVHighVLow(); }
                


                #region Dispay Buffer
                if (CreateDisplayBuffer)
                {
                    // Reduction runs only when the record needs more than one buffer. Each group
                    // of m_PlotChunkLength samples becomes a high entry followed by a low entry.
                    if (RecordLength > DataChunkBuffer.Length)
                    {
                        // Example: RecordLength 10000 and a DisplayBuffer of 200 give 2 * 10000 /
                        // 200 = 100 samples per group, so 100 groups fill 200 entries.
                        m_PlotChunkLength = (long)((2 * RecordLength) / DisplayBuffer.Length);
                        double loopEnd = 0;
                        long loopStart = 0;
                        // A chunk starting before the previous end overlaps samples already
                        // reduced. loopStart skips them, and loopEnd shrinks by the same amount.
                        if (ChunkStartIndex < m_PlotPrevEnd)
                        {
                            loopEnd = waveformIndex - (m_PlotPrevEnd - ChunkStartIndex);
                            loopStart = m_PlotPrevEnd - ChunkStartIndex;
                            if (loopEnd < 0) loopEnd = 0;
                        }
                        else
                        {
                            loopEnd = waveformIndex;
                        }

                        if (loopEnd > 0)
                        {
                            long index = 0;
                            // A non-zero offset means the previous chunk ended with a short group.
                            // The first m_PlotChunkLength - m_PlotChunkOffset samples here
                            // complete it and are subtracted from index.
                            if (m_PlotChunkOffset != 0)
                            {
                                index = (long)(loopEnd - (m_PlotChunkLength - m_PlotChunkOffset));
                            }
                            else { index = (long)loopEnd; }



                            // With 1000-sample chunks and 100 samples per group, the first chunk
                            // has loopEnd 999, giving 9 full groups and offset 99. The next chunk
                            // completes that group with iStart 1, leaving index 998, 9 groups and
                            // offset 98.
                            long iStart = (long)m_PlotChunkLength - m_PlotChunkOffset;
                            long total = (long)(index / m_PlotChunkLength);
                            long offset = (long)(index % m_PlotChunkLength);
                            // The completed short group starts from DataChunkBuffer[0], not from
                            // values of the previous chunk.
                            double vHi = DataChunkBuffer[0];
                            double vLo = DataChunkBuffer[0];

                            long kStart = loopStart;

                            if (m_PlotChunkOffset != 0)
                            {
                                for (long k = 0; k < iStart; k++)
                                {
                                    if (DataChunkBuffer[kStart] > vHi)
                                    {
                                        vHi = DataChunkBuffer[kStart];
                                    }

                                    if (DataChunkBuffer[kStart] < vLo)
                                    {
                                        vLo = DataChunkBuffer[kStart];
                                    }

                                    kStart++;
                                }
                                // Writes the completed pair only while DisplayBuffer has room.
                                if (m_PlotChunkIndex < DisplayBuffer.Length)
                                {
                                    DisplayBuffer[m_PlotChunkIndex++] = vHi;
                                    DisplayBuffer[m_PlotChunkIndex++] = vLo;
                                }

                            }

                            for (long j = 0; j < total; j++)
                            {
                                if (kStart < DataChunkBuffer.Length)
                                {
                                    vHi = DataChunkBuffer[kStart];
                                    vLo = DataChunkBuffer[kStart];
                                }
                                for (int k = 0; k < m_PlotChunkLength; k++)
                                {
                                    // Positions past the buffer end are skipped but kStart still
                                    // advances, so each group consumes exactly m_PlotChunkLength
                                    // positions.
                                    if (kStart >= DataChunkBuffer.Length)
                                    {
                                    }
                                    else if (DataChunkBuffer[kStart] > vHi)
                                    {
                                        vHi = DataChunkBuffer[kStart];
                                    }

                                    else if (DataChunkBuffer[kStart] < vLo)
                                    {
                                        vLo = DataChunkBuffer[kStart];
                                    }

                                    kStart++;
                                }
                                // Stops once DisplayBuffer is full, after which later chunks add
                                // nothing.
                                if (m_PlotChunkIndex >= DisplayBuffer.Length) { break; }
                                DisplayBuffer[m_PlotChunkIndex++] = vHi;
                                DisplayBuffer[m_PlotChunkIndex++] = vLo;
                            }
                            // Keeps the leftover sample count and this chunk's bounds for the next
                            // call.
                            m_PlotChunkOffset = offset;
                            m_PlotPrevStart = ChunkStartIndex;
                            m_PlotPrevEnd = ChunkEndIndex;
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Releases the file handles before the exception leaves the method.
                CloseFile();
                throw ex;
            }

            return true;
        }

        /// <summary>
        /// Treats the argument as a starting sample index and reads one buffer from there.
        /// </summary>
        public override bool ReadWaveform(long signalIndex)
        {
            return ReadWaveform(signalIndex, DataChunkBuffer.Length);
        }
        /// <summary>
        /// Closes the static waveform group before the file and nulls both handles, so a repeated
        /// call does nothing.
        /// </summary>
        private bool CloseFile()
        {
            if (H5FileHeader.waveformGroupId != null)
            {
                H5G.close(H5FileHeader.waveformGroupId);
                H5FileHeader.waveformGroupId = null;
            }
            if (m_FileReader != null)
            {
                H5F.close(m_FileReader);
                m_FileReader = null;
            }
            return true;
        }
    }
}
