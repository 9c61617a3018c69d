/*
 * Reads a binary oscilloscope waveform file in chunks and turns its raw samples into scaled values
 * for the signal framework. The constructor checks that the file exists, then ReadFileHeader opens
 * it and ReadWaveformHeader parses the header into a BeltaraWfmFileDescriptor (type, byte order,
 * scaling, record length) before the file is closed. Every read ends in the two-argument
 * ReadWaveform. It reopens the file, seeks to the requested sample, decodes one chunk into
 * DataChunkBuffer and closes the file again. It then updates running min/max, the high/low values
 * and a decimated display buffer. The m_Plot fields carry bucket progress from one chunk call to
 * the next, so successive calls continue where the last left off.
 */
using System;
using System.Linq;
using System.IO;
namespace AppFrameWork
{
    public class BeltaraWfmFormat : BaseSignal, ISignal
    {
        // A class to read the waveform recorded using the Tektronix
        // binary WFM file format
        #region private member variables
        private BeltaraWfmFileDescriptor m_FileDescriptor;
        private BinaryReader m_FileReader;
        private FileStream m_RawFileStream;
        private string m_FileName;
        private double m_PlotChunkLength;
        private long m_PlotChunkIndex;
        private long m_PlotChunkOffset;
        private long m_PlotPrevStart = 0;
        private long m_PlotPrevEnd = 0;
        private bool m_LittleEndian = true;
        #endregion
        /// <summary>
        /// When true, a failed construction skips the status message and the five-second pause and
        /// only throws.
        /// </summary>
        public bool CalledFromBRIVATRAFormat = false;

        /// <summary>
        /// Opens a fresh stream and reader on each call; FileShare.ReadWrite lets the file stay
        /// open for writing elsewhere. Any exception becomes false.
        /// </summary>
        private bool OpenFileForReading()
        {
            bool blnResult = true;
            try
            {
                m_RawFileStream = new FileStream(m_FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                m_FileReader = new BinaryReader(m_RawFileStream);
            }
            catch (System.Exception ex1)
            {
                blnResult = false;
            }
            return blnResult;
        }
        /// <summary>
        /// Closes both reader and stream whenever a reader has ever been created; the fields are
        /// not cleared afterwards.
        /// </summary>
        private bool CloseFile()
        {
            if (m_FileReader != null)
            {
                m_FileReader.Close();
                m_RawFileStream.Close();
            }
            return true;
        }

        /// <summary>
        /// Opens, parses and closes the file in one step; CloseFile runs even when parsing fails.
        /// </summary>
        private bool ReadFileHeader()
        {
            bool blnResult = true;
            if (!OpenFileForReading())
            {
                blnResult = false;
            }
            if (blnResult)
            {
                blnResult = ReadWaveformHeader();
            }
            CloseFile();
            return blnResult;
        }

        /// <summary>
        /// Throws FileNotFoundException for a missing file and InvalidDataException for a header
        /// that fails to parse. Before throwing, it posts a host status message (host errors are
        /// ignored) and pauses 5 seconds, unless CalledFromBRIVATRAFormat is set.
        /// </summary>
        public BeltaraWfmFormat(string fileName, bool isCalledFromBRIVATRAFmt = false)
        {
            CalledFromBRIVATRAFormat = isCalledFromBRIVATRAFmt;

            // All three flags start true, so every chunk read updates min/max, high/low and the
            // display buffer.
            UpdateHighLow = true;
            UpdateMinMax = true;
            CreateDisplayBuffer = true;
            if (!File.Exists(fileName))
            {
                if (!CalledFromBRIVATRAFormat)
                {
                    try
                    {
                        FWAppObj.FWHost.StatusMessage = fileName + "is not a valid WFM Format";
                    }
                    catch (Exception exp_in)
                    {

                    }
                    System.Threading.Thread.Sleep(5000);
                }
                throw new FileNotFoundException("File Not Found", fileName);
            }
            m_FileName = fileName;

            if (!ReadFileHeader())
            {
                if (!CalledFromBRIVATRAFormat)
                {
                    try
                    {
                        FWAppObj.FWHost.StatusMessage = fileName + "is not a valid WFM Format";
                    }
                    catch (Exception exp_in)
                    {

                    }
                    System.Threading.Thread.Sleep(5000);
                }
                throw new InvalidDataException(fileName + "is not a valid Tektronix WFM Format");
            }

            // The header's sample interval is stored into SampleRate as is.
            SampleRate = m_FileDescriptor.SampleInterval;
            TriggerPosition = m_FileDescriptor.TriggerPosition;

            CloseFile();
        }


        /// <summary>
        /// Fills m_FileDescriptor from the first 823 header bytes and sets the byte-order flag. The
        /// type is set before any other field is read, because the WfmType setter swaps the offset
        /// table and resets scaling. Returns false for an unknown version string or a zero
        /// bytes-per-sample value.
        /// </summary>
        private bool ReadWaveformHeader()
        {
            bool blnPass = true;
            byte[] buffer = new byte[1000];         // Bigger buffer to include Fast Acq (Don't want lot of file reads)

            // Every header field read below lies within the first 508 bytes (type-3 record length
            // at 504), inside the 823 read.
            m_FileReader.Read(buffer, 0, 823);
            m_FileDescriptor = new BeltaraWfmFileDescriptor();


            //First two bytes are Byte Order Verification which is fixed at 0xF0F0
            // this function will determine if its big endian or little endian
            ushort byteorder = (ushort)((buffer[0] << 8) + (buffer[1]));
            // A leading 0xF0F0 marks a big-endian file; any other value is treated as
            // little-endian.
            if (byteorder == 0xF0F0)
                m_LittleEndian = false; //Bigendian
            else
                m_LittleEndian = true; 

            //Next bytes are the WFM file Version Number
            string strVersion = Helpers.GetStringFromByteArray(buffer, 2, 8);
            // The 8 bytes after the byte-order mark hold the version text. It is matched by
            // substring, in the order 001, 002, 003.
            if (strVersion.Contains(":WFM#001"))
            {
                m_FileDescriptor.WfmType = 1;
            }
            else if (strVersion.Contains(":WFM#002"))
            {
                m_FileDescriptor.WfmType = 2;
            }
            else if (strVersion.Contains(":WFM#003"))
            {
                m_FileDescriptor.WfmType = 3;
            }
            else
            {
                blnPass = false;
            }
            if (blnPass)
            {
                int blnullstring = buffer[10];
                //Waveform length Till EOF at 11 offset in WFM#002
                int intWfmLengthvalue11 = Helpers.GetInt32FromByteArray(buffer, m_FileDescriptor.OffsetToEofLocation, m_LittleEndian);
                m_FileDescriptor.LengthTillEOF = intWfmLengthvalue11;


                // A non-zero 32-bit value at offset 78 marks a fast-frame file; only then is the
                // frame count read.
                int intfastframeacq = Helpers.GetInt32FromByteArray(buffer, m_FileDescriptor.OffsetToFFDetails, m_LittleEndian);
                if (intfastframeacq == 0)
                {
                    m_FileDescriptor.IsFastAcqWfm = false;
                    m_FileDescriptor.FastAcqNumberOfFrames = 0;
                }
                else
                {
                    m_FileDescriptor.IsFastAcqWfm = true;
                    m_FileDescriptor.FastAcqNumberOfFrames = Helpers.GetInt32FromByteArray(buffer, m_FileDescriptor.OffsetToNumberOFAcqFastFrames, m_LittleEndian);
                }
                // Zero is rejected because this value later divides the file length and scales
                // every seek position.
                m_FileDescriptor.NumberOfBytesPerSample = buffer[m_FileDescriptor.OffsetToBytePerPoint];
                if (m_FileDescriptor.NumberOfBytesPerSample <= 0)
                {
                    return false;
                }
                m_FileDescriptor.CurveBufferStartLocation = Helpers.GetInt32FromByteArray(buffer, m_FileDescriptor.OffsetToCurveBuffer, m_LittleEndian);
                m_FileDescriptor.SampleInterval = Helpers.GetDoubleFromByte(buffer, m_FileDescriptor.OffsetToSampleInterval, m_LittleEndian);
                m_FileDescriptor.TriggerPosition = Helpers.GetDoubleFromByte(buffer, m_FileDescriptor.OffsetTriggerPosition, m_LittleEndian);
                m_FileDescriptor.TriggerDelay = Helpers.GetDoubleFromByte(buffer, m_FileDescriptor.OffsetToTriggerDelay, m_LittleEndian);
                // For type 1 the raw gain is multiplied by 256, for types 2 and 3 by 1; the
                // product becomes YMult, the factor applied to every decoded sample.
                m_FileDescriptor.VerticalGain = Helpers.GetDoubleFromByte(buffer, m_FileDescriptor.OffsetToVerticalGain, m_LittleEndian) * m_FileDescriptor.YVerticalDivison;
                m_FileDescriptor.YMult = m_FileDescriptor.VerticalGain;
                m_FileDescriptor.YOffset = Helpers.GetDoubleFromByte(buffer, m_FileDescriptor.OffsetToVertOffset, m_LittleEndian);
                // For types 1 and 2 the offset is divided by the gain, so it is added in scaled
                // units. Example: type 2 with raw gain 0.5 and raw offset 2 gives YOffset = 2 /
                // (0.5 * 1) = 4. Type 3 keeps the raw offset.
                if (m_FileDescriptor.WfmType != 3)
                    m_FileDescriptor.YOffset = m_FileDescriptor.YOffset / (m_FileDescriptor.VerticalGain * m_FileDescriptor.YVerticalDivison);
                // If the declared count needs more bytes than the file holds, it is recomputed
                // from the bytes after the curve buffer start. Example: a 10,000-byte file with
                // curve start 838 and 2 bytes per sample gives (10000 - 838) / 2 = 4581 samples.
                m_FileDescriptor.RecordLength = Helpers.GetInt32FromByteArray(buffer, m_FileDescriptor.OffsetToRecordLength, m_LittleEndian);
                if (m_FileDescriptor.RecordLength * m_FileDescriptor.NumberOfBytesPerSample > m_FileReader.BaseStream.Length)
                {
                    m_FileDescriptor.RecordLength = (m_FileReader.BaseStream.Length - m_FileDescriptor.CurveBufferStartLocation) / m_FileDescriptor.NumberOfBytesPerSample;
                }

                //Setup Double Data locations
                ChunkStartIndex = 0;
                // The first chunk window starts at 0 and spans ChunkLength samples, shortened to
                // RecordLength when the record is smaller than one chunk.
                ChunkEndIndex = ChunkStartIndex + ChunkLength;

                if (RecordLength < ChunkEndIndex)
                {
                    ChunkEndIndex = RecordLength;
                    ChunkLength = RecordLength;
                }
                blnPass = true;
            }

            return blnPass;
        }
        /// <summary>
        /// Restarts from sample 0, requesting a full DataChunkBuffer.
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
        /// Continues at the previous ChunkEndIndex; once that reaches RecordLength the call returns
        /// false, which ends a chunk loop.
        /// </summary>
        public override bool ReadNextChunk()
        {

            return ReadWaveform(ChunkEndIndex, DataChunkBuffer.Length);
        }
        /// <summary>
        /// Decodes up to readLength samples from readStartIndex into DataChunkBuffer. Returns false
        /// when the file cannot be opened or the start is at or past the record's end. Any
        /// exception closes the file and is rethrown.
        /// </summary>
        public override bool ReadWaveform(long readStartIndex, long readLength)
        {
            try
            {
                if (!OpenFileForReading())
                    return false;

                // Refreshed from the descriptor on every call, so a shortening made by the float
                // path on an earlier call does not carry over.
                RecordLength = m_FileDescriptor.RecordLength;
                try
                {
                    // Progress is the start index as a percentage of the record: start 5,000 of
                    // 20,000 reports 25. Host errors are swallowed so reporting cannot stop the
                    // read.
                    FWAppObj.FWHost.ProgressValue = (int)((double)readStartIndex / (double)RecordLength * 100);
                    FWAppObj.FWHost.StatusMessage = "Reading " + Name + " waveform for processing..";
                }
                catch (Exception ex)
                {


                }
                if (readStartIndex >= RecordLength)
                {
                    // last chunk has been read
                    CloseFile();
                    return false;
                }
                ChunkStartIndex = readStartIndex;

                // Seeks from DataStartOffset. Example: type 2, 2 bytes per sample and start 1,000
                // give byte 806 + 2,000 = 2,806.
                long lngFilePos = m_FileDescriptor.DataStartOffset + m_FileDescriptor.NumberOfBytesPerSample * ChunkStartIndex; ;
                var DataChunk = DataChunkBuffer;

                m_FileReader.BaseStream.Seek(lngFilePos, SeekOrigin.Begin);

                // The end becomes the start plus the smaller of readLength and the buffer size,
                // unless the record ends first. Example with a 1,000-entry buffer and a
                // 2,500-sample record: start 1,000 ends at 2,000 (1,000 samples), while start
                // 2,000 is clamped to 2,500 (500 samples).
                if (readLength >= DataChunk.Length)
                {
                    ChunkEndIndex = (ChunkStartIndex + DataChunk.Length) - 1;
                }
                else
                {
                    ChunkEndIndex = ChunkStartIndex + readLength;
                }
                if (RecordLength < ChunkEndIndex)
                {
                    ChunkEndIndex = RecordLength;
                }
                else
                {
                    ChunkEndIndex = ChunkStartIndex + Math.Min(readLength, (long)DataChunk.Length);
                }
                ChunkLength = ChunkEndIndex - ChunkStartIndex;

                long lngItemsToRead = ChunkLength;

                
                long bytesToRead;
                bytesToRead = lngItemsToRead * m_FileDescriptor.NumberOfBytesPerSample;
                // ReadBytes returns fewer bytes at end of file, and the count is cut to whole
                // samples received; 1,500 of 2,000 requested bytes at 2 bytes each leaves 750.
                byte[] ValArray = m_FileReader.ReadBytes((int)bytesToRead);
                if (ValArray.Length < bytesToRead)
                {
                    lngItemsToRead = ValArray.Length / m_FileDescriptor.NumberOfBytesPerSample;
                }
                double YMult = m_FileDescriptor.YMult;
                double YOffset = m_FileDescriptor.YOffset;

                double value = 0;
                int header_idx = 0;

                if (m_FileDescriptor.NumberOfBytesPerSample == 2)
                {
                    for (long i = 0; i < lngItemsToRead; i++)
                    {
                        // The two bytes are combined in the file's byte order and read as signed
                        // 16-bit. Example: little-endian FE FF gives 65,534, which becomes -2,
                        // stored as -2 * YMult + YOffset.
                        value = m_LittleEndian ? (ushort)((ValArray[header_idx + 1] << 8) + (ValArray[header_idx])) : (ushort)((ValArray[header_idx] << 8) + (ValArray[header_idx + 1]));
                        if (value >= 32768)
                            value -= 65536;
                        DataChunk[i] = value * YMult + YOffset;
                        header_idx += 2;
                    }
                }
                else if (m_FileDescriptor.NumberOfBytesPerSample == 4)  //float - C# size of float is 4
                {
                    byte[] floatHolder = new byte[4];
                    int floatHolderIdx = 0;
                    bool validStart = false;
                    int start = 0;

                    for (int i = 0; i < lngItemsToRead; i++)
                    {
                        floatHolder[0] = (ValArray[header_idx]);
                        floatHolder[1] = (ValArray[header_idx + 1]);
                        floatHolder[2] = (ValArray[header_idx + 2]);
                        floatHolder[3] = (ValArray[header_idx + 3]);
                        // Four-byte samples are single-precision floats, byte-reversed when the
                        // machine's byte order differs from the file's.
                        if (BitConverter.IsLittleEndian != m_LittleEndian)
                            Array.Reverse(floatHolder);
                        value = BitConverter.ToSingle(floatHolder, 0);
                        // Leading NaN samples are skipped, and the first real value goes to
                        // DataChunk[0], so output shifts left by the number skipped; later NaNs
                        // are kept.
                        if (!validStart && Double.IsNaN(value))
                        {
                            header_idx += 4;
                            continue;
                        }
                        else
                        {
                            if (!validStart)
                            {
                                validStart = true;
                                start = i;
                            }
                            DataChunk[floatHolderIdx] = value * YMult + YOffset;
                            header_idx += 4;
                            floatHolderIdx += 1;
                            // Stops once the index passes RecordLength minus the skipped count,
                            // lowering RecordLength until the next call refreshes it.
                            if (i > RecordLength - start)
                            {
                                RecordLength = i - start - 1;
                                break;
                            }
                        }

                    }
                }
                else   //1 Byte
                {
                    //Data Type
                    for (long i = 0; i < lngItemsToRead; i++)
                    {

                        // Single bytes are two's-complement: 200 becomes -56.
                        value = ValArray[i];
                        if (value >= 128)
                            value = 0 - (256 - value);

                        DataChunk[i] = value * YMult + YOffset;
                    }
                }

                CloseFile();
                bool FirstChunk = false;

                // The first chunk always updates min/max and high/low, even with the flags off.
                if (ChunkStartIndex == 0)
                {
                    FirstChunk = true;
                }

                if (UpdateMinMax || FirstChunk)
                {
                    double maxValue = DataChunk[0], minValue = DataChunk[0];
                    for (long i = 0; i < lngItemsToRead; i++)
                    {
                        if (minValue > DataChunk[i])
                        {
                            minValue = DataChunk[i];
                        }
                        if (maxValue < DataChunk[i])
                        {
                            maxValue = DataChunk[i];
                        }
                    }
                    // Chunk extremes only widen the stored MinValue and MaxValue; a stored NaN
                    // counts as unset and is replaced.
                    if (MinValue > minValue || Double.IsNaN(MinValue))
                    {
                        MinValue = minValue;
                    }

                    if (MaxValue < maxValue || Double.IsNaN(MaxValue))
                    {
                        MaxValue = maxValue;
                    }
                }

                if (UpdateHighLow || FirstChunk)
                {
                    CalculateVHighVLow();
                }

                // The decimated display is built only when the record is longer than one chunk
                // buffer. Each bucket of m_PlotChunkLength samples yields two entries, its max
                // then its min. Example: a 1,000,000-sample record and a 2,000-entry display give
                // 1,000-sample buckets.
                if (CreateDisplayBuffer && RecordLength > DataChunk.Length)
                {
                    m_PlotChunkLength = (long)(((double)(2 * (double)RecordLength) / (double)DisplayBuffer.Length));

                    double numItems = 0;
                    long arrayStart = 0;
                    // Samples before the previous chunk's end are already in buckets, so an
                    // overlapping chunk counts only the new samples, never fewer than zero.
                    if (ChunkStartIndex < m_PlotPrevEnd)
                    {
                        numItems = (lngItemsToRead) - (m_PlotPrevEnd - ChunkStartIndex);
                        arrayStart = (m_PlotPrevEnd - ChunkStartIndex);
                        if (numItems < 0)
                            numItems = 0;
                    }
                    else
                    {
                        numItems = lngItemsToRead;
                    }
                    if (numItems > 0)
                    {
                        long chunkItems = 0;
                        // m_PlotChunkOffset counts the samples already in the previous call's
                        // unfinished bucket. The next m_PlotChunkLength - m_PlotChunkOffset
                        // samples close that bucket, and the rest split into whole buckets plus a
                        // new remainder. Example: bucket 1,000, leftover 300 and 5,000 new samples
                        // give 700 to close it, then 4 buckets and a new leftover of 300.
                        if (m_PlotChunkOffset != 0)
                        {
                            chunkItems = ((long)numItems - ((long)m_PlotChunkLength - m_PlotChunkOffset));     // m_PlotChunkLength is always an integer
                        }
                        else
                        {
                            chunkItems = (long)numItems;
                        }
                        long itemsToRead = (long)m_PlotChunkLength - m_PlotChunkOffset;
                        long numChunks = (long)(chunkItems / m_PlotChunkLength);
                        long offset = (long)(chunkItems % m_PlotChunkLength);

                        double maxValue = DataChunkBuffer[0], minValue = DataChunkBuffer[0];
                        long i = arrayStart;

                        if (m_PlotChunkOffset != 0)
                        {
                            for (long j = 0; j < itemsToRead; j++)
                            {
                                if (DataChunkBuffer[i] > maxValue)
                                {
                                    maxValue = DataChunkBuffer[i];
                                }
                                if (DataChunkBuffer[i] < minValue)
                                {
                                    minValue = DataChunkBuffer[i];
                                }
                                i++;
                            }
                            // Writes stop once DisplayBuffer is full; m_PlotChunkIndex grows by
                            // two per bucket and keeps its value across calls.
                            if (m_PlotChunkIndex < DisplayBuffer.Length)
                            {
                                DisplayBuffer[m_PlotChunkIndex++] = maxValue;
                                DisplayBuffer[m_PlotChunkIndex++] = minValue;
                            }
                        }
                        for (long j = 0; j < numChunks; j++)
                        {
                            // Index checks end a bucket early instead of reading past
                            // DataChunkBuffer; the partial bucket is still written.
                            if (i < DataChunkBuffer.Length)
                            {
                                maxValue = DataChunkBuffer[i];
                                minValue = DataChunkBuffer[i];
                            }
                            for (int k = 0; k < m_PlotChunkLength; k++)
                            {
                                if (i >= DataChunkBuffer.Length)
                                {
                                    break;
                                }
                                if (DataChunkBuffer[i] > maxValue)
                                {
                                    maxValue = DataChunkBuffer[i];
                                }
                                else if (DataChunkBuffer[i] < minValue)
                                {
                                    minValue = DataChunkBuffer[i];
                                }
                                i++;
                            }
                            if (m_PlotChunkIndex >= DisplayBuffer.Length)
                            {
                                break;
                            }
                            DisplayBuffer[m_PlotChunkIndex++] = maxValue;
                            DisplayBuffer[m_PlotChunkIndex++] = minValue;

                        }
                        // Keeps this call's leftover and range for the next chunk; with no new
                        // samples the previous values stay.
                        m_PlotChunkOffset = offset;
                        m_PlotPrevStart = ChunkStartIndex;
                        m_PlotPrevEnd = ChunkEndIndex;
                    }
                }
            }
            catch (Exception e)
            {
                // Closes the file before rethrowing, so a failed read does not leave the handle
                // open.
                CloseFile();
                throw e;
            }
            return true;
        }
    }
}
