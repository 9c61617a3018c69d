using System;
using System.IO;

namespace AppFrameWork
{
    /// <summary>
    /// Holds the file header of an Agilent Raw OSC file
    /// </summary>
    internal class AgilentFileHeader
    {
        /// <summary>
        /// "Ag" for Agilent
        /// </summary>
        public char[] Cookie;
        /// <summary>
        /// "10" / "20"
        /// </summary>
        public char[] Version;
        /// <summary>
        /// Size of the file
        /// </summary>
        public int FileSize;
        /// <summary>
        /// Nubmer of waveform in the file
        /// </summary>
        public int NumberOfWaveforms;

        public AgilentFileHeader()
        {
            Cookie = new char[2];
            Version = new char[2];
            NumberOfWaveforms = 0;
            FileSize = 0;
        }

        /// <summary>
        /// Verify the header information
        /// </summary>
        /// <returns></returns>
        public bool ValidateHeader()
        {
            if (Cookie[0] != 'A' && !(Cookie[1] == 'G'))
            {
                return false;
            }
            else if (Version[0] != '1' && !(Version[0] == '2'))
            {
                return false;
            }
            else if (FileSize < 0)
            {
                return false;
            }
            else if (NumberOfWaveforms == 0)
            {
                return false;
            }
            return true;
        }
    } // End AgilentFileHeader
    /// <summary>
    ///   Contains the wavefor header information of the file
    /// </summary>
    public class AgilentWaveformHeader
    {
        /// <summary>
        /// Size of the header, used to measure the postion of the data inside the file
        /// </summary>
        public int HeaderSize;
        public AgilentWavefromType WaveformType;
        /// <summary>
        /// 1
        /// </summary>
        public int NWaveformBuffers;
        /// <summary>
        /// # of points in the whole file
        /// </summary>
        public int Points;
        /// <summary>
        /// # of averages
        /// </summary>
        public int Count;
        /// <summary>
        /// Log display range in seconds
        /// </summary>
        public double XDisplayRange;
        /// <summary>
        /// Log display origin in seconds
        /// </summary>
        public double XDisplayOrigin;
        /// <summary>
        /// Round(S Points/dur*1e9)/1e9
        /// </summary>
        public double XIncrement;      // in seconds
        /// <summary>
        /// Time in seconds of the first data point
        /// </summary>
        public double XOrigin;         // in seconds
        /// <summary>
        /// Time units are seconds
        /// </summary>
        public AgilentWfmUnits XUnits;         // seconds, volts, etc
        /// <summary>
        /// Voltage units are volts
        /// </summary>
        public AgilentWfmUnits YUnits;
        /// <summary>
        /// Date
        /// </summary>
        public string Date;
        /// <summary>
        /// Time
        /// </summary>
        public string Time;
        /// <summary>
        /// Location of the waveform and other setup variables
        /// </summary>
        public string Frame;
        public string WaveformLabel;
        /// <summary>
        /// Size in seconds of an individual upd in segmented mode
        /// </summary>
        public double TimeTag;
        /// <summary>
        /// Segmented index nubmer
        /// </summary>
        public uint SegmentIndex;
        /// <summary>
        /// Stores the end of header position inside the file
        /// This is also the begining position of the data buffer within the file
        /// </summary>
        public long EndOfHeaderPosition;

        public AgilentWaveformHeader()
        {
            HeaderSize = 0;
            WaveformType = AgilentWavefromType.UNKNOWN;
            NWaveformBuffers = 0;

            Points = 0;
            Count = 0;
            XDisplayRange = 0.0;
            XDisplayOrigin = 0.0;
            XIncrement = 0.0;
            XOrigin = 0.0;
            XUnits = AgilentWfmUnits.UNKNOWN;
            YUnits = AgilentWfmUnits.UNKNOWN;

            Date = "";
            Time = "";
            Frame = "";
            WaveformLabel = "";
            TimeTag = 0.0;
            SegmentIndex = 0;
            EndOfHeaderPosition = 0;
        }
    }
    /// <summary>
    /// Stores the Data header information
    /// </summary>
    public class AgilentWaveformDataHeader
    {
        /// <summary>
        /// Size of the header, used as offset to locate the data buffer 
        /// </summary>
        public int HeaderSize;
        /// <summary>
        /// Flag for type of buffer, 3 for normal waveform
        /// </summary>
        public short BufferType;
        /// <summary>
        /// 4 for normal waveform
        /// </summary>
        public short BytesPerPoint;
        /// <summary>
        /// Determines the size of the data buffer
        /// </summary>
        public int BufferSize;            // number of bytes, used to locate end of waveform
        /// <summary>
        /// Stores the position of the end of Data header inside the file
        /// This is the begining position of the actual float data stream within the file
        /// </summary>
        public long EndOfDataHeaderPosition;

        public AgilentWaveformDataHeader()
        {
            HeaderSize = 0;
            BufferType = 0;
            BytesPerPoint = 0;
            BufferSize = 0;
            EndOfDataHeaderPosition = 0;
        }
    }
    /// <summary>
    /// Class to encapsulate an Agilent Raw OSC file
    /// </summary>
    public class AgilentBINFormat : BaseSignal, ISignal
    {
        private const int DATE_TIME_STRING_LENGTH = 16;
        private const int FRAME_STRING_LENGTH = 24;
        private const int SIGNAL_STRING_LENGTH = 16;
        private BinaryReader m_FileReader;
        private FileStream m_RawFileStream;
        private string m_FileName;
        private AgilentFileHeader m_AfileHeader;
        private AgilentWaveformHeader m_AWaveformHeader;
        private AgilentWaveformDataHeader m_ADataHeader;

        #region Private Methods

        /// <summary>
        /// Opens the Agilent file and reads its File header.
        /// </summary>
        /// <returns>Status of the Read File header</returns>
        private bool ReadFileHeader()
        {
            bool status = true;
            if (OpenFileForReading() == false)
            {
                status = false;
            }
            if (status == true)
            {
                m_AfileHeader = new AgilentFileHeader();

                m_AfileHeader.Cookie[0] = m_FileReader.ReadChar();
                m_AfileHeader.Cookie[1] = m_FileReader.ReadChar();

                m_AfileHeader.Version[0] = m_FileReader.ReadChar();
                // BinaryReader.ReadChar decodes by the reader's encoding, which is UTF-8 by
                // default. ASCII header characters take one byte each, so the four characters fill
                // the first four bytes.
                m_AfileHeader.Version[1] = m_FileReader.ReadChar();

                // These are little-endian 32-bit integers that come right after the four header
                // characters.
                m_AfileHeader.FileSize = m_FileReader.ReadInt32();
                m_AfileHeader.NumberOfWaveforms = m_FileReader.ReadInt32();

                if (m_AfileHeader.ValidateHeader() == false)
                {
                    CloseFile();
                    status = false;
                }
            }
            return status;
        }
        /// <summary>
        /// Reads the waveform header. File must be open and positioned at the begining of the data waveform chunk(array of one or more data waveform) within the file
        /// </summary>
        /// <returns>Status of read ond data waveform headder</returns>
        private bool ReadWaveformHeader()
        {
            bool status = true;
            if (status == true)
            {
                m_AWaveformHeader = new AgilentWaveformHeader();
                // Fields are read in the exact order and width of the file layout. Reordering them
                // or changing a width shifts every later field. XDisplayRange is read as a 4-byte
                // float, even though it is stored in a double.
                m_AWaveformHeader.HeaderSize = m_FileReader.ReadInt32();
                m_AWaveformHeader.WaveformType = (AgilentWavefromType)m_FileReader.ReadInt32();
                m_AWaveformHeader.NWaveformBuffers = m_FileReader.ReadInt32();

                m_AWaveformHeader.Points = m_FileReader.ReadInt32();
                m_AWaveformHeader.Count = m_FileReader.ReadInt32();
                m_AWaveformHeader.XDisplayRange = m_FileReader.ReadSingle();

                m_AWaveformHeader.XDisplayOrigin = m_FileReader.ReadDouble();
                m_AWaveformHeader.XIncrement = m_FileReader.ReadDouble();

                m_AWaveformHeader.XOrigin = m_FileReader.ReadDouble();
                m_AWaveformHeader.XUnits = (AgilentWfmUnits)m_FileReader.ReadInt32();

                m_AWaveformHeader.YUnits = (AgilentWfmUnits)m_FileReader.ReadInt32();

                // Fixed-width text fields are read as is, so any padding characters stay in the
                // strings.
                m_AWaveformHeader.Date = new string(m_FileReader.ReadChars(DATE_TIME_STRING_LENGTH));
                m_AWaveformHeader.Time = new string(m_FileReader.ReadChars(DATE_TIME_STRING_LENGTH));
                m_AWaveformHeader.Frame = new string(m_FileReader.ReadChars(FRAME_STRING_LENGTH));
                m_AWaveformHeader.WaveformLabel = new string(m_FileReader.ReadChars(SIGNAL_STRING_LENGTH));

                m_AWaveformHeader.TimeTag = m_FileReader.ReadDouble();

                m_AWaveformHeader.SegmentIndex = m_FileReader.ReadUInt32();
                // The stream now sits at the start of the data header, which ReadDataHeader
                // expects to read next.
                m_AWaveformHeader.EndOfHeaderPosition = m_FileReader.BaseStream.Position;
            }
            return true;
        }
        /// <summary>
        /// Reads the Data header of the Agilent file that has been already opened. 
        /// This Data header follows the waveform header within the same file.
        /// </summary>
        /// <returns>Status of success or failure of reading the data header.</returns>
        public bool ReadDataHeader()
        {
            bool status = true;
            try
            {
                m_ADataHeader = new AgilentWaveformDataHeader();
                m_ADataHeader.HeaderSize = m_FileReader.ReadInt32();
                m_ADataHeader.BufferType = m_FileReader.ReadInt16();
                m_ADataHeader.BytesPerPoint = m_FileReader.ReadInt16();
                m_ADataHeader.BufferSize = m_FileReader.ReadInt32();
                // This offset is saved so that later reads can seek straight to the first sample
                // after reopening the file.
                m_ADataHeader.EndOfDataHeaderPosition = m_FileReader.BaseStream.Position;
                // The sample count is bytes divided by bytes per point, for example 4000 / 4 =
                // 1000 points. A BytesPerPoint of zero throws here and makes this method return
                // false.
                this.RecordLength = m_ADataHeader.BufferSize / m_ADataHeader.BytesPerPoint;
            }
            catch (Exception)
            {
                status = false;
            }
            return status;
        }

        /// <summary>
        /// Opens the file for reading.
        /// </summary>
        /// <returns>Status of the open operation.</returns>
        private bool OpenFileForReading()
        {
            // A new stream is opened on every call. CloseFile must run on every exit path, or the
            // file handle stays open.
            m_RawFileStream = new FileStream(m_FileName, FileMode.Open, FileAccess.Read);
            m_FileReader = new BinaryReader(m_RawFileStream);
            return true;
        }

        /// <summary>
        /// Closes the file if it is open.
        /// </summary>
        /// <returns>Status of the close operation.</returns>
        private bool CloseFile()
        {
            if (m_FileReader != null)
            {
                m_FileReader.Close();
                m_RawFileStream.Close();
            }
            return true;
        }
        #endregion Private Methods

        #region Public Member Functions
        /// <summary>
        /// Reads the Data included inside an agilent OSC/BIN file from the beginning.
        /// It reads equal to the chunk size
        /// from the begining of the file.
        /// </summary>
        /// <returns>Status of the reading operation.</returns>
        public override bool ReadWaveform()
        {
            // Starts over from sample 0, with the chunk length equal to the whole reusable buffer.
            ChunkStartIndex = 0;
            return ReadWaveform(ChunkStartIndex, (long)DataChunkBuffer.Length);
        }

        /// <summary>
        /// Reads the next chunk of the Read data waveform.
        /// </summary>
        /// <returns>Status of the reading operation.</returns>
        public override bool ReadNextChunk()
        {
            // The next chunk begins at the previous ChunkEndIndex. The reduction below uses
            // m_PlotPrevEnd so that samples already reduced are not counted twice.
            return ReadWaveform(ChunkEndIndex, (long)DataChunkBuffer.Length);
        }

        /// <summary>
        /// Reads the Data included inside an agilent OSC/BIN file from the given chunk start position and chunk size.
        /// using the given startindex and chunk length.
        /// </summary>
        /// <param name="readStartIndex">Start index of the new Chunk to be read.</param>
        /// <param name="readLength">Chunk Size.</param>
        /// <returns>Status of the reading operation.</returns>
        public override bool ReadWaveform(long readStartIndex, long readLength)
        {
            try
            {
                /* Open File */
                if (OpenFileForReading() == false)
                {
                    return false;
                }

                // A start index at or beyond the sample count means there is nothing left to read.
                // The file is closed and false is returned.
                if (!(readStartIndex < RecordLength))//Start index of the read should be less than recordlength
                {
                    CloseFile();
                    return false;
                }
                /* Seek to the data waveform pos */
                m_FileReader.BaseStream.Seek(m_ADataHeader.EndOfDataHeaderPosition, SeekOrigin.Begin);
                RecordLength = m_ADataHeader.BufferSize / m_ADataHeader.BytesPerPoint;
                // Progress is the start index as a share of the record. For example, 250000 of
                // 1000000 samples gives 25.
                FWAppObj.FWHost.ProgressValue = (int)(readStartIndex / (double)RecordLength * 100);
                FWAppObj.FWHost.StatusMessage = " Reading " + Name + " waveform for processing..";

                double[] chunkData = DataChunkBuffer;
                // The sample index is converted to a byte offset from the data start. For example,
                // 4 bytes times sample 250 is 1000 bytes. The long cast prevents int overflow on
                // large files.
                long byteOffset = ((long)m_ADataHeader.BytesPerPoint * readStartIndex);
                m_FileReader.BaseStream.Seek(byteOffset, SeekOrigin.Current);

                ChunkStartIndex = readStartIndex;
                if (!((readLength) < chunkData.Length))
                {
                    ChunkEndIndex = ChunkStartIndex + chunkData.Length - 1;
                }
                else
                {
                    ChunkEndIndex = ChunkStartIndex + readLength;
                }
                if ((RecordLength) < (ChunkEndIndex))
                {
                    ChunkEndIndex = (RecordLength);
                }
                else
                {
                    ChunkEndIndex = ChunkStartIndex + Math.Min(readLength, (long)chunkData.Length);
                }
                // This is the number of samples actually read into the buffer for this call.
                ChunkLength = ChunkEndIndex - ChunkStartIndex;

                long index = ChunkLength;
                bool updateMinMax = false;
                if (UpdateMinMax == true || UpdateHighLow == true)
                {
                    updateMinMax = true;
                }

                // The first sample seeds min and max, so at least one sample is always read, even
                // when ChunkLength is 1 or less.
                double min = (double)m_FileReader.ReadSingle();
                double max = min;
                chunkData[0] = min;
                for (Int32 indx = 1; indx < ChunkLength; indx++)
                {
                    // Each 4-byte float is widened to double in the shared DataChunkBuffer, which
                    // overwrites the previous chunk.
                    chunkData[indx] = m_FileReader.ReadSingle();
                    if (updateMinMax == true)
                    {
                        if (chunkData[indx] < min)
                        {
                            min = chunkData[indx];
                        }
                        if (chunkData[indx] > max)
                        {
                            max = chunkData[indx];
                        }

                    }
                }
                // The file is closed before the min/max and display work, because those only use
                // the buffer in memory.
                CloseFile();
                //update the min max
                if (UpdateMinMax == true)
                {
                    // Double.Equals treats NaN as equal to NaN, unlike ==. So this detects the
                    // first chunk, when no running value exists yet.
                    if (this.MinValue.Equals(Double.NaN))
                    {
                        this.MinValue = min;
                    }
                    if (this.MaxValue.Equals(Double.NaN))
                    {
                        this.MaxValue = max;
                    }
                    // Min and max widen across chunks, so after all chunks they hold the range of
                    // the whole record.
                    if (this.MinValue > min)
                    {
                        this.MinValue = min;
                    }
                    if (this.MaxValue < max)
                    {
                        this.MaxValue = max;
                    }

                }

                //Calculate Vhigh and Vlow
                if (UpdateHighLow == true)
                {
                    CalculateVHighVLow();
                }
                /* Reduced display buffer generation*/
                if (CreateDisplayBuffer == true && (RecordLength > DataChunkBuffer.Length))
                {
                    // Each bucket of samples makes two display entries, a max and a min. That is
                    // why the record length is doubled. For example, 1000000 samples into 2000
                    // slots gives buckets of 1000 samples.
                    m_PlotChunkLength = (long)((2 * RecordLength) / (double)DisplayBuffer.Length);
                    double lengthOfDataToReduced = 0;
                    long dataStartOffset = 0;
                    /* Check if the data waveform is conatined inside the  
                      previous plotted data else we need to plot that new data */
                    if (ChunkStartIndex < m_PlotPrevEnd)
                    {
                        // For example, a chunk of 1000 starting at 900 with a previous end of 1000
                        // skips 100 samples and reduces 900.
                        lengthOfDataToReduced = index - (m_PlotPrevEnd - ChunkStartIndex);
                        dataStartOffset = (m_PlotPrevEnd - ChunkStartIndex);
                        if (lengthOfDataToReduced < 0)
                            lengthOfDataToReduced = 0;
                    }
                    else
                    {
                        lengthOfDataToReduced = index;
                    }

                    if (lengthOfDataToReduced > 0)
                    {
                        //compute the offset index into the actual data buffer
                        long dataLength = 0;
                        // A bucket left open by the previous chunk is finished first. Its
                        // remaining points are taken out of the length before counting full
                        // buckets.
                        if (m_PlotChunkOffset != 0)
                            dataLength = (long)(lengthOfDataToReduced - (m_PlotChunkLength - (double)m_PlotChunkOffset));
                        else
                            dataLength = (long)lengthOfDataToReduced;

                        /* Computer number of remaining points used in the last chunck computed */
                        long remainingPointsInOldChunk = (long)m_PlotChunkLength - m_PlotChunkOffset;

                        /* Compute number of chuncks to consider */
                        long numChuncksToComputer = (long)(dataLength / m_PlotChunkLength);

                        /* Compute the offset of the remaining points to be accounted 
                         * in the subsequent computations */
                        long dataRemainder = (long)(dataLength % m_PlotChunkLength);

                        /* variable to store the Max and Min value */
                        double maxVal = DataChunkBuffer[0];
                        double minVal = DataChunkBuffer[0];
                        /* pointer to the actual data */
                        long dataIndex = dataStartOffset;
                        /* check to see if there is any left over data from a previous 
                           call to this method*/
                        if (m_PlotChunkOffset != 0)
                        {
                            /* Search through rest of the data chunk for max and min values */
                            for (long ii = 0; ii < remainingPointsInOldChunk; ii++)
                            {
                                if (DataChunkBuffer[dataIndex] > maxVal)
                                    maxVal = DataChunkBuffer[dataIndex];
                                if (DataChunkBuffer[dataIndex] < minVal)
                                    minVal = DataChunkBuffer[dataIndex];
                                dataIndex++;
                            }
                            /* Store the computed value in the plotting buffer */
                            if (m_PlotChunkIndex < DisplayBuffer.Length)
                            {
                                DisplayBuffer[m_PlotChunkIndex++] = maxVal;
                                DisplayBuffer[m_PlotChunkIndex++] = minVal;
                            }
                        }
                        for (long i = 0; i < numChuncksToComputer; i++)
                        {
                            /* variable to from here we start finding the max and min */
                            if (dataIndex < DataChunkBuffer.Length)
                            {
                                maxVal = DataChunkBuffer[dataIndex];
                                minVal = DataChunkBuffer[dataIndex];
                            }
                            /* Search through rest of the data chunk for max and min values */
                            for (int ii = 0; ii < m_PlotChunkLength; ii++)
                            {
                                // Keeps the bucket scan inside the loaded chunk when the bucket
                                // size doesn't divide it evenly.
                                if (dataIndex >= DataChunkBuffer.Length)
                                    break;
                                else
                                {
                                    if (DataChunkBuffer[dataIndex] > maxVal)
                                        maxVal = DataChunkBuffer[dataIndex];
                                    else if (DataChunkBuffer[dataIndex] < minVal)
                                        minVal = DataChunkBuffer[dataIndex];
                                }
                                dataIndex++;
                            }
                            /* Store the computed value in the plotting buffer */
                            if (m_PlotChunkIndex < DisplayBuffer.Length)
                            {
                                DisplayBuffer[m_PlotChunkIndex++] = maxVal;
                                DisplayBuffer[m_PlotChunkIndex++] = minVal;
                            }
                            else
                                break;
                        }
                        // m_PlotPrevEnd records how far this reduction reached. The next call uses
                        // it to skip samples it has already reduced.
                        m_PlotChunkOffset = dataRemainder;
                        m_PlotPrevStart = ChunkStartIndex;
                        m_PlotPrevEnd = ChunkEndIndex;
                    }
                }
            }
            catch (Exception ex)
            {
                CloseFile();
                // The file is closed before the exception is rethrown, so a failed read leaves no
                // open handle.
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Reads a chunk of the waveform starting at the given index.
        /// </summary>
        /// <param name="signalIndex">Start index of the Chunk to be read.</param>
        /// <returns>Status of the reading operation.</returns>
        public override bool ReadWaveform(long signalIndex)
        {
            return ReadWaveform(signalIndex, (long)DataChunkBuffer.Length);
        }

        public bool CalledFromBRIVATRAFormat = false;
        private double m_PlotChunkLength = 0.0;
        /// <summary>
        /// These plot fields keep the reduction state between chunk reads. They are only reset when
        /// a new instance is created.
        /// </summary>
        private long m_PlotChunkIndex = 0;
        private long m_PlotChunkOffset = 0;
        private long m_PlotPrevStart = 0;
        private long m_PlotPrevEnd = 0;

        /// <summary>
        /// Sets up a Agilent file object for reading data waveform given its file name.
        /// </summary>
        /// <param name="fileName">Name of the OSC/BIN File that needs to be opened.</param>
        /// <param name="isCalledFromBRIVATRAFmt"></param>
        public AgilentBINFormat(string fileName, bool isCalledFromBRIVATRAFmt = false)
        {
            bool validWfm = true;
            // By default each chunk read updates min/max and the high/low levels and adds to the
            // reduced display buffer.
            UpdateHighLow = true;
            UpdateMinMax = true;
            CreateDisplayBuffer = true;
            CalledFromBRIVATRAFormat = isCalledFromBRIVATRAFmt;


            if (System.IO.File.Exists(fileName) == false)
            {
                FWAppObj.FWHost.StatusMessage = "File Not Found " + fileName;
                // The pause keeps the status message on screen before the exception is thrown.
                System.Threading.Thread.Sleep(4000);
                throw new FileNotFoundException("File Not Found", fileName);
            }
            m_FileName = fileName;
            //Open the opened file and read the File Header from it.
            if (ReadFileHeader() == false)
            {
                // Callers that set isCalledFromBRIVATRAFmt get the exception without the status
                // message and pause.
                if (!CalledFromBRIVATRAFormat)
                {
                    FWAppObj.FWHost.StatusMessage = fileName
                    + "is not a valid Agilent Format";
                    System.Threading.Thread.Sleep(4000);
                }
                throw new InvalidDataException(fileName
                    + "is not a valid Agilent Format");
            }
            // Only the first waveform is used, because the loop breaks after one pass.
            // ReadDataHeader must run right after the waveform header, since both are read in file
            // order.
            for (int i = 0; i < m_AfileHeader.NumberOfWaveforms; i++)
            {
                if (ReadWaveformHeader() == false)
                {
                    if (!CalledFromBRIVATRAFormat)
                    {
                        FWAppObj.FWHost.StatusMessage = fileName
                            + "is not a valid Agilent Format";
                        System.Threading.Thread.Sleep(4000);
                    }
                    throw new InvalidDataException(fileName
                        + "is not a valid Agilent Format");
                }
                validWfm = true;
                ReadDataHeader();
                // XIncrement is the time between samples in seconds, and it is stored in
                // SampleRate as is.
                SampleRate = m_AWaveformHeader.XIncrement;
                double timeDuration = (SampleRate * RecordLength);
                // XOrigin is the left edge of the trigger position from t=0 so scale to 100
                TriggerPosition = (((timeDuration + m_AWaveformHeader.XOrigin) / timeDuration) * (double)100);
                break;
            }
            // The header pass closes the file. Each waveform read later reopens it by name.
            CloseFile();
            if (validWfm == false)
            {
                if (!CalledFromBRIVATRAFormat)
                {
                    FWAppObj.FWHost.StatusMessage = fileName
                    + "is not a valid file Format";
                    System.Threading.Thread.Sleep(4000);
                }
                throw new InvalidDataException("Invalid Data Found");
            }
        }
        #endregion Public Methods
    } // ENd AgilentBINFormat
}
