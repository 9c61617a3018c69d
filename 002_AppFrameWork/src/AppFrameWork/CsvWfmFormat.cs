/*
 * Reads a waveform stored as comma-separated text into the framework's signal buffers.
 * CsvWfmFileDescriptor holds the sample interval, the record length and a table of header byte
 * offsets chosen by WfmType. CsvWfmFormat fills a descriptor from the CSV header in its
 * constructor and copies the sample interval, trigger position and record length into the base
 * signal. Each ReadWaveform call reopens the file, passes over rows up to ChunkStartIndex, and
 * stores up to one buffer of samples in DataChunkBuffer. It then widens MinValue and MaxValue and
 * appends max/min pairs to DisplayBuffer. The display bucket position and leftover count persist
 * between calls, so consecutive chunk reads extend one display trace.
 */
using System;
using System.IO;
using System.Linq;

namespace AppFrameWork
{
    /// <summary>
    /// A settings holder; only the WfmType setter has logic, which resets the scaling values and
    /// each int offset field before it applies the overrides for one type.
    /// </summary>
    public class CsvWfmFileDescriptor
    {
        int m_NumberOfBytesPerSample;
        public int NumberOfBytesPerSample
        {
            get { return m_NumberOfBytesPerSample; }
            set { m_NumberOfBytesPerSample = value; }
        }
        int m_LengthTillEOF;
        public int LengthTillEOF
        {
            get { return m_LengthTillEOF; }
            set { m_LengthTillEOF = value; }

        }
        bool m_IsFastFrameCapture;
        bool IsFastFrameCapture
        {
            get { return m_IsFastFrameCapture; }
            set { m_IsFastFrameCapture = value; }
        }
        int m_CurveBufferStartLocation;
        public int CurveBufferStartLocation
        {
            get { return m_CurveBufferStartLocation; }
            set { m_CurveBufferStartLocation = value; }
        }

        double m_TriggerPosition;
        public double TriggerPosition { get { return m_TriggerPosition; } set { m_TriggerPosition = value; } }


        double m_TriggerDelay;
        public double TriggerDelay { get { return m_TriggerDelay; } set { m_TriggerDelay = value; } }

        double m_YVerticalDivison;
        double m_VerticalGain;
        int m_WfmType;

        double m_SampleInterval;
        double m_YOffset;
        double m_YMult;

        long m_RecordLength;

        public double YVerticalDivison { get { return m_YVerticalDivison; } set { m_YVerticalDivison = value; } }
        public double VerticalGain { get { return m_VerticalGain; } set { m_VerticalGain = value; } }
        /// <summary>
        /// Defaults describe a 1000-point record at one byte per sample with unit scaling. The
        /// offsets match the type-1 layout except DataStartOffset, which stays 0 here where the
        /// WfmType setter gives 804, and YVerticalDivison, which is 1.0 here against 256.0 from the
        /// setter.
        /// </summary>
        public CsvWfmFileDescriptor()
        {
            m_WfmType = 1;
            m_SampleInterval = 1.0;
            m_YMult = 1.0;
            m_VerticalGain = 1.0;
            m_YOffset = 0.0;
            m_LengthTillEOF = 0;
            m_NumberOfBytesPerSample = 1;
            m_RecordLength = 1000;
            m_LengthTillEOF = 0;
            m_IsFastFrameCapture = false;
            m_CurveBufferStartLocation = 0;
            m_TriggerPosition = 0.0;

            m_OffsetToEOFLocation = 11;
            m_OffsetToBytePerPoint = 15;
            m_OffsetToCurveBuffer = 16;
            m_OffsetToVerticalGain = 166;
            m_OffsetToVertOffset = 174;
            m_OffsetToTriggerPosition = 306;
            m_OffsetToTriggerDelay = 314;
            m_OffsetToSampleInterval = 478;
            m_OffsetToRecordLength = 494;
            m_DataStartOffset = 0;

            m_OffsetToNumberOFAcqFastFrames = 72;
            m_OffsetToFFDetails = 78;
            m_OffsetToNumberOFAcqFastFrames = 150;
            m_OffsetToFastFrameTriggerTimeStamp = 820;

            m_YVerticalDivison = 1.0;
        }
        /// <summary>
        /// Assigning any value first restores the type-1 layout and scaling, so the result never
        /// depends on the previous type. Values 2 and 3 then override some offsets, and any other
        /// value keeps the type-1 layout. Example: type 2 moves vertical gain from 166 to 168 and
        /// record length from 494 to 496, with data starting at 806.
        /// </summary>
        public int WfmType
        {
            get
            {
                return m_WfmType;
            }
            set
            {
                m_WfmType = value;
                //universal set values
                m_YMult = 1.0;
                m_YOffset = 0.0;
                m_YVerticalDivison = 256.0;
                m_SampleInterval = 1.0;

                //the default value for Wfm type 1                    
                m_OffsetToEOFLocation = 11;
                m_OffsetToBytePerPoint = 15;
                m_OffsetToCurveBuffer = 16;
                m_OffsetToVerticalGain = 166;
                m_OffsetToVertOffset = 174;
                m_OffsetToTriggerPosition = 306;
                m_OffsetToTriggerDelay = 314;
                m_OffsetToSampleInterval = 478;
                m_OffsetToRecordLength = 494;
                m_DataStartOffset = 804; //only for non fast acq

                m_OffsetToNumberOFAcqFastFrames = 72;
                m_OffsetToFFDetails = 78;
                m_OffsetToNumberOFAcqFastFrames = 150;
                m_OffsetToFastFrameTriggerTimeStamp = 820;

                // Type 2 shifts every vertical, trigger, timing, data and time-stamp offset by two
                // bytes and sets YVerticalDivison back to 1.0.
                if (m_WfmType == 2)//for type 2
                {
                    m_YVerticalDivison = 1.0;
                    m_OffsetToVerticalGain = 168;
                    m_OffsetToVertOffset = 176;
                    m_OffsetToTriggerPosition = 308;
                    m_OffsetToTriggerDelay = 316;
                    m_OffsetToSampleInterval = 480;
                    m_OffsetToRecordLength = 496;
                    m_DataStartOffset = 806; //only for non fast acq
                    m_OffsetToFastFrameTriggerTimeStamp = 822;
                }
                else if (m_WfmType == 3)//for type 3
                {
                    m_YVerticalDivison = 1.0;
                    m_OffsetToVerticalGain = 168;
                    m_OffsetToVertOffset = 176;
                    m_OffsetToTriggerPosition = 312;
                    m_OffsetToTriggerDelay = 320;
                    m_OffsetToSampleInterval = 488;
                    m_OffsetToRecordLength = 504;
                    m_DataStartOffset = 838; //only for non fast acq
                    m_OffsetToFastFrameTriggerTimeStamp = 838;
                }
            }

        }
        public double SampleInterval{get{return m_SampleInterval;}set{m_SampleInterval=value;}}
        public double YOffset { get { return m_YOffset; } set { m_YOffset = value; } }
        public double YMult { get { return m_YMult; } set { m_YMult = value; } }
        public long RecordLength { get { return m_RecordLength; } set { m_RecordLength = value; } }

        bool m_IsFastAcqWfm;
        public bool IsFastAcqWfm
        {
            get { return m_IsFastAcqWfm; }
            set { m_IsFastAcqWfm = value; }
        }
        int m_OffsetToEOFLocation;
        int m_OffsetToBytePerPoint;
        int m_OffsetToCurveBuffer;
        int m_OffsetToVerticalGain;
        int m_OffsetToVertOffset;
        int m_OffsetToTriggerPosition;
        int m_OffsetToTriggerDelay;
        int m_OffsetToSampleInterval;
        int m_OffsetToRecordLength;
        int m_DataStartOffset;
        double m_OffsetToTotalVerticalDivision;

        int m_FastAcqNumberOfFrames;

        int m_OffsetToFFDetails;
        int m_OffsetToNumberOFAcqFastFrames;
        int m_OffsetToFastFrameTriggerTimeStamp;

        public int OffsetToEofLocation
        {
            get{ return m_OffsetToEOFLocation;}
            set 
            {
                m_OffsetToEOFLocation = value;
            }
        }
        public int OffsetToBytePerPoint
        {
            get { return m_OffsetToBytePerPoint; }
            set
            {
                m_OffsetToBytePerPoint = value;
            }
        }
        public int OffsetToCurveBuffer
        {
            get { return m_OffsetToCurveBuffer; }
            set
            {
                m_OffsetToCurveBuffer = value;
            }
        }
        public int OffsetToVerticalGain
        {
            get { return m_OffsetToVerticalGain; }
            set
            {
                m_OffsetToVerticalGain = value;
            }
        }
        public int OffsetToVertOffset
        {
            get { return m_OffsetToVertOffset; }
            set
            {
                m_OffsetToVertOffset = value;
            }
        }
        public int OffsetTriggerPosition
        {
            get { return m_OffsetToTriggerPosition; }
            set
            {
                m_OffsetToTriggerPosition = value;
            }
        }
        public int OffsetToTriggerDelay
        {
            get { return m_OffsetToTriggerDelay; }
            set
            {
                m_OffsetToTriggerDelay = value;
            }
        }
        public int OffsetToSampleInterval
        {
            get { return m_OffsetToSampleInterval; }
            set
            {
                m_OffsetToSampleInterval = value;
            }
        }
        public int OffsetToRecordLength
        {
            get { return m_OffsetToRecordLength; }
            set
            {
                m_OffsetToRecordLength = value;
            }
        }
        public int DataStartOffset
        {
            get { return m_DataStartOffset; }
            set
            {
                m_DataStartOffset = value;
            }
        }


        public double OffsetToTotalVerticalDivision
        {
            get { return m_OffsetToTotalVerticalDivision; }
            set { m_OffsetToTotalVerticalDivision = value; }
        }


        public int FastAcqNumberOfFrames
        {
            get { return m_FastAcqNumberOfFrames; }
            set { m_FastAcqNumberOfFrames = value; }
        }


        public int OffsetToFFDetails
        {
            get { return m_OffsetToFFDetails; }
            set { m_OffsetToFFDetails = value; }
        }

        public int OffsetToNumberOFAcqFastFrames
        {
            get { return m_OffsetToNumberOFAcqFastFrames; }
            set { m_OffsetToNumberOFAcqFastFrames = value; }
        }
        public int OffsetToFastFrameTriggerTimeStamp
        {
            get { return m_OffsetToFastFrameTriggerTimeStamp; }
            set { m_OffsetToFastFrameTriggerTimeStamp = value; }
        }


    }
    public class CsvWfmFormat:BaseSignal,ISignal
    {
        CsvWfmFileDescriptor m_FileDescriptor;
        StreamReader m_FileReader;
        FileStream m_RawFileStream;
        string m_FileName;
        /// <summary>
        /// m_PlotChunkLength is the number of samples per display max/min pair, m_PlotChunkIndex is
        /// the next free DisplayBuffer slot, and m_PlotChunkOffset counts the samples past the last
        /// whole bucket of the previous chunk. All three live across ReadWaveform calls.
        /// </summary>
        double m_PlotChunkLength;
        long m_PlotChunkIndex;
        long m_PlotChunkOffset;
        bool m_LittleEndian = true;
        

        /// <summary>
        /// Throws FileNotFoundException for a missing path and InvalidDataException when the header
        /// read fails, each after posting a status message and blocking the calling thread for 4
        /// seconds. RecordLength is first set to ChunkLength and then replaced by the header value,
        /// which stays at the descriptor's default of 1000 when no RECORD LENGTH row is found.
        /// </summary>
        public CsvWfmFormat(string fileName)
        {
            bool readSuccess = true;
            this.UpdateHighLow = true;
            this.UpdateMinMax = true;
            this.CreateDisplayBuffer = true;
            this.RecordLength = ChunkLength;
            if (!File.Exists(fileName))
            {
                FWAppObj.FWHost.StatusMessage = "File Not Found " + fileName;
                System.Threading.Thread.Sleep(4000);

                throw new FileNotFoundException("File Not Found", fileName);
            }
            m_FileName = fileName;//new file name

            //open the file in reading mode
            if (!ReadFileHeader())
            {
                FWAppObj.FWHost.StatusMessage = "Not a valid CSV file format " + fileName;
                System.Threading.Thread.Sleep(4000);

                throw new InvalidDataException(fileName + "is not a valid CSV Format");
            }
            // The parsed sample interval is stored in SampleRate unchanged; no reciprocal is
            // taken.
            this.SampleRate = m_FileDescriptor.SampleInterval;
            this.TriggerPosition = m_FileDescriptor.TriggerPosition;
            this.RecordLength = m_FileDescriptor.RecordLength;
            CloseFile();
            if (!readSuccess)
            {
                FWAppObj.FWHost.StatusMessage = "Not a valid CSV file format " + fileName;
                System.Threading.Thread.Sleep(4000);

                throw new InvalidDataException("Invalid Data Found");
            }
        }
        /// <summary>
        /// Creates a new StreamReader on every call, replacing the reference to any earlier one.
        /// Any exception from the constructor, such as a missing or locked file, turns into a false
        /// return.
        /// </summary>
        bool OpenFileForReading()
        {
            bool retVal = true;
            try
            {
                m_FileReader = new StreamReader(m_FileName);
            }
            catch (Exception)
            {
                retVal = false;
            }
            return retVal;
        }
        /// <summary>
        /// m_FileReader is not cleared, so later calls close the same reader again, which
        /// StreamReader allows.
        /// </summary>
        bool CloseFile()
        {
            if (m_FileReader != null)
            {
                m_FileReader.Close();
            }
            return true;
        }
        /// <summary>
        /// Opens, parses and closes in one step, so the constructor leaves no reader open.
        /// </summary>
        bool ReadFileHeader()
        {
            bool retVal = true;
            if (!OpenFileForReading())
            {
                retVal = false;
            }
            if (retVal)
            {
                retVal = ReadCSVWaveformHeader();
            }
            CloseFile();

            return retVal;
        }
        /// <summary>
        /// Scans rows in order. A row whose first field contains SAMPLE INTERVAL or RECORD LENGTH,
        /// in any letter case, sets that value from its second field and resets the miss counter.
        /// Any other row adds one miss, and the scan stops after 21 misses in a row, at the first
        /// row whose first two fields both parse as numbers, or at end of file. Exceptions are
        /// logged and leave the result true.
        /// </summary>
        bool ReadCSVWaveformHeader()
        {
            bool retVal = true;
            m_FileDescriptor = new CsvWfmFileDescriptor();
            try
            {

                string tmpLine = "";
                int count = 0;
                while ((tmpLine = m_FileReader.ReadLine()) != null)
                {
                    if (tmpLine.Contains(","))
                    {
                        // values[1] always exists here because the row contains a comma.
                        string[] values = tmpLine.Split(',');
                        double value = 0.0;
                        if (values[0].ToUpper().Contains("SAMPLE INTERVAL"))
                        {
                            value = 0.0;
                            count = 0;
                            if (double.TryParse(values[1], out value))
                            {
                                m_FileDescriptor.SampleInterval = value;
                            }
                        }
                        else if (values[0].ToUpper().Contains("RECORD LENGTH"))
                        {
                            value = 0.0;
                            count = 0;
                            if (double.TryParse(values[1], out value))
                            {
                                // The record length is parsed as a double and truncated, so
                                // 10000.0 or 1E4 both give 10000.
                                m_FileDescriptor.RecordLength = (long)value;
                            }
                        }
                        else
                        {
                            count++;
                            if (count > 20)
                                break;
                        }
                        // A row of two numbers is taken as the first data row and ends the header
                        // scan.
                        if (double.TryParse(values[0], out value) && double.TryParse(values[1], out value))
                            break;
                    }
                    else
                    {
                        count++;
                        if (count > 20)
                            break;
                    }
                }
            }
            catch (Exception ReadCSVWaveformHeader)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "CSVWfmFormat : ReadCSVWaveformHeader", ReadCSVWaveformHeader);
            }
            return retVal;
        }

        /// <summary>
        /// Restarts from sample 0 and asks for a full buffer.
        /// </summary>
        public override bool ReadWaveform()
        {
            ChunkStartIndex = 0;
            return ReadWaveform(ChunkStartIndex, DataChunkBuffer.Length);
        }
        public override bool ReadWaveform(long signalIndex)
        {
            return ReadWaveform(signalIndex, DataChunkBuffer.Length);
        }
        /// <summary>
        /// Continues from the previous chunk's end index, which is exclusive as computed below, so
        /// consecutive calls neither skip nor repeat a sample.
        /// </summary>
        public override bool ReadNextChunk()
        {
            return (ReadWaveform(ChunkEndIndex, DataChunkBuffer.Length));
        }
        /// <summary>
        /// Reads from readStartIndex to the end of the file or until ChunkLength samples are
        /// stored. ChunkLength is then replaced by the count actually read, and RecordLength too
        /// when the file ends before the chunk is full.
        /// </summary>
        public override bool ReadWaveform(long readStartIndex, long readLength)
        {
            try
            {

                if (!OpenFileForReading())
                {
                    return false;
                }

                // Progress is the start index as a percentage of the record, for example 2500 of
                // 10000 gives 25.
                FWAppObj.FWHost.ProgressValue = (int)(((double)readStartIndex / RecordLength) * 100.0);
                FWAppObj.FWHost.StatusMessage = "Reading " + this.Name + " waveform for processing..";

                // A start at or past the record end closes the reader and returns false, meaning
                // no samples remain.
                if (readStartIndex >= this.RecordLength)
                {
                    CloseFile();
                    return false;
                }
                else
                {
                    ChunkStartIndex = readStartIndex;
                }
                // Seeking the base stream after the reader is created works only because nothing
                // has been buffered yet; a later seek would not discard the reader's buffer. Text
                // rows differ in width, so the rows before ChunkStartIndex are read past below.
                long seekToPosition = m_FileDescriptor.DataStartOffset;
                // signalArray is only an alias, so samples are written straight into the base
                // class's DataChunkBuffer.
                double[] signalArray = DataChunkBuffer;
                m_FileReader.BaseStream.Seek(seekToPosition, SeekOrigin.Begin);

                // Example with a 1000-entry buffer: start 0 and readLength 1000 first give 999.
                // With RecordLength 5000 the else branch then sets 1000, so ChunkLength is 1000.
                // With RecordLength 600, 600 is less than 999, so the end becomes 600.
                if (readLength >= signalArray.Length)
                {
                    ChunkEndIndex = ChunkStartIndex + signalArray.Length - 1;
                }
                else
                {
                    ChunkEndIndex = ChunkStartIndex + readLength;
                }

                if (this.RecordLength < ChunkEndIndex)
                {
                    ChunkEndIndex = this.RecordLength;
                }
                else
                {
                    // Unless the record is shorter than the chunk, the end is start plus
                    // readLength, at most one buffer length.
                    ChunkEndIndex = ChunkStartIndex + Math.Min(readLength, (long)signalArray.Length);
                }

                // This count is the stop condition for the row loop below.
                ChunkLength = ChunkEndIndex - ChunkStartIndex;
                long ct = ChunkLength;
                bool checkMinMAx = true;

                if (this.UpdateMinMax || this.UpdateHighLow)
                {
                    checkMinMAx = true;
                }

                long byteToRead = ct * m_FileDescriptor.NumberOfBytesPerSample;
                double[] buffer = new double[byteToRead];
                string tLine = "";
                double value1 = 0.0;
                double value2 = 0.0;
                double value3 = 0.0;
                int arrayCount = 0;
                long sampleCount = 0;
                // Every row that parses advances sampleCount, but only rows at or past
                // ChunkStartIndex are stored; for example, ChunkStartIndex 1000 passes over the
                // first 1000 parsed rows. The descriptor is built here with DataStartOffset 0, so
                // the scan starts at the file's first byte, and a header row counts only if its
                // fields parse as numbers.
                while (!m_FileReader.EndOfStream)
                {
                    tLine = m_FileReader.ReadLine();
                    string[] values = tLine.Split(',');
                    if (values.Length == 1)
                    {
                        // A single-field row is taken as a bare sample value.
                        if (double.TryParse(values[values.Length - 1], out value1))
                        {
                            if (sampleCount++ >= ChunkStartIndex)
                                signalArray[arrayCount++] = value1;
                        }
                    }
                    else if (values.Length > 1)
                    {
                        // In a row of two or more fields the last two must both parse, and only
                        // the last is stored; the row 0.001,2.5 stores 2.5.
                        if (double.TryParse(values[values.Length - 2], out value3))
                        {
                            if (double.TryParse(values[values.Length - 1], out value2))
                            {
                                if (sampleCount++ >= ChunkStartIndex)
                                    signalArray[arrayCount++] = value2;
                            }

                        }
                    }
                    if (arrayCount >= this.ChunkLength)
                        break;
                }

                // Example: start 0 with a 1000-sample chunk over a file of 640 data rows sets
                // RecordLength to 640 and ChunkLength to 640.
                if (arrayCount < this.ChunkLength)
                    this.RecordLength = ChunkStartIndex + arrayCount;
                this.ChunkLength = arrayCount;
                ct = arrayCount;
                CloseFile();

                bool updateDisp = false;
                // The first chunk always refreshes min/max and the high/low levels, even when the
                // update flags are off.
                if (this.ChunkStartIndex == 0)
                    updateDisp = true;

                if (this.UpdateMinMax || updateDisp)
                {
                    // Here value1 tracks the minimum and value2 the maximum. MinValue and MaxValue
                    // only ever widen across chunks, and NaN counts as not yet set.
                    value1 = signalArray[0];
                    value2 = signalArray[0];
                    for (long i = 0; i < ct; i++)
                    {
                        if (value1 > signalArray[i])
                        {
                            value1 = signalArray[i];
                        }
                        if (value2 < signalArray[i])
                        {
                            value2 = signalArray[i];
                        }
                    }
                    if (this.MinValue > value1 || double.IsNaN(this.MinValue))
                    {
                        this.MinValue = value1;
                    }
                    if (this.MaxValue < value2 || double.IsNaN(this.MaxValue))
                    {
                        this.MaxValue = value2;
                    }
                }
                if (this.UpdateHighLow || updateDisp)
                {
                    CalculateVHighVLow();
                }
                // Decimation runs only when the record spans more than one buffer. Each bucket of
                // m_PlotChunkLength samples yields a max entry then a min entry, so
                // DisplayBuffer.Length/2 buckets cover RecordLength. Example: RecordLength 100000
                // with 2000 display entries gives 100 samples per bucket.
                if (CreateDisplayBuffer && this.RecordLength > DataChunkBuffer.Length)
                {

                    m_PlotChunkLength = (double)(2 * RecordLength) / DisplayBuffer.Length;


                    long dispCounts = ct;

                    long count = 0;
                    // Example with 100 samples per bucket, a 1000-sample chunk and 30 samples
                    // carried over: firstCount is 70 and count is 930. That gives 9 whole buckets
                    // and 30 samples carried into the next call.
                    if (m_PlotChunkOffset != 0)
                    {
                        
                        count = (long)(dispCounts - (m_PlotChunkLength - m_PlotChunkOffset));

                    }
                    else
                    {
                        count = dispCounts;
                    }
                    long firstCount = (long)m_PlotChunkLength - m_PlotChunkOffset;

                    long counterTillEnd = (long)((double)count / m_PlotChunkLength);
                    long remainderCount = (long)((double)count % m_PlotChunkLength);
      
                    // From here value1 tracks the maximum and value2 the minimum, the reverse of
                    // the scan above.
                    value1 = DataChunkBuffer[0];
                    value2 = DataChunkBuffer[0];
                    //calculate the peaks for every m_PlotChunkLength
                    long counter = 0;
                    // The bucket left open by the previous chunk is finished from this chunk's
                    // first firstCount samples. Its pair is built from those samples alone,
                    // starting from DataChunkBuffer[0].
                    if (m_PlotChunkOffset != 0)
                    {
                        for (int j = 0; j < firstCount; j++)
                        {
                            if (DataChunkBuffer[counter] > value1)
                            {
                                value1 = DataChunkBuffer[counter];
                            }
                            if (DataChunkBuffer[counter] < value2)
                            {
                                value2 = DataChunkBuffer[counter];
                            }
                            counter++;
                        }
                        if (m_PlotChunkIndex < DisplayBuffer.Length)
                        {
                            DisplayBuffer[m_PlotChunkIndex++] = value1;
                            DisplayBuffer[m_PlotChunkIndex++] = value2;
                        }
                    }
                    for (long i = 0; i < counterTillEnd; i++)
                    {
                        if (counter < DataChunkBuffer.Length)
                        {
                            value1 = DataChunkBuffer[counter];
                            value2 = DataChunkBuffer[counter];
                        }
                        // Because m_PlotChunkLength is a double, the inner loop runs its value
                        // rounded up, for example 3 times for 2.5. The counter checks keep reads
                        // inside DataChunkBuffer.
                        for (int j = 0; j < m_PlotChunkLength; j++)
                        {
                            if (counter < DataChunkBuffer.Length)
                            {
                                if (DataChunkBuffer[counter] > value1)
                                {
                                    value1 = DataChunkBuffer[counter];
                                }
                                else if (DataChunkBuffer[counter] < value2)
                                {
                                    value2 = DataChunkBuffer[counter];
                                }
                            }
                            counter++;
                        }
                        // Writing stops once DisplayBuffer is full, so any later buckets of this
                        // chunk are not drawn.
                        if (m_PlotChunkIndex >= DisplayBuffer.Length)
                            break;
                        DisplayBuffer[m_PlotChunkIndex++] = value1;
                        DisplayBuffer[m_PlotChunkIndex++] = value2;
                    }
                    // The unfinished tail of this chunk becomes the offset for the next call.
                    m_PlotChunkOffset = remainderCount;
                }

            }
            catch (Exception ReadWfmExp)
            {
                // The reader is closed before the exception propagates to the caller.
                CloseFile();
                throw ReadWfmExp;
            }
           
            return true;
        }
    }
}
