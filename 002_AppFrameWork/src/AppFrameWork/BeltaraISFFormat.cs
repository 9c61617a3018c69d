/*
 * Reads waveform files with an .ISF extension: an ASCII header of semicolon-separated fields that
 * starts with ':' and ends at '#', then a length prefix, then raw binary samples. The constructor
 * checks the path, parses the header once into m_FileDescriptor (record length, sample width, byte
 * order, scale, offset, sample interval and trigger values) and closes the file. Each ReadWaveform
 * call reopens the file and seeks to the requested sample. It decodes up to one DataChunkBuffer of
 * signed samples, updates the running MinValue and MaxValue, appends max/min pairs to
 * DisplayBuffer and closes the file again. ReadWaveform() starts at sample 0 and ReadNextChunk
 * continues from ChunkEndIndex, with the display position carried between calls in
 * m_PlotChunkIndex and m_PlotChunkOffset.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;

namespace AppFrameWork
{
    /// <summary>
    /// The chunk buffers, chunk indices, min/max values and update flags used here are inherited
    /// from BaseSignal; this class adds only per-file state.
    /// </summary>
    public class BeltaraISFFormat : BaseSignal, ISignal
    {
        /// <summary>
        /// Header values parsed once by the constructor and reused by every ReadWaveform call for
        /// the data offset, sample width and scaling.
        /// </summary>
        private BeltaraWfmFileDescriptor m_FileDescriptor = null;
        /// <summary>
        /// Reader and stream exist only between OpenFileForReading and CloseFile; each header read
        /// and each chunk read opens and closes them, so the file is not held open between chunks.
        /// </summary>
        private BinaryReader m_FileReader = null;
        private FileStream m_RawFileStream = null;
        /// <summary>
        /// Must be set before ReadFileHeader runs, because OpenFileForReading opens this path.
        /// </summary>
        private string m_FileName = "";
        /// <summary>
        /// When true, the 2- and 4-byte decoders and GetDouble treat the first byte as most
        /// significant; the header sets it true when the byte-order field contains MSB and false
        /// for any other byte-order value.
        /// </summary>
        private bool m_LittleEndian = true;

        /// <summary>
        /// Samples folded into one max/min pair of DisplayBuffer, computed as RecordLength * 2 /
        /// DisplayBuffer.Length; with 1,000,000 samples and 2000 display entries each pair covers
        /// 1000 samples.
        /// </summary>
        private double m_PlotChunkLength;
        /// <summary>
        /// Next free DisplayBuffer slot; it advances by two per pair and persists across chunk
        /// reads.
        /// </summary>
        private long m_PlotChunkIndex;
        /// <summary>
        /// Samples of a display bucket left over at the end of the previous chunk; the next chunk
        /// completes that bucket before starting whole ones.
        /// </summary>
        private long m_PlotChunkOffset;
        /// <summary>
        /// When true, the constructor's checks throw without setting StatusMessage or sleeping.
        /// </summary>
        public bool CalledFromBRIVATRAFormat = false;

        public BeltaraISFFormat(string fileName, bool isCalledFromBRIVATRAFmt = false)
		{
            CalledFromBRIVATRAFormat = isCalledFromBRIVATRAFmt;

            m_FileDescriptor = new BeltaraWfmFileDescriptor();

            bool result = true;

			// These flags make the first chunk read update min/max and high/low and build the
			// display buffer.
			UpdateHighLow = true;
			UpdateMinMax = true;
			CreateDisplayBuffer = true;
			
			// Unless called from BRIVATRAFormat, the status message is shown and the thread sleeps
			// 4 seconds so the message can be read before the exception.
			if(File.Exists(fileName) == false)
			{
                if (!CalledFromBRIVATRAFormat)
                {
                    FWAppObj.FWHost.StatusMessage = "File Not Found " + fileName;
                    System.Threading.Thread.Sleep(4000);
                }
				throw new System.IO.FileNotFoundException("File Not Found", fileName);				
			}

            // The extension check is case-insensitive through ToUpper; a file with any other
            // extension is rejected with FileNotFoundException even though it exists.
            if (fileName.ToUpper().EndsWith(".ISF") == false)
            {
                if (!CalledFromBRIVATRAFormat)
                {
                    FWAppObj.FWHost.StatusMessage = "File format error " + fileName;
                    System.Threading.Thread.Sleep(4000);
                }
                throw new System.IO.FileNotFoundException("Wrong file format", fileName);
            }

			m_FileName = fileName;

			// ReadFileHeader returns false only when the file cannot be opened; malformed headers
			// throw from ReadWaveformHeader instead and never reach this message.
			if(this.ReadFileHeader() == false)
			{
                if (!CalledFromBRIVATRAFormat)
                {
                    FWAppObj.FWHost.StatusMessage = fileName + " is not a valid Tektronix WFM Format";
                    System.Threading.Thread.Sleep(4000);
                }
				throw new System.IO.InvalidDataException(fileName + "is not a valid Tektronix WFM Format");
			}

            // SampleRate receives the parsed XIN value, or 1E-09 when the header has none.
            SampleRate = m_FileDescriptor.SampleInterval;
            TriggerPosition   =  m_FileDescriptor.TriggerPosition;

            this.CloseFile();

			if(result == false)
			{
                throw new System.IO.InvalidDataException("Invalid Data Found");
			}
		}

        /// <summary>
        /// Opens the file, parses the header and closes the file before returning; a false result
        /// means the open failed.
        /// </summary>
        private bool ReadFileHeader()
        {
            bool flag = true;
            if (this.OpenFileForReading() == false) {
                flag = false;
            }
            
            if (flag) {
                flag = this.ReadWaveformHeader();
            }

            this.CloseFile();

            return flag;
        }

        /// <summary>
        /// Parses the header into m_FileDescriptor and records where the first sample byte lies. It
        /// requires ':' as the first character, collects characters up to and including the first
        /// '#', upper-cases the text and splits it on ';'. Each field is matched by substring, so
        /// one field can set several values, and a key repeated later overrides the earlier one.
        /// </summary>
        private bool ReadWaveformHeader()
        {
            bool result = true;
            int charCount = 0;
            bool foundDataMarker = false;
            string header = "";
            // BinaryReader decodes UTF-8 by default, so each ASCII header character consumes one
            // byte and the stream position stays in step with the header text.
            if (this.m_FileReader.ReadChar() != ':')
            {
                this.CloseFile();
                if (!this.CalledFromBRIVATRAFormat)
                {
                    FWAppObj.FWHost.StatusMessage = "File format error " + this.m_FileName;
                    System.Threading.Thread.Sleep(4000);
                }
                throw new System.IO.FileNotFoundException("File format error", this.m_FileName);
            }
            for (; ; )
            {
                char c = this.m_FileReader.ReadChar();
                header = header + c.ToString();
                if (c == '#')
                {
                    foundDataMarker = true;
                }
                charCount++;
                // The 2000-character cap ends the scan on files without '#', which are then
                // rejected below.
                if (foundDataMarker || charCount >= 2000) {
                    break;
                }
            }
            if (!foundDataMarker)
            {
                this.CloseFile();
                throw new System.IO.FileNotFoundException("File format error", this.m_FileName);
            }
            header = header.ToUpper();
            string[] fields = header.Split(new char[]
            {
            ';'
            });
            // Defaults used when a field is missing or its value is too short: 1 byte per sample,
            // 10000 samples, 1E-09 interval, unit scale, zero offset and trigger, and MSB-first
            // byte order.
            this.m_FileDescriptor.NumberOfBytesPerSample = 1;
            this.m_FileDescriptor.RecordLength = 10000L;
            this.m_FileDescriptor.SampleInterval = 1E-09;
            this.m_FileDescriptor.YMult = 1.0;
            this.m_FileDescriptor.YOffset = 0.0;
            this.m_FileDescriptor.TriggerPosition = 0.0;
            this.m_FileDescriptor.YVerticalDivison = 0.0;
            this.m_LittleEndian = true;
            bool isBinaryEncoding = true;
            for (int i = 0; i < fields.Length; i++)
            {
                // For a field such as NR_PT 2500, GetValue yields 2500 and RecordLength becomes
                // 2500; a one-character value keeps the default, and unparsable text stores 0
                // because TryParse writes 0 on failure.
                if (fields[i].Contains("NR_P"))
                {
                    string fieldValue;
                    this.GetValue(fields[i], out fieldValue);
                    if (fieldValue.Length > 1)
                    {
                        long recordLength = 1000L;
                        long.TryParse(fieldValue, out recordLength);
                        this.m_FileDescriptor.RecordLength = recordLength;
                    }
                }
                if (fields[i].Contains("BYT_N"))
                {
                    string fieldValue;
                    this.GetValue(fields[i], out fieldValue);
                    // GetValue returns 0 for a field it cannot split, and the > 0 check rejects
                    // that, keeping the width at 1.
                    if (fieldValue.Length >= 1)
                    {
                        int bytesPerSample = 1;
                        if (int.TryParse(fieldValue, out bytesPerSample) && bytesPerSample > 0)
                        {
                            this.m_FileDescriptor.NumberOfBytesPerSample = bytesPerSample;
                        }
                    }
                }
                if (fields[i].Contains("ENC"))
                {
                    if (fields[i].Contains("BIN"))
                    {
                        isBinaryEncoding = true;
                    }
                    else
                    {
                        isBinaryEncoding = false;
                    }
                }
                // Any byte-order field without MSB, LSB included, selects the decode that treats
                // the first byte as least significant.
                if (fields[i].ToUpper().Contains("BYT_O"))
                {
                    if (fields[i].ToUpper().Contains("MSB"))
                    {
                        this.m_LittleEndian = true;
                    }
                    else
                    {
                        this.m_LittleEndian = false;
                    }
                }
                if (fields[i].Contains("YMU"))
                {
                    string fieldValue;
                    this.GetValue(fields[i], out fieldValue);
                    if (fieldValue.Length > 1)
                    {
                        double yMult = 1.0;
                        // Invariant culture with NumberStyles.Float accepts values such as
                        // 1.5625E-4 with a period decimal and an exponent, regardless of the
                        // machine's locale.
                        double.TryParse(fieldValue, NumberStyles.Float, CultureInfo.InvariantCulture, out yMult);
                        this.m_FileDescriptor.YMult = yMult;
                    }
                }
                if (fields[i].ToUpper().Contains("XIN"))
                {
                    string fieldValue;
                    this.GetValue(fields[i], out fieldValue);
                    if (fieldValue.Length > 1)
                    {
                        double sampleInterval = 1.0;
                        double.TryParse(fieldValue, NumberStyles.Float, CultureInfo.InvariantCulture, out sampleInterval);
                        this.m_FileDescriptor.SampleInterval = sampleInterval;
                    }
                }
                if (fields[i].Contains("YOF"))
                {
                    string fieldValue;
                    this.GetValue(fields[i], out fieldValue);
                    if (fieldValue.Length > 1)
                    {
                        double yOffset = 1.0;
                        double.TryParse(fieldValue, NumberStyles.Float, CultureInfo.InvariantCulture, out yOffset);
                        this.m_FileDescriptor.YOffset = yOffset;
                    }
                }
                if (fields[i].Contains("XZE"))
                {
                    double triggerPosition = 0.0;
                    string fieldValue;
                    this.GetValue(fields[i], out fieldValue);
                    if (fieldValue.Length > 1)
                    {
                        double.TryParse(fieldValue, NumberStyles.Float, CultureInfo.InvariantCulture, out triggerPosition);
                        this.m_FileDescriptor.TriggerPosition = triggerPosition;
                    }
                }
                if (fields[i].Contains("HDELAY"))
                {
                    string fieldValue;
                    this.GetValue(fields[i], out fieldValue);
                    if (fieldValue.Length > 1)
                    {
                        double triggerDelay = 0.0;
                        double.TryParse(fieldValue, NumberStyles.Float, CultureInfo.InvariantCulture, out triggerDelay);
                        this.m_FileDescriptor.TriggerDelay = triggerDelay;
                    }
                }
            }
            // After '#', one digit gives how many length digits follow; those digits are read and
            // discarded, so for #42500 the reader consumes 4, then 2500, and stops at the first
            // sample byte.
            string lengthText = "";
            lengthText += this.m_FileReader.ReadChar().ToString();
            int digitCount = 0;
            int.TryParse(lengthText, out digitCount);
            // A non-digit or a 0 there makes the code read one more character and use its
            // character code as the digit count; the loop below always reads at least one
            // character.
            if (digitCount == 0)
            {
                digitCount = (int)this.m_FileReader.ReadChar();
            }
            int readCount = 0;
            lengthText = "";
            do
            {
                lengthText += this.m_FileReader.ReadChar().ToString();
                readCount++;
            } while (readCount < digitCount);
            // This position is where sample 0 starts; ReadWaveform seeks relative to it.
            this.m_FileDescriptor.OffsetToCurveBuffer = (int)this.m_RawFileStream.Position;
            return result;
        }

        /// <summary>
        /// Opens the file read-only for one header or chunk read; any exception while opening turns
        /// into false.
        /// </summary>
        private bool OpenFileForReading()
        {
            bool result = true;

            try
            {
                m_RawFileStream = new FileStream(m_FileName, FileMode.Open, FileAccess.Read);
                m_FileReader = new BinaryReader(m_RawFileStream);
            }
            catch(Exception e)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Closes the reader and then the stream without clearing the fields; it runs after every
        /// read and on the failure paths.
        /// </summary>
        private bool CloseFile()
        {
            if(m_FileReader != null)
            {
                m_FileReader.Close();
                m_RawFileStream.Close();
            }

            return true;
        }

        /// <summary>
        /// Reads up to readLength samples from readStartIndex into DataChunkBuffer, scaled as (raw
        /// - YOffset) * YMult, and sets ChunkStartIndex, ChunkEndIndex and ChunkLength. It returns
        /// false without decoding when the file cannot be opened or the start is at or past
        /// RecordLength, which ends ReadNextChunk loops. For records longer than one chunk buffer
        /// it also appends max/min pairs to DisplayBuffer.
        /// </summary>
        public override bool ReadWaveform(long readStartIndex, long readLength)
        {
            try
            {
                if(this.OpenFileForReading() == false)
                {
                    return false;
                }

                RecordLength = m_FileDescriptor.RecordLength;

                // Progress is the start position as a percentage of the record: start 5000 of
                // 10000 shows 50.
                FWAppObj.FWHost.ProgressValue = (int)( ((double)readStartIndex / RecordLength)* 100);
                FWAppObj.FWHost.StatusMessage = "Reading " + Name + " waveform for processing..";

                if (readStartIndex >= RecordLength)
                {
                    CloseFile();
                    return false;
                }

                ChunkStartIndex = readStartIndex;

                // Byte position of the first wanted sample: with the curve at byte 300, 2 bytes
                // per sample and start 1000, the seek goes to 2300.
                long startBytePos = m_FileDescriptor.OffsetToCurveBuffer + (m_FileDescriptor.NumberOfBytesPerSample * ChunkStartIndex);

                double[] signalDataPtr = DataChunkBuffer;

                m_FileReader.BaseStream.Seek(startBytePos, SeekOrigin.Begin);

                // The end index is capped by buffer size, then by RecordLength. With a 1000-sample
                // buffer, RecordLength 2500 and readLength 1000, start 1000 gives end 2000 and
                // ChunkLength 1000; start 2000 first gives 2999, clamped to 2500 for ChunkLength
                // 500.
                if ((readLength) < signalDataPtr.Length)
                {
                    ChunkEndIndex = ChunkStartIndex + readLength;
                }
                else
                {
                    ChunkEndIndex = ChunkStartIndex + signalDataPtr.Length - 1;
                }

                if (RecordLength < ChunkEndIndex)
                {
                    ChunkEndIndex = RecordLength;
                }
                else
                {
                    ChunkEndIndex = ChunkStartIndex + Math.Min(readLength, (long)signalDataPtr.Length);
                }

                ChunkLength = ChunkEndIndex - ChunkStartIndex;

                long numberOfSamplesToRead = ChunkLength;

                bool doMinMaxforWholeBuffer = true;

                if(UpdateMinMax ||UpdateHighLow)
                {
                    doMinMaxforWholeBuffer = true;
                }

                long bytesPerSample = m_FileDescriptor.NumberOfBytesPerSample;

                long totalBytesToRead = numberOfSamplesToRead * bytesPerSample;

                // Bytes are never requested past the end of the file: needing 2000 bytes at 2 per
                // sample with 1501 left reads 750 whole samples, or 1500 bytes.
                long availableBytes = m_RawFileStream.Length - startBytePos;
                if (availableBytes < 0)
                {
                    availableBytes = 0;
                }

                if (totalBytesToRead > availableBytes)
                {
                    numberOfSamplesToRead = availableBytes / bytesPerSample;
                    totalBytesToRead = numberOfSamplesToRead * bytesPerSample;
                }

                byte[] byteDataPtr = m_FileReader.ReadBytes((int)totalBytesToRead);

                // ReadBytes can return fewer bytes than asked, so the decode count follows what
                // arrived; ChunkLength keeps the requested span.
                numberOfSamplesToRead = Math.Min(numberOfSamplesToRead, byteDataPtr.Length / bytesPerSample);

                double yMult = m_FileDescriptor.YMult;
                double yZero = m_FileDescriptor.YOffset;
                double returnValue = 0.0f;

                // numOfBits is assigned the bytes-per-sample count; any value other than 2 or 4
                // takes the single-byte branch.
                int numOfBits = m_FileDescriptor.NumberOfBytesPerSample;

                int listIndex = 0;


                if (numOfBits == 2)
                {
                    for (long index = 0; index < numberOfSamplesToRead; index++)
                    {
                        // Two-byte samples are signed, in the byte order the header gives: most
                        // significant byte first when m_LittleEndian is set (BYT_OR MSB).
                        if (m_LittleEndian)
                            returnValue = (short)((byteDataPtr[listIndex] << 8) + byteDataPtr[listIndex + 1]);
                        else
                            returnValue = (short)(byteDataPtr[listIndex] + (byteDataPtr[listIndex + 1] << 8));
                        // Bytes FF 38 in MSB order give 0xFF38, which the short cast turns into
                        // -200; with YOffset 0 and YMult 0.001 the stored value is -0.2.
                        signalDataPtr[index] = (returnValue - yZero) * yMult;
                        listIndex = listIndex + 2;
                    }
                }
                else if (numOfBits == 4)
                {
                    for (int index = 0; index < numberOfSamplesToRead; index++)
                    {
                        // Four-byte samples are signed, in the byte order the header gives.
                        returnValue = GetInt32(byteDataPtr, listIndex);
                        signalDataPtr[index] = (returnValue - yZero) * yMult;
                       listIndex = listIndex + 4;
                    }
                }
                else
                {
                    for (long index = 0; index < numberOfSamplesToRead; index++)
                    {
                        // Single bytes are read as two's complement, so 200 becomes -56 and 127
                        // stays 127; index addresses the byte array directly, one byte per sample.
                        returnValue = byteDataPtr[index]; 
                        if (returnValue >= 128) returnValue = -(256 - returnValue);
                        signalDataPtr[index] = (returnValue - yZero) * yMult;
                    }
                }

                // The file is closed before the statistics and display work, which use only the
                // decoded buffer.
                CloseFile();

                bool utMinMaxOrHiLow = false;

                // The chunk at sample 0 always updates min/max and high/low, even when both flags
                // are off.
                if (ChunkStartIndex == 0)
                {
                    utMinMaxOrHiLow = true;
                }

                if (UpdateMinMax || utMinMaxOrHiLow)
                {

                    // Extremes are taken over this chunk's decoded samples and then merged into
                    // the running MinValue and MaxValue; a NaN running value counts as unset and
                    // is replaced.
                    double minV = signalDataPtr[0];
                    double maxV = signalDataPtr[0];

                    for (long n = 0; n < numberOfSamplesToRead; n++)
                    {

                        if (minV > signalDataPtr[n])
                        {
                            minV = signalDataPtr[n];
                        }
                        if (maxV < signalDataPtr[n])
                        {
                            maxV = signalDataPtr[n];
                        }

                    }


                    if (MinValue > minV || Double.IsNaN(MinValue))
                    {
                        MinValue = minV;
                    }

                    if (MaxValue < maxV || Double.IsNaN(MaxValue))
                    {
                        MaxValue = maxV;
                    }
                }
               
                if (UpdateHighLow || utMinMaxOrHiLow)
                {
                    CalculateVHighVLow();
                }

                if (CreateDisplayBuffer)
                {
                    // Decimation runs only when the record does not fit in one chunk buffer;
                    // shorter records leave DisplayBuffer untouched here.
                    if(RecordLength > DataChunkBuffer.Length)
                    {
                        m_PlotChunkLength = (double)(RecordLength * 2) / DisplayBuffer.Length;
                        long vBufferCount = 0;

                        // vBufferCount is what remains after completing the carried bucket: with
                        // 1000 samples per bucket, 300 carried and 1000 new, 700 finish the old
                        // bucket and the other 300 give no whole bucket and are carried again.
                        if (m_PlotChunkOffset != 0)
                        {
                            vBufferCount = (long)(numberOfSamplesToRead - (m_PlotChunkLength - m_PlotChunkOffset));
                        }
                        else
                        {
                            vBufferCount = numberOfSamplesToRead;
                        }

                        long remOff = (long)m_PlotChunkLength - m_PlotChunkOffset;

                        long numOfTimes = (long)(vBufferCount / m_PlotChunkLength);
                        long remainingData = (long)(vBufferCount % m_PlotChunkLength);

                        // The completing pass starts its max and min from this chunk's first
                        // sample, so that pair reflects only this chunk's part of the bucket.
                        double maxVal = DataChunkBuffer[0];
                        double minVal = DataChunkBuffer[0];

                        long bufIndex1 = 0;

                        if (m_PlotChunkOffset != 0)
                        {
                            for (int forIndex = 0; forIndex < remOff; forIndex++)
                            {
                                if (bufIndex1 >= DataChunkBuffer.Length)
                                {
                                    break;
                                }

                                if (DataChunkBuffer[bufIndex1] > maxVal)
                                {
                                    maxVal = DataChunkBuffer[bufIndex1];
                                }

                                if (DataChunkBuffer[bufIndex1] < minVal)
                                {
                                    minVal = DataChunkBuffer[bufIndex1];
                                }

                                bufIndex1++;
                            }

                            // A pair is written only while two slots remain; once DisplayBuffer is
                            // full, further pairs are dropped.
                            if (m_PlotChunkIndex + 1 < DisplayBuffer.Length)
                            {
                                DisplayBuffer[m_PlotChunkIndex++] = maxVal;
                                DisplayBuffer[m_PlotChunkIndex++] = minVal;
                            }

                        }

                        // Each whole bucket restarts max and min at its first sample and scans
                        // m_PlotChunkLength samples, stopping early at the end of the chunk
                        // buffer.
                        for (long forI = 0; forI < numOfTimes; forI++)
                        {
                            if (bufIndex1 < DataChunkBuffer.Length)
                            {
                                maxVal = DataChunkBuffer[bufIndex1];
                                minVal = DataChunkBuffer[bufIndex1];
                            }

                            for (int forIndex = 0; forIndex < m_PlotChunkLength; forIndex++)
                            {
                                if (bufIndex1 >= DataChunkBuffer.Length)
                                {
                                    break;
                                }

                                if (DataChunkBuffer[bufIndex1] > maxVal)
                                {
                                    maxVal = DataChunkBuffer[bufIndex1];
                                }
                                else if (DataChunkBuffer[bufIndex1] < minVal)
                                {
                                    minVal = DataChunkBuffer[bufIndex1];
                                }

                                bufIndex1++;
                            }

                            if (m_PlotChunkIndex + 1 < DisplayBuffer.Length)
                            {
                                DisplayBuffer[m_PlotChunkIndex++] = maxVal;
                                DisplayBuffer[m_PlotChunkIndex++] = minVal;
                            }
                            else
                            {
                                break;
                            }


                        }

                        // The leftover count is carried so the next chunk completes this partial
                        // bucket first.
                        m_PlotChunkOffset = remainingData;
                    }
                }


            }
            catch (Exception e)
            {
                // The file is closed before the exception is rethrown, so a failed chunk does not
                // leave the handle open.
                CloseFile();
                throw e;
            }

            return true;

        }

        /// <summary>
        /// Restarts at sample 0 with a full buffer, the starting point for a ReadNextChunk
        /// sequence.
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
        /// Chunks are half-open, so the next read starts exactly at the previous ChunkEndIndex and
        /// returns false once that reaches RecordLength.
        /// </summary>
        public override bool ReadNextChunk()
        {
            return ReadWaveform(ChunkEndIndex, DataChunkBuffer.Length);
        }

        /// <summary>
        /// Assembles an 8-byte double; when m_LittleEndian is set the bytes are reversed before
        /// BitConverter, which reads in machine order, so the first byte ends up most significant
        /// on a little-endian machine. Any out-of-range index yields 0.
        /// </summary>
        private double GetDouble(byte[] byteArray, int start)
		{
			byte[] byteList = new byte[8];

            double returnValue;

            try
            {
                if (m_LittleEndian)
                {
                    byteList[0] = byteArray[start + 7];
                    byteList[1] = byteArray[start + 6];
                    byteList[2] = byteArray[start + 5];
                    byteList[3] = byteArray[start + 4];
                    byteList[4] = byteArray[start + 3];
                    byteList[5] = byteArray[start + 2];
                    byteList[6] = byteArray[start + 1];
                    byteList[7] = byteArray[start + 0];
                }
                else
                {
                    byteList[0] = byteArray[start];
                    byteList[1] = byteArray[start + 1];
                    byteList[2] = byteArray[start + 2];
                    byteList[3] = byteArray[start + 3];
                    byteList[4] = byteArray[start + 4];
                    byteList[5] = byteArray[start + 5];
                    byteList[6] = byteArray[start + 6];
                    byteList[7] = byteArray[start + 7];
                }

                returnValue = BitConverter.ToDouble(byteList, 0);
            }
            catch(Exception e)
            {
                returnValue = 0.0f;
            }

            return returnValue;
		}

		/// <summary>
		/// Builds a signed 32-bit value; with m_LittleEndian set the first byte is most
		/// significant, so FF FF FF FE gives -2 because the shift by 24 carries the sign bit. An
		/// out-of-range index is swallowed and whatever had been summed so far is returned.
		/// </summary>
		private Int32 GetInt32(byte[] byteArray, int start)
        {
            Int32 vRetValue = 0;
            try
            {
                if (this.m_LittleEndian)
                {
                    vRetValue = (Int32)byteArray[start + 3];
                    vRetValue += (Int32)(byteArray[start + 2] << 8);
                    vRetValue += (Int32)(byteArray[start + 1] << 16);
                    vRetValue += (Int32)(byteArray[start + 0] << 24);
                }
                else
                {
                    vRetValue = (Int32)byteArray[start];
                    vRetValue += (Int32)(byteArray[start + 1] << 8);
                    vRetValue += (Int32)(byteArray[start + 2] << 16);
                    vRetValue += (Int32)(byteArray[start + 3] << 24);
                }
            }
            catch(Exception e)
            {
                                
            }

            return vRetValue;
        }

		/// <summary>
		/// Copies numberOfBytes from start and decodes them as ASCII; if the range is invalid the
		/// copy is skipped and the zero-filled buffer is decoded instead.
		/// </summary>
		private String GetString(byte[] byteArray, int start, int numberOfBytes)
		{
			Encoding enc =  Encoding.ASCII;
			byte[] byteList = new byte[numberOfBytes];

            try
            {
                System.Buffer.BlockCopy(byteArray, start, byteList, 0, numberOfBytes);
            }
            catch(Exception e)
            {
                
            }

            return enc.GetString(byteList);
		}

        /// <summary>
        /// Reads the first byte as least significant whatever m_LittleEndian says: bytes 34 12 give
        /// 0x1234, or 4660.
        /// </summary>
        private UInt16 GetUShort(byte[] byteArray, int start)
        {
            UInt16 vRetValue = 0;
            vRetValue = (UInt16)byteArray[start];
            vRetValue += (UInt16)(byteArray[start + 1] << 8);
            return vRetValue;
        }

        /// <summary>
        /// Splits a header field on single spaces and returns the second part only when there are
        /// exactly two, so NR_PT 2500 yields 2500 while a bare key or a value containing spaces
        /// yields 0, which the callers' length checks pass over. The return value is always true.
        /// </summary>
        private bool GetValue(string strData, out string val)
        {
            string[] valueAry = strData.Split(' ');
            val = "0";
            if (valueAry.Length == 2)
            {
                val = valueAry[1];
            }

            return true;
        }
    }
}
